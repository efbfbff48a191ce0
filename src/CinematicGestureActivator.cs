using UnityEngine;

/// <summary>
/// Base of the trigger zones in front of a cinematic enemy where the player draws a gesture. While
/// the player is inside, PlayerInput hands swipes to ApllyMove first. ApplyTrick starts the
/// cinematic at once, or when the player leaves the zone.
/// </summary>
public class CinematicGestureActivator : MonoBehaviour
{
	private PlayerMotor _playerMotor;
	private PlayerAnimation _playerAnimation;
	private bool _isStartOnExit;

	protected bool _disabled;

	public bool isTrickAlreadyFailed
	{
		get;
		set;
	}

	public PlayerMotor playerMotor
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

	protected PlayerAnimation playerAnimation
	{
		get
		{
			if (_playerAnimation == null && playerMotor != null)
			{
				_playerAnimation = playerMotor.GetComponent<PlayerAnimation>();
			}
			return _playerAnimation;
		}
	}

	public CinematicManager cinematicManager
	{
		get;
		protected set;
	}

	protected virtual void Start()
	{
		cinematicManager = GetComponent<CinematicManager>();
		if (cinematicManager == null && transform.parent != null)
		{
			cinematicManager = transform.parent.GetComponentInChildren<CinematicManager>();
		}
		_isStartOnExit = false;
	}

	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			CheckForFarEnemies checkForFarEnemies = collider.gameObject.GetComponent<CheckForFarEnemies>();
			if (checkForFarEnemies != null)
			{
				FarColliderEnter(checkForFarEnemies);
			}
			return;
		}

		if (collider.gameObject.tag == "Player")
		{
			Enter();
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			CheckForFarEnemies checkForFarEnemies = collider.gameObject.GetComponent<CheckForFarEnemies>();
			if (checkForFarEnemies != null)
			{
				FarColliderExit(checkForFarEnemies);
			}
			return;
		}

		if (collider.gameObject.tag == "Player")
		{
			Exit();
		}
	}

	protected virtual void Enter()
	{
		PlayerInput input = PlayerInput.Get;
		if (input != null)
		{
			input.cinematicGestureActivator = this;
		}
		if (PlayerInput.ApplyMode == PlayerInput.APPLY_MOVE)
		{
			PlayerInput.ApplyMode = PlayerInput.APPLY_CINEMATIC_GESTURE;
		}
	}

	protected virtual void Exit()
	{
		PlayerInput input = PlayerInput.Get;
		if (input != null && input.cinematicGestureActivator == this)
		{
			input.cinematicGestureActivator = null;
		}
		if (PlayerInput.ApplyMode == PlayerInput.APPLY_CINEMATIC_GESTURE)
		{
			PlayerInput.ApplyMode = PlayerInput.APPLY_MOVE;
		}

		if (_isStartOnExit)
		{
			_isStartOnExit = false;
			StartCinematic();
		}
	}

	/// <summary>
	/// Starts the cinematic of the recognised trick; with isNeedRunToEnd it waits until the player
	/// reaches the end of the zone.
	/// </summary>
	protected void ApplyTrick(bool isNeedRunToEnd)
	{
		if (isNeedRunToEnd)
		{
			_isStartOnExit = true;
		}
		else
		{
			_isStartOnExit = false;
			StartCinematic();
		}
	}

	private void StartCinematic()
	{
		if (cinematicManager != null)
		{
			cinematicManager.StartCinematic(false);
		}
	}

	/// <summary>
	/// Takes a swipe or tap while the player is in the zone; false lets the normal movement have it.
	/// </summary>
	public virtual bool ApllyMove(float swipeX, float swipeY, int iTapCount)
	{
		return false;
	}

	public virtual void OnPoolActivate()
	{
		_disabled = false;
		_isStartOnExit = false;
		isTrickAlreadyFailed = false;
	}

	public virtual void OnPoolDeactivate()
	{
		_isStartOnExit = false;
	}

	protected virtual void FarColliderEnter(CheckForFarEnemies iCheckForFarEnemies)
	{
	}

	protected virtual void FarColliderExit(CheckForFarEnemies iCheckForFarEnemies)
	{
	}
}
