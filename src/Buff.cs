using UnityEngine;
using evbenia;

/// <summary>
/// A run-time modifier on the player kept by PlayerBuffsContainer. TimeLife is seconds for a
/// cooldown buff and meters for a distance buff; a level buff lives until it is cancelled.
/// Cancel ends the effect and marks the buff for removal.
/// </summary>
public class Buff
{
	public enum BuffSource
	{
		None = 0,
		Eagle,
		Rage,
		DreamSoul,
		ShadowDance,
		DragonScale
	}

	private float _lastMeters;
	private EventData _effectEventData = new EventData(null);

	public Buff(float timeLife = 0, BuffType type = BuffType.Cooldown)
	{
		TimeLife = timeLife;
		Type = type;
		Source = BuffSource.None;
		TypeStack = BuffStackType.Addition;
		_lastMeters = player.PlayerLevelInfo.Get.CurrentMeters;
	}

	public BuffType Type
	{
		get;
		private set;
	}

	public BuffStackType TypeStack
	{
		get;
		protected set;
	}

	public BuffSource Source
	{
		get;
		set;
	}

	public int GroupId
	{
		get;
		set;
	}

	public float TimeLife
	{
		get;
		set;
	}

	public AudioPointer SoundController
	{
		get;
		set;
	}

	public float speedChangeValue
	{
		get;
		set;
	}

	public bool NeedRemove
	{
		get;
		protected set;
	}

	protected static PlayerMotor Motor
	{
		get
		{
			GameObject go = PlayerMotor.Get;
			return go == null ? null : go.GetComponent<PlayerMotor>();
		}
	}

	public virtual void PlayerSound()
	{
	}

	public virtual void UpdateTimeLife(float deltaTime)
	{
		if (NeedRemove)
		{
			return;
		}

		TimeLife -= deltaTime;
		if (TimeLife <= 0)
		{
			TimeLife = 0;
			Cancel(false);
		}
	}

	/// <summary>
	/// A distance buff counts down the meters run since the last call.
	/// </summary>
	public virtual void UpdateStateByRunningMeters()
	{
		float meters = player.PlayerLevelInfo.Get.CurrentMeters;
		float delta = meters - _lastMeters;
		_lastMeters = meters;
		if (delta > 0)
		{
			UpdateTimeLife(delta);
		}
	}

	/// <summary>
	/// Another buff of the same type joins this one: Addition adds its life, Replace takes it.
	/// </summary>
	public virtual void Stack(Buff stackBuff)
	{
		if (stackBuff == null)
		{
			return;
		}

		if (TypeStack == BuffStackType.Addition)
		{
			TimeLife += stackBuff.TimeLife;
		}
		else
		{
			TimeLife = stackBuff.TimeLife;
		}
		NeedRemove = false;
	}

	/// <summary>
	/// Tells the motor to show the effect of the bonus.
	/// </summary>
	public void StartEffect(BonusType bonusType)
	{
		_effectEventData.Data = (int)bonusType;
		EventManager.Get.FireEvent(EngineEvent.BONUS_TYPE_RECEIVED, _effectEventData);
		EventManager.Get.CommitSyncEvents();
	}

	protected virtual void EndEffect()
	{
	}

	public virtual void Cancel(bool isRecreate = false)
	{
		if (NeedRemove)
		{
			return;
		}

		NeedRemove = true;
		EndEffect();
	}

	public void Reset()
	{
		NeedRemove = true;
		SoundController = null;
		speedChangeValue = 0;
	}
}
