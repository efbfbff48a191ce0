/*
 * Applies the magnet buff by setting the pull speed and radius on the CheckForScoreItems component
 * under the player, and restores the defaults when the effect ends. The component is looked up
 * anew each time and skipped if the player is missing.
 */
using UnityEngine;

/// <summary>
/// Pulls pickups within Radius towards the player at Speed.
/// </summary>
public class Magnet : Buff
{
	public float Speed { get; private set; }
	public float Radius { get; private set; }

	public Magnet(float timeLife = 0, float speed = 0, float radius = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Speed = speed;
		Radius = radius;
		CheckForScoreItems items = ScoreItems;
		if (items != null)
		{
			// Each value takes the larger of the component's current value and this buff's.
			// Example: speed 5 against the current 8 stays at 8.
			items.setParams(Mathf.Max(items.Speed, Speed), Mathf.Max(items.MagnetRadius, Radius));
		}
	}

	private static CheckForScoreItems ScoreItems
	{
		get
		{
			GameObject go = PlayerMotor.Get;
			return go == null ? null : go.GetComponentInChildren<CheckForScoreItems>();
		}
	}

	public override void PlayerSound()
	{
		if (SoundController != null)
		{
			SoundController.Play("MagnetLoop", -1);
		}
	}

	public override void Stack(Buff stackBuff)
	{
		base.Stack(stackBuff);
		Magnet magnet = stackBuff as Magnet;
		if (magnet == null)
		{
			return;
		}
		// When a buff is stacked, this buff keeps the larger speed and radius of the two.
		Speed = Mathf.Max(Speed, magnet.Speed);
		Radius = Mathf.Max(Radius, magnet.Radius);
	}

	protected override void EndEffect()
	{
		CheckForScoreItems items = ScoreItems;
		if (items != null)
		{
			// The defaults are restored however many magnets were applied before.
			items.resetToDefault();
		}
	}
}
