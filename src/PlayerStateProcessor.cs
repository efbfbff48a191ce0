/*
 * Base class for the per-state behaviour objects a PlayerController drives. The static factory
 * maps each PlayerState to a processor: Pitfall uses PitfallStateProcessor2, and Run or any
 * unlisted state uses the Run processor. The base update ends a lateral strafe once the player
 * stops closing on targetVector or passes it, snaps the player onto the lane, and then recomputes
 * CenterVector every frame. Lanes are the CenterVector's z in the player's axes, offset by
 * StrafeDelta to either side. CenterAlign starts a coroutine that waits for Run and then strafes
 * to the centre lane; subclasses override the empty hooks.
 */
using Assets.FreeRun.Scripts.Player.States;
using System.Collections;
using UnityEngine;

public abstract class PlayerStateProcessor
{
	/// <summary>
	/// Signed distance to the strafe target from the previous frame; 0 means no strafe is being
	/// tracked.
	/// </summary>
	public float LastDeltaStrafe;
	protected PlayerController _controller;

	protected PlayerStateProcessor(PlayerController controller)
	{
		this._controller = controller;
	}

	public static PlayerStateProcessor defaultStateProcessor(PlayerState state, PlayerController controller)
	{
		switch (state)
		{
		case PlayerState.Run:
			return new RunPlayerStateProcessor(controller);
		case PlayerState.Turning:
			return new TurningPlayerStateProcessor(controller);
		case PlayerState.CrossBar:
			return new CrossBarPlayerStateProcessor(controller);
		case PlayerState.Pitfall:
			return new PitfallStateProcessor2(controller);
		case PlayerState.DamageWithFall:
			return new DamageWithFallPlayerStateProcessor(controller);
		case PlayerState.Dead:
			return new DeadPlayerStateProcessor(controller);
		default:
			return new RunPlayerStateProcessor(controller);
		}
	}

	public virtual void ShowDamageFromWall(bool isLeft)
	{
		this._controller.PlayerAnimation.SetAnimationDamageFromWall(isLeft);
	}

	/// <summary>
	/// Zeroing both the lateral velocity and LastDeltaStrafe means the next strafe starts with no
	/// sign history.
	/// </summary>
	private void StopStrafe()
	{
		this.LastDeltaStrafe = 0.0f;
		this._controller.Player.MoveVector = new Vector3(this._controller.Player.MoveVector.x, this._controller.Player.MoveVector.y, 0.0f);
		this.roundPosition();
	}

	public virtual void update(double timePassed)
	{
		// MinDeltaStrafe holds the smallest distance to the target seen so far and must be set
		// when a strafe starts, as CenterAlignEnumerator does.
		if (this._controller.Player.MoveVector.z != 0.0f)
		{
			// Moving further away than the best distance so far ends the strafe.
			if (this._controller.Player.MinDeltaStrafe < Mathf.Abs(this._controller.Player.targetVector.z - this._controller.Player.transform.InverseTransformDirection(this._controller.Player.transform.position).z))
			{
				this.StopStrafe();
			}
			else
			{
				float num = this._controller.Player.targetVector.z - this._controller.Player.transform.InverseTransformDirection(this._controller.Player.transform.position).z;
				// A sign flip against the last distance means the target was passed. For example,
				// with the target at 2 and positions 0.5, 1.4 and 2.1, the distances are 1.5, 0.6
				// and -0.1, and the strafe stops on the third frame.
				if ((num >= 0.0f && this.LastDeltaStrafe < 0.0f) || (num <= 0.0f && this.LastDeltaStrafe > 0.0f))
				{
					this.StopStrafe();
				}
				else
				{
					this.LastDeltaStrafe = num;		
					this._controller.Player.MinDeltaStrafe = Mathf.Abs(this.LastDeltaStrafe);
				}
			}
		}
		// Runs every frame, whether or not a strafe is active.
		this.calculationCenterVector();
	}

	public void CenterAlign()
	{
		this._controller.Player.StartCoroutine(this.CenterAlignEnumerator());
	}

	public IEnumerator CenterAlignEnumerator()
	{
		// Yields once per frame until the controller is in Run, so it can be requested during
		// another state.
		while (this._controller.State != PlayerState.Run)
			yield return null;
		if (this._controller.Player.CurrentStrafePosition != PlayerMotor.StrafePosition.Center)
		{
			// Lateral speed is positive when leaving Left and negative when leaving Right, with
			// the matching Strafe animation value.
			if (this._controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
			{
				this._controller.Player.MoveVector = new Vector3(this._controller.Player.MoveVector.x, this._controller.Player.MoveVector.y, this._controller.Player.StrafeSpeed);
				this._controller.PlayerAnimation.Strafe(1f);
			}
			else
			{
				this._controller.Player.MoveVector = new Vector3(this._controller.Player.MoveVector.x, this._controller.Player.MoveVector.y, -this._controller.Player.StrafeSpeed);
				this._controller.PlayerAnimation.Strafe(0.0f);
			}

			this._controller.Player.CurrentStrafePosition = PlayerMotor.StrafePosition.Center;
			
			var transformDirection = this._controller.Player.transform.InverseTransformDirection(this._controller.Player.CenterVector);
			this._controller.Player.targetVector = new Vector3(transformDirection.x, transformDirection.y, transformDirection.z + ((int) this._controller.Player.CurrentStrafePosition - 1) * LevelResourceManager.PlayerParams.StrafeDelta);
			// Starting MinDeltaStrafe at the current distance keeps update's first check from
			// stopping the strafe at once, because equality does not stop it.
			this._controller.Player.MinDeltaStrafe = Mathf.Abs(this._controller.Player.targetVector.z - this._controller.Player.transform.InverseTransformDirection(this._controller.Player.transform.position).z);
		}
	}

	public virtual void FixedUpdate(double timePassed)
	{
	}

	public virtual void onInitialStarted()
	{
	}

	public virtual void onStartedFromState(PlayerStateProcessor lastState)
	{
	}

	public void onChangedTo(PlayerStateProcessor lastState)
	{
	}

	public virtual void Strafe(int strafeDirection)
	{
	}

	public virtual void SwipeUp()
	{
	}

	public virtual void SwipeDown()
	{
	}

	public void EnableStrafe(bool value)
	{
		this._controller.Player.isStrafeEnable = value;
	}

	/// <summary>
	/// Only the lateral z in the player's axes is replaced by the lane's z; since the transforms
	/// used are rotations only, rotating back gives a world position.
	/// </summary>
	protected void roundPosition()
	{
		Vector3 inverseTransformDirection = this._controller.Player.transform.InverseTransformDirection(this._controller.Player.CenterVector);
		Vector3 localPosition = this._controller.Player.transform.InverseTransformDirection(this._controller.Player.transform.position);
		if (this._controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Center) {
			localPosition = new Vector3(localPosition.x, localPosition.y, inverseTransformDirection.z);
		} else if (this._controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left) {
			localPosition = new Vector3(localPosition.x, localPosition.y, inverseTransformDirection.z - LevelResourceManager.PlayerParams.StrafeDelta);
		} else if (this._controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right) {
			localPosition = new Vector3(localPosition.x, localPosition.y, inverseTransformDirection.z + LevelResourceManager.PlayerParams.StrafeDelta);
		}

		this._controller.Player.transform.position = this._controller.Player.transform.TransformDirection(localPosition);
	}

	protected virtual void calculationCenterVector()
	{
		Vector3 transformDirection = this._controller.Player.transform.InverseTransformDirection(this._controller.Player.transform.position);
		
		// The player's local x is kept; height becomes FloorPoint[0].y + 0.5 while grounded,
		// otherwise the previous CenterVector y; z is reset to centerZ.
		this._controller.Player.CenterVector = this._controller.Player.transform.TransformDirection(new Vector3(transformDirection.x, (this._controller.Player.characterController.isGrounded ? this._controller.Player.FloorPoint[0].y + 0.5f : this._controller.Player.CenterVector.y), this._controller.Player.centerZ));
	}

	public virtual void ChangeState(int newState)
	{
	}

	public virtual int GetState()
	{
		return 0;
	}

}
