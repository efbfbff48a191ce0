using UnityEngine;

/// <summary>
/// Slows the game time to SpeedFactor while it lives.
/// </summary>
public class BulletTime : Buff
{
	public float SpeedFactor { get; private set; }

	public BulletTime(float timeLife = 0, float speedFactor = 1, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		SpeedFactor = speedFactor > 0 ? speedFactor : 1;
		Time.timeScale = SpeedFactor;
	}

	/// <summary>
	/// Life runs in real seconds, not in slowed time.
	/// </summary>
	public override void UpdateTimeLife(float deltaTime)
	{
		base.UpdateTimeLife(Time.timeScale > 0 ? deltaTime / Time.timeScale : 0);
	}

	public override void PlayerSound()
	{
		if (SoundController != null)
		{
			SoundController.Play("BulletTime", -1);
		}
	}

	protected override void EndEffect()
	{
		if (Time.timeScale > 0)
		{
			Time.timeScale = 1f;
		}
	}
}
