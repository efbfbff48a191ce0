/*
 * Keeps the player's current PlayerState with the PlayerStateProcessor that runs it, and forwards
 * per-frame updates, swipe input and feature calls to that processor. Several calls are forwarded
 * only when the processor is a particular subtype or the state is PlayerState_Running. Assigning
 * State builds a processor through PlayerStateProcessor.defaultStateProcessor, and switchState
 * hands control from the outgoing processor to the new one. The outgoing processor stays in
 * _oldStateProcessor, where GetSpeed can still read a damaged run speed after the state has
 * changed. The PlayerMotor is looked up lazily on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController
{
	/// <summary>
	/// Exposes OnGround as another name for PlayerState.Run.
	/// </summary>
	public static class PlayerControllerState
	{
		public const PlayerState OnGround = PlayerState.Run;
	}

	private PlayerMotor _player;
	protected PlayerState _state;
	protected PlayerStateProcessor _stateProcessor;
	/// <summary>
	/// The getter fills the cache from the PlayerMotor component on the PlayerMotor.Get object. It
	/// returns null while no such object exists and tries the lookup again on the next access.
	/// </summary>
	public PlayerMotor Player
	{
		get
		{
			if (this._player == null)
			{
				GameObject gameObject = PlayerMotor.Get;
				if (gameObject != null)
				{
					this._player = gameObject.GetComponent<PlayerMotor>();
				}
			}
			return this._player;
		}
		set
		{
			this._player = value;
		}
	}
	public PlayerAnimation PlayerAnimation { get; set; }
	public CameraController CameraController { get; set; }
	public CameraDummy CameraDummy { get; set; }
	public AudioPointer AudioPointer { get; set; }
	public Eagle Eagle { get; set; }
	/// <summary>
	/// Any non-null value blocks strafes whose direction is exactly 1 (right) or -1 (left); see
	/// Strafe.
	/// </summary>
	public GameObject BlockLeftStrafe;
	public GameObject BlockRightStrafe;
	/// <summary>
	/// Set before any blocking check, so it records a gesture even when that gesture is then
	/// ignored.
	/// </summary>
	public SwipeGesture LastSwipeGesture;
	public PlayerStateProcessor StateProcessor
	{
		get
		{
			return this._stateProcessor;
		}
	}
	public PlayerState State
	{
		get
		{
			return this._state;
		}
		set
		{
			// If defaultStateProcessor returns null, switchState does nothing and the state stays
			// unchanged.
			this.switchState(value, PlayerStateProcessor.defaultStateProcessor(value, this));
		}
	}
	public PlayerController(PlayerMotor owner, PlayerAnimation animation, CameraController cameraController, CameraDummy cameraDummy, AudioPointer audioPointer, Eagle eagle)
	{
		this.Player = owner;
		this.PlayerAnimation = animation;
		this.CameraController = cameraController;
		this.CameraDummy = cameraDummy;
		this.AudioPointer = audioPointer;
		this.Eagle = eagle;
	}
	public static PlayerController create(PlayerMotor owner, PlayerAnimation animation, CameraController cameraController, CameraDummy cameraDummy, AudioPointer audioPointer, Eagle eagle)
	{
		return new PlayerController(owner, animation, cameraController, cameraDummy, audioPointer, eagle);
	}
	/// <summary>
	/// A null processor leaves everything unchanged. An outgoing RunPlayerStateProcessor first
	/// reapplies its post-damage speed and resets its collider. Notification runs in this order:
	/// the old processor's onChangedTo, then the new one's onStartedFromState. On the very first
	/// switch, with no previous processor, onInitialStarted runs instead.
	/// </summary>
	protected void switchState(PlayerState stateType, PlayerStateProcessor newStateProcessor)
	{
		if (newStateProcessor != null)
		{
			this._state = stateType;
			// The old processor is kept after the switch so that GetSpeed can fall back to it.
			this._oldStateProcessor = this._stateProcessor;
			if (this._oldStateProcessor is RunPlayerStateProcessor)
			{
				if ((this._oldStateProcessor as RunPlayerStateProcessor).IsDamaged)
				{
					(this._oldStateProcessor as RunPlayerStateProcessor).SetSpeedAfterDamage();
				}
				(this._oldStateProcessor as RunPlayerStateProcessor).ResetCharacterCollider();
			}
			this._stateProcessor = newStateProcessor;
			if (this._oldStateProcessor != null)
			{
				this._oldStateProcessor.onChangedTo(newStateProcessor);
				newStateProcessor.onStartedFromState(this._oldStateProcessor);
			}
			else
			{
				newStateProcessor.onInitialStarted();
			}
		}
	}
	public virtual void update(double timePassed)
	{
		if (this._stateProcessor != null)
		{
			this._stateProcessor.update(timePassed);
		}
	}
	public virtual void FixedUpdate(double timePassed)
	{
		if (this._stateProcessor != null)
		{
			this._stateProcessor.FixedUpdate(timePassed);
		}
	}
	/// <summary>
	/// A direction of 0 or more is recorded as Right and a negative one as Left. For example, 1
	/// with BlockRightStrafe set returns before reaching the processor. Values other than 1 and -1,
	/// such as 2, are never checked against the blockers.
	/// </summary>
	public void Strafe(int strafeDirection)
	{
		this.LastSwipeGesture = ((strafeDirection >= 0) ? SwipeGesture.Right : SwipeGesture.Left);
		if (this._stateProcessor != null)
		{
			if (strafeDirection == 1 && this.BlockRightStrafe != null)
			{
				return;
			}
			if (strafeDirection == -1 && this.BlockLeftStrafe != null)
			{
				return;
			}
			this._stateProcessor.Strafe(strafeDirection);
		}
	}
	public void SwipeUp()
	{
		this.LastSwipeGesture = SwipeGesture.Up;
		// Vertical swipes are dropped while the model view is Eagle, though the gesture is still
		// recorded.
		if (this.Player.ModelView == PlayerMotor.ModelViewType.Eagle)
		{
			return;
		}
		if (this._stateProcessor != null)
		{
			this._stateProcessor.SwipeUp();
		}
	}
	public void SwipeDown()
	{
		this.LastSwipeGesture = SwipeGesture.Down;
		if (this.Player.ModelView == PlayerMotor.ModelViewType.Eagle)
		{
			return;
		}
		if (this._stateProcessor != null)
		{
			this._stateProcessor.SwipeDown();
		}
	}
	public void SetTurnParams(List<int> turnDirections, Vector3 turnBlockCenter)
	{
		// Forwarded only when the current processor is turning; otherwise the call does nothing.
		if (this._stateProcessor != null && this._stateProcessor is TurningPlayerStateProcessor)
		{
			(this._stateProcessor as TurningPlayerStateProcessor).SetTurnParams(turnDirections, turnBlockCenter);
		}
	}
	/// <summary>
	/// Expects the current processor to be a TurningPlayerStateProcessor; only a null processor is
	/// tested here.
	/// </summary>
	public void checkDamageTurn()
	{
		if (this._stateProcessor != null)
		{
			(this._stateProcessor as TurningPlayerStateProcessor).checkDamageTurn();
		}
	}
	public void TurnBack()
	{
		if (this._stateProcessor != null)
		{
			(this._stateProcessor as TurningPlayerStateProcessor).TurnBack();
		}
	}
	/// <summary>
	/// Expects the current processor to be a CrossBarPlayerStateProcessor, as do
	/// onClickAttackButton and JumpFromCrossBar.
	/// </summary>
	public void InitCrossBar(Vector3 pos, Vector3 hands, bool _jumpToNextCrossBar, bool _runAfterCrossBar)
	{
		if (this._stateProcessor != null)
		{
			(this._stateProcessor as CrossBarPlayerStateProcessor).InitCrossBar(pos, hands, _jumpToNextCrossBar, _runAfterCrossBar);
		}
	}
	public void CenterAlign()
	{
		if (this._stateProcessor != null)
		{
			this._stateProcessor.CenterAlign();
		}
	}
	public void ChangeMovement(PlayerMotor.MovementType movement, float speedAcceleration)
	{
		if (this._stateProcessor != null && this._stateProcessor is RunPlayerStateProcessor)
		{
			(this._stateProcessor as RunPlayerStateProcessor).ChangeMovement(movement, speedAcceleration);
		}
	}
	public void ChangeState(int newState)
	{
		if (this._stateProcessor != null)
		{
			this._stateProcessor.ChangeState(newState);
		}
	}
	/// <summary>
	/// Returns 0 when there is no processor.
	/// </summary>
	public int GetState()
	{
		if (this._stateProcessor != null)
		{
			return this._stateProcessor.GetState();
		}
		return 0;
	}
	public void onClickAttackButton()
	{
		if (this._stateProcessor != null)
		{
			(this._stateProcessor as CrossBarPlayerStateProcessor).OnClickAttackButton();
		}
	}
	public bool isStopping()
	{
		// True only with a processor, the PlayerState_Running state, and a run processor that
		// reports it is stopping.
		return this._stateProcessor != null && this._state == PlayerState.PlayerState_Running && (this._stateProcessor as RunPlayerStateProcessor).isStopping();
	}
	public void JumpFromCrossBar()
	{
		if (this._stateProcessor != null)
		{
			(this._stateProcessor as CrossBarPlayerStateProcessor).JumpFromCrossBar();
		}
	}
	public void Damage()
	{
		// Damage is applied only in the running state.
		if (this._stateProcessor != null && this._state == PlayerState.PlayerState_Running)
		{
			(this._stateProcessor as RunPlayerStateProcessor).Damage();
		}
	}
	/// <summary>
	/// While running, a damaged processor reports its stored last speed and otherwise the motor's
	/// destinationSpeed is used. In other states the previous processor is consulted: if it was a
	/// damaged run processor, its last speed is used. For example, after leaving a damaged run, the
	/// speed stored before the damage is still reported rather than destinationSpeed.
	/// </summary>
	public float GetSpeed()
	{
		float result;
		if (this._stateProcessor != null && this._state == PlayerState.PlayerState_Running)
		{
			RunPlayerStateProcessor runPlayerStateProcessor = this._stateProcessor as RunPlayerStateProcessor;
			if (runPlayerStateProcessor.IsDamaged)
			{
				result = runPlayerStateProcessor.GetLastSpeed();
			}
			else
			{
				result = this.Player.destinationSpeed;
			}
		}
		else if (this._oldStateProcessor != null)
		{
			RunPlayerStateProcessor runPlayerStateProcessor2 = this._oldStateProcessor as RunPlayerStateProcessor;
			if (runPlayerStateProcessor2 != null && runPlayerStateProcessor2.IsDamaged)
			{
				result = runPlayerStateProcessor2.GetLastSpeed();
			}
			else
			{
				result = this.Player.destinationSpeed;
			}
		}
		else
		{
			result = this.Player.destinationSpeed;
		}
		return result;
	}
	private PlayerStateProcessor _oldStateProcessor;
}
