using UnityEngine;

/// <summary>
/// Base of the level objects that react when the player runs into them. The reaction is
/// positive (the object is broken or collected) when the object was made Active by an attack,
/// or while the player is invulnerable, the eagle, in kill-all mode or in rage; otherwise it is
/// negative (the object hurts the player).
/// </summary>
public class Reaction : MonoBehaviour
{
	private PlayerMotor _playerMotor;

	protected PlayerMotor playerMotor
	{
		get
		{
			if (_playerMotor == null)
			{
				GameObject go = PlayerMotor.Get;
				if (go != null)
				{
					_playerMotor = go.GetComponent<PlayerMotor>();
				}
			}
			return _playerMotor;
		}
	}

	/// <summary>
	/// Set once the positive effect has run; the object then reacts no more until it is reused.
	/// </summary>
	public bool IsEffectComplete
	{
		get;
		protected set;
	}

	/// <summary>
	/// The next contact gives the positive effect.
	/// </summary>
	public bool Active
	{
		get;
		set;
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag != "Player" || IsEffectComplete)
		{
			return;
		}

		PlayerMotor motor = playerMotor;
		if (motor == null)
		{
			return;
		}

		if (Active || motor.invulnerability || motor.isKillAllMode
			|| motor.ModelView == PlayerMotor.ModelViewType.Eagle
			|| player.PlayerLevelInfo.Get.IsRageActive)
		{
			positiveEffect();
		}
		else
		{
			negativeEffect();
		}
	}

	protected virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag != "Player")
		{
			return;
		}
		TriggerExit();
	}

	private void OnPoolActivate()
	{
		IsEffectComplete = false;
		Active = false;
	}

	public void ForcePositiveEffect()
	{
		if (IsEffectComplete || playerMotor == null)
		{
			return;
		}
		positiveEffect();
	}

	protected virtual void negativeEffect()
	{
		reinitMaze();
	}

	protected virtual void positiveEffect()
	{
		IsEffectComplete = true;
		Active = false;
		reinitMaze();
	}

	protected virtual void TriggerExit()
	{
	}

	/// <summary>
	/// Called after an effect so the object may decide whether it comes back when the level
	/// part is built again.
	/// </summary>
	protected virtual void reinitMaze()
	{
	}
}
