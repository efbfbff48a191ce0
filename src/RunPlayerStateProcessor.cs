/*
 * Handles running-state input and per-frame motion: lane strafes, jumps, slides under obstacles,
 * and easing the current speed toward a target. Strafe, SwipeUp and SwipeDown each return early
 * unless the motor is in Run movement and State is None. SwipeUp and RollDown start a timer that
 * update counts down before ResetCharacterCollider restores the normal collider. update also lerps
 * currentSpeed toward a clamped, buff-adjusted target and ends the slowdown that Damage starts. It
 * moves the controller to CrossBar once speed reaches zero while State is WaitingStop.
 */
using UnityEngine;

public class RunPlayerStateProcessor : PlayerStateProcessor
{
    #region fieds
    
    /// <summary>
    /// Lower clamp bound for destinationSpeed. Forward speeds are negative here, so buffs cannot
    /// push the target past -30; for example, a base of -10 plus a buff of -25 gives -35, which is
    /// clamped to -30.
    /// </summary>
    private const float MaxIncrementPlayerSpeed = -30;
    
    /// <summary>
    /// Set by resetCharacterController; while true, update counts resetCharacterTime down in
    /// seconds and then calls ResetCharacterCollider.
    /// </summary>
    private bool resetCharacter = false;
    private double resetCharacterTime = 0;

    /// <summary>
    /// WaitingStop blocks all swipe and strafe input, and makes update switch the controller to
    /// CrossBar once speed reaches zero.
    /// </summary>
    public StateType State = StateType.None;
    /// <summary>
    /// True from a successful RollDown until ResetCharacterCollider runs.
    /// </summary>
    public bool isRollDown = false;

    /// <summary>
    /// Working values for Strafe; they are kept as fields but are written and read within a single
    /// call.
    /// </summary>
    private PlayerMotor.StrafePosition nStrafePosition;
    private Vector3 inverseCenterVector;
    private Vector3 nTargetVector;
    private Vector3 inversePos;

    /// <summary>
    /// Collider center and height that ResetCharacterCollider restores after a roll or jump.
    /// </summary>
    private float NormalCenter = 1.05f;
    private float NormalHeight = 1.9f;

    /// <summary>
    /// Time.time of the last accepted roll, used for the 0.5 second debounce in RollDown.
    /// </summary>
    private float lastRollDown;
    //Speed boost
    private float destinationSpeed;

    /// <summary>
    /// Speed saved by Damage and restored as destinationSpeed when the slowdown ends.
    /// </summary>
    private float _lastSpeed;

    public bool IsDamaged = false;

    /// <summary>
    /// Seconds left before a damaged player may start recovering; update counts it down and floors
    /// it at zero.
    /// </summary>
    private float _damageTime = 0;  
    
#endregion fieds

#region init
    
    public enum StateType
    {
        None,
        WaitingStop
    }
    
    public RunPlayerStateProcessor(PlayerController controller) : base(controller)
    {
        
        
    }
    
#endregion init    
    

#region interfaces
    
    public override void Strafe(int strafeDirection)
    {
        // The order of the guards matters little, since any one of them failing drops the input
        // with no side effects.
        if(_controller.Player.Movement != PlayerMotor.MovementType.Run) return;
        if (strafeDirection == 0)
        {
            return;
        }
        if (State != StateType.None)
        {
            return;
        }
        if (!_controller.Player.isStrafeEnable)
        {
            return;
        }
        if (_controller.PlayerAnimation.canPlayingAction())
        {
            return;
        }

        // Blocks moves past the outer lanes, so CurrentStrafePosition + strafeDirection stays a
        // valid enum value.
        if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left && strafeDirection == -1)
        {
            return;
        }
        if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right && strafeDirection == 1)
        {
            return;
        }

        nStrafePosition = (PlayerMotor.StrafePosition) (_controller.Player.CurrentStrafePosition + strafeDirection);

        inverseCenterVector = _controller.Player.transform.InverseTransformDirection(_controller.Player.CenterVector);

        // The lane offset is ((int)position - 1) * StrafeDelta, so position 1 sits on the center
        // line. With StrafeDelta 2, position 2 targets center z + 2.
        nTargetVector =
            new Vector3(
                inverseCenterVector.x,
                inverseCenterVector.y,
                inverseCenterVector.z + ((int) nStrafePosition - 1) * LevelResourceManager.PlayerParams.StrafeDelta);

        // InverseTransformDirection rotates the position without translating it, which puts it in
        // the same rotated frame as the center vector.
        inversePos = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position);

        // Rejects a strafe whose target is more than 1.2 lanes away. With StrafeDelta 2, a player
        // moving from -2 toward 0 who presses right again aims at +2; this is accepted at z -0.3
        // (distance 2.3) but rejected at -0.5 (distance 2.5 > 2.4).
        if (Mathf.Abs(nTargetVector.z - inversePos.z) > 1.2f*LevelResourceManager.PlayerParams.StrafeDelta)
        {
            return;
        }

        _controller.Player.CurrentStrafePosition = nStrafePosition;
        _controller.Player.targetVector = nTargetVector;



        // Sideways motion uses local z, so a right strafe sets MoveVector.z to +StrafeSpeed and a
        // left strafe to -StrafeSpeed.
        if (strafeDirection > 0)
        {
            _controller.Player.MoveVector =
                new Vector3(_controller.Player.MoveVector.x, _controller.Player.MoveVector.y,
                    _controller.Player.StrafeSpeed);


            if (_controller.Player.ModelView == PlayerMotor.ViewType.Human)
            {
                _controller.CameraController.playAnimation(CameraAnimations.MoveRight);
                // AnimationNum 0 plays the plain strafe animation. Otherwise a jump-style strafe
                // action plays, and its landing sound gets 0.9 of the travel time, for example 2 /
                // 10 * 0.9 = 0.18.
                if (LevelResourceManager.PlayerParams.AnimationNum == 0)
                    _controller.PlayerAnimation.Strafe(1);
                else
                {
                    _controller.PlayerAnimation.PlayAction(Action.RightStrafeJump);
                    _controller.AudioPointer.Play(
                        PlayerAnimation.FootPlayStepAudio[(int) PlayerAnimation.FootPlace] +
                        "JumpEnd",
                        LevelResourceManager.PlayerParams.StrafeDelta/LevelResourceManager.PlayerParams.StrafeSpeed*0.9f);
                }
            }
            else
                _controller.Eagle.Action = Eagle.ActionType.StrafeRight;
        }
        else
        {
            _controller.Player.MoveVector =
                new Vector3(_controller.Player.MoveVector.x, _controller.Player.MoveVector.y,
                    -_controller.Player.StrafeSpeed);


            if (_controller.Player.ModelView == PlayerMotor.ViewType.Human)
            {
                _controller.CameraController.playAnimation(CameraAnimations.MoveLeft);
                if (LevelResourceManager.PlayerParams.AnimationNum == 0)
                    _controller.PlayerAnimation.Strafe(0);
                else
                {
                    _controller.PlayerAnimation.PlayAction(Action.LeftStrafeJump);
                    _controller.AudioPointer.Play(
                        PlayerAnimation.FootPlayStepAudio[(int)PlayerAnimation.FootPlace] + "JumpEnd",
                        LevelResourceManager.PlayerParams.StrafeDelta / LevelResourceManager.PlayerParams.StrafeSpeed * 0.9f);
                }

            }
            else
                _controller.Eagle.Action = Eagle.ActionType.StrafeLeft;
        }
        // Signed distance still to cover at the moment the strafe starts; MinDeltaStrafe begins at
        // its magnitude.
        LastDeltaStrafe = _controller.Player.targetVector.z - _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z;
          
        _controller.Player.MinDeltaStrafe = Mathf.Abs(LastDeltaStrafe);
    }

    public override void SwipeUp()
    {
        if(_controller.Player.Movement != PlayerMotor.MovementType.Run) return;
        if (State != StateType.None)
        {
            return;
        }

        if (_controller.PlayerAnimation.canPlayingAction())
        {
            return;  
        }
        // Jumps only when grounded, and schedules a collider reset after 0.1 seconds, which also
        // cuts short any pending roll reset.
        if (_controller.Player.characterController.isGrounded)
        {
            _controller.PlayerAnimation.Jump();
            resetCharacterController(0.1f);
        }
    }

    public override void SwipeDown()
    {
        if(_controller.Player.Movement != PlayerMotor.MovementType.Run) return;
        if (State != StateType.None)
        {
            return;
        }

        // When a sub-roll is allowed, vertical velocity is forced to -8 before rolling. Otherwise
        // the roll happens only if no action is playing, and it adds dust and a persecutor event.
        // When neither case applies, the swipe does nothing.
        if (_controller.PlayerAnimation.canSubRoll())
        {
            _controller.Player.MoveVector = new Vector3(_controller.Player.MoveVector.x, -8, _controller.Player.MoveVector.z);
            RollDown();
        }
        else if (!_controller.PlayerAnimation.canPlayingAction())
        {
            if (_controller.Player.DustObject != null)
            {
                GameObject DustEffect = EffectManager.GetEffect(_controller.Player.DustObject);
                EffectManager.ActivateEffect(DustEffect, _controller.Player.transform.position,
                    _controller.Player.transform.rotation, 0.8f);
            }
            RollDown();
            _controller.Player.AddPersecutorEvent(PersecutorEventType.SubRoll, _controller.Player.FloorPoint[0],
                _controller.Player.transform.eulerAngles, 0.5f);
        }
    }

    private void RollDown()
    {
        // A second roll within 0.5 seconds is ignored entirely, including the collider shrink and
        // sounds.
        if (Time.time - lastRollDown < 0.5f) return;
        lastRollDown = Time.time;
        isRollDown = true;
        _controller.PlayerAnimation.PlayAction(Action.SubRoll, "Male_SubRoll");

        _controller.CameraController.playAnimation(CameraAnimations.Subroll);
        // Shrinks the collider for the slide; ResetCharacterCollider undoes this about 1 second
        // later.
        _controller.Player.characterController.height = _controller.Player.SubRollHeight;
        _controller.Player.characterController.center = new Vector3(0, _controller.Player.SubRollCenter, 0);
        _controller.Player.characterController.Move(new Vector3(0, 0.1F, 0));

        _controller.AudioPointer.Play("SubRoll", -1);
        if (PlayerAnimation.FootPlace != PlayerAnimation.FootPlaceEnum.None)
        {
            _controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[(int) PlayerAnimation.FootPlace] + "SubRoll", -1);
        }

        resetCharacterController(1f);

        // If the player currently touches a CanAttackBarrel collider, the roll activates the
        // DamageExplosionCollectRedMana found under that object's parent.
        ColliderStruct Struct = _controller.Player.getColliderByType(ColliderType.CanAttackBarrel);
        if (Struct != null)
        {
            if (Struct.GameObject != null)
            {
                var DER = Struct.GameObject.transform.parent.GetComponentInChildren<DamageExplosionCollectRedMana>();
                if (DER != null)
                {
                    DER.Active = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Overwrites any pending timer, so the latest call decides when the reset happens; a jump 0.1
    /// s after a roll resets the collider early.
    /// </summary>
    private void resetCharacterController(float time)
    {
        resetCharacterTime = time;
        resetCharacter = true;
    }

    /// <summary>
    /// Public, so callers can force an immediate reset; it does nothing unless a reset is pending.
    /// The 0.02 upward nudge goes with the collider growing back.
    /// </summary>
    public void ResetCharacterCollider()
    {
        if (!resetCharacter) return;
        isRollDown = false;
        _controller.Player.characterController.center = new Vector3(0, NormalCenter, 0);
        _controller.Player.characterController.height = NormalHeight;
        _controller.Player.transform.position += new Vector3(0, 0.02F, 0);
        resetCharacter = false;
    }
    
    
    public override void update(double timePassed)
    {
     
        
        
        // The reset fires on the first update after the timer reaches zero or below, so it lags
        // one frame behind the countdown.
        if (resetCharacter)
                {
                    if (resetCharacterTime > 0)
                    {
                        resetCharacterTime -= timePassed;
                    }
                    else
                    {
                        ResetCharacterCollider();
                    }
                }

                // The buff-adjusted target may only be equal to or faster than the base target,
                // and never faster than -30.
                destinationSpeed = _controller.Player.destinationSpeed + PlayerBuffsContainer.@get.ComplexBuffSpeedChanged;
                destinationSpeed = Mathf.Clamp(destinationSpeed, MaxIncrementPlayerSpeed, _controller.Player.destinationSpeed);


                if (Mathf.Abs(_controller.Player.currentSpeed - destinationSpeed) > 0.001f && !PlayerMotor.isCinematic)
                {
                    // Within 2 units of the target, any resurrection slowdown factor is restored
                    // to 1.
                    if (Mathf.Abs(_controller.Player.currentSpeed - destinationSpeed) < 2)
                    {
                        _controller.Player.speedResurrectDecraceCoof = 1f;
                    }
                    
                    // This is an exponential approach. With speedChange 3, a factor of 1 and a
                    // 0.02 s frame, t is 0.06, so each frame closes 6% of the gap. It uses
                    // Time.deltaTime rather than timePassed.
                    _controller.Player.currentSpeed = Mathf.Lerp(_controller.Player.currentSpeed, destinationSpeed, _controller.Player.speedChange * _controller.Player.speedResurrectDecraceCoof*Time.deltaTime);
                    _controller.Player.MoveVector = new Vector3(_controller.Player.currentSpeed, _controller.Player.MoveVector.y, _controller.Player.MoveVector.z);
                    // The animator receives the positive magnitude, because forward speed is
                    // negative.
                    _controller.PlayerAnimation.animatorController.SetFloat("Movement", -_controller.Player.currentSpeed);
                }

                if (_damageTime > 0)
                {
                    _damageTime -= Time.deltaTime;
                    if (_damageTime < 0)
                    {
                        _damageTime = 0;
                    }
                }

                // Damage ends only when the speed has nearly reached the slowed target and the
                // timer has run out. It then switches to DamageOutSpeed as the rate and restores
                // the saved speed.
                if (Mathf.Abs(_controller.Player.currentSpeed - destinationSpeed) < 0.5f && IsDamaged && _damageTime <= 0)
                {
                    _controller.Player.speedChange = _controller.Player.DamageOutSpeed;
                    _controller.Player.destinationSpeed = _lastSpeed;
                    IsDamaged = false;
                }

        // Stopping is detected as speed within 0.001 of zero; without WaitingStop, standing still
        // keeps the run state.
        if (Mathf.Abs(_controller.Player.currentSpeed) < 0.001f)
        {
            if (State == StateType.WaitingStop)
            {
                _controller.State = PlayerState.CrossBar;
            }
        }
        base.update(timePassed);
    }

    public bool isStopping()
    {
        return State == StateType.WaitingStop;
    }

    /// <summary>
    /// The target speed is the negated entry of Speeds for the movement's index. Movements other
    /// than Run strafe at half of StrafeSpeed, and speedAcceleration becomes the lerp rate used by
    /// update.
    /// </summary>
    public void ChangeMovement(PlayerMotor.MovementType movement, float speedAcceleration)
    {
        
        _controller.Player.Movement = movement;
        _controller.Player.destinationSpeed = -_controller.Player.Speeds[(int)_controller.Player.Movement];
        if (movement == PlayerMotor.MovementType.Run || movement == PlayerMotor.MovementType.IdleThief)
        {
            _controller.PlayerAnimation.animatorController.SetFloat("IdleType",(int)movement);
        }
        if (movement == PlayerMotor.MovementType.Run)
        {
            _controller.Player.StrafeSpeed = LevelResourceManager.PlayerParams.StrafeSpeed;
        }
        else
        {
            _controller.Player.StrafeSpeed = LevelResourceManager.PlayerParams.StrafeSpeed * 0.5f;
        }
        _controller.Player.speedChange = speedAcceleration;
    }   
    
    /// <summary>
    /// Integer 0 maps to None and 1 to WaitingStop.
    /// </summary>
    public override void ChangeState(int newState)
    {
        State = (StateType) newState;
    }

    public override int GetState()
    {
        return (int) State;
    }
    /// <summary>
    /// Only a return from CrossBar changes movement, to Run or Walk by runAfterCrossBar, with a
    /// rate of 3.
    /// </summary>
    public override void onStartedFromState(PlayerStateProcessor lastState)
    {
        if (lastState.GetType() == typeof (CrossBarPlayerStateProcessor))
        {
            if (_controller.Player.runAfterCrossBar)
            {
                ChangeMovement(PlayerMotor.MovementType.Run, 3);
            }
            else
            {
                ChangeMovement(PlayerMotor.MovementType.Walk, 3);
            }
        }
    }

    #endregion interfaces
    
    
    #region public methods

    /// <summary>
    /// Repeated hits while already damaged are ignored, so the speed saved by the first hit is
    /// kept.
    /// </summary>
    public void Damage()
    {
        if (!IsDamaged)
        {
            _lastSpeed = _controller.Player.GetSpeed();
            _controller.Player.destinationSpeed = -_controller.Player.DamageSpeed;
            _controller.Player.speedChange = _controller.Player.DamageInSpeed;
            IsDamaged = true;
            _damageTime = _controller.Player.DamageTime;
        }
    }

    public float GetLastSpeed()
    {
        return _lastSpeed;
    }

    /// <summary>
    /// Restores the saved speed at once, without changing speedChange or waiting for _damageTime.
    /// </summary>
    public void SetSpeedAfterDamage()
    {
        _controller.Player.destinationSpeed = _lastSpeed;
        IsDamaged = false;
    }

    #endregion public methods
}
