/*
 * Drives the player through a crossbar sequence: a jump up from the floor to a bar, hanging,
 * sliding along it, and leaving toward another bar or back to the floor. The input handlers and
 * InitCrossBar move State between None, CrossBar, Slide and Fly, and write shared PlayerController
 * fields such as MoveVector and gravity. Two steps are delayed: the floor jump and the return to
 * the run state. Each *Fire method arms a flag and sets a time, which update counts down. update
 * also detects landing after Fly.
 */
using UnityEngine;


public class CrossBarPlayerStateProcessor : PlayerStateProcessor 
{
	public enum StateType
	{
		None,
        Fly,
		CrossBar,
		Slide
	}
	
	public CrossBarPlayerStateProcessor(PlayerController controller): base(controller)
	{
	}

	public StateType State = StateType.None;

	/// <summary>
	/// Countdown and armed flag for the delayed floor-to-crossbar jump; update subtracts elapsed
	/// time only while the flag is set.
	/// </summary>
	private double _floorToCrossBarJumpTime;
	private bool _floorToCrossBarJumpFire;

	/// <summary>
	/// Same countdown pattern, used for switching the controller back to the run state after
	/// landing.
	/// </summary>
	private double _crossBarToFloorJumpTime;
	private bool _crossBarToFloorJumpFire;

    /// <summary>
    /// Set by FloorToCossbarStart and cleared only by floorToCrossBarJump, so repeated swipes or
    /// button presses during the 0.3 second wait start a single jump.
    /// </summary>
    private bool isLockJumpToCrossbar;

	/// <summary>
	/// Any int is cast without a range check, so the value passed in must be a StateType value.
	/// </summary>
	public override void ChangeState(int newState)
	{
		State = (StateType)newState;
	}

	public override int GetState()
	{
		return (int)State;
	}

	public override void SwipeUp()
	{
        
        if (State == StateType.None)
        {
            // The floor jump starts only when there is no z movement and the run animation is
            // playing on layer 0.
            if ( _controller.Player.MoveVector.z==0 && _controller.PlayerAnimation.isPlayingAnimation("Base Layer.Male_Run", 0))
            {
                FloorToCossbarStart();
            }
        }
        else if(State == StateType.CrossBar) 
        {
            _controller.PlayerAnimation.initSlide(0.3f);
            State = StateType.Slide;
        }
        else if (State == StateType.Slide && _controller.PlayerAnimation.firedDown && !_controller.PlayerAnimation.wasBoopedLastSwipe)
        {
            // While sliding, a swipe can raise targetBlend by 0.1 only once, because
            // wasBoopedLastSwipe is set here and in SwipeDown and this class never clears it.
            // SwipeUp requires firedDown, while SwipeDown requires firedUp.
            _controller.PlayerAnimation.wasBoopedLastSwipe = true;
            _controller.PlayerAnimation.targetBlend += 0.1f;
        }
	}
	
	public override void SwipeDown()
	{
		
		if (State == StateType.Slide && _controller.PlayerAnimation.firedUp && !_controller.PlayerAnimation.wasBoopedLastSwipe)
		{
			_controller.PlayerAnimation.wasBoopedLastSwipe = true;
			_controller.PlayerAnimation.targetBlend +=0.1f;
		}
	}

	public void FloorToCossbarStart() 
	{
		if (isLockJumpToCrossbar) {
			return;
		}
		isLockJumpToCrossbar = true;
		
        ScreenManager.Get.runModeScreen.setActionButtonVisible(false, ButtonStates.Attack, "empty");
		_controller.PlayerAnimation.changeCrossBarState(CrossBarState.FloorToCrossBar);
        // Zeroing MoveVector stops the run while the jump is pending; the upward velocity comes
        // 0.3 seconds later, when update calls floorToCrossBarJump.
        _controller.Player.MoveVector = Vector3.zero;

		floorToCrossBarJumpFire(0.3f);
	}

    public void InitCrossBar(Vector3 position, Vector3 hands,bool jumpToNextCrossBar, bool runAfterCrossBar)
    {
        _controller.PlayerAnimation.Hands = hands;
        _controller.Player.jumpToNextCrossBar = jumpToNextCrossBar;
		_controller.Player.runAfterCrossBar = runAfterCrossBar;
        _controller.Player.gravity = false;
        // The player is placed 1.7 units below the given position, with gravity off so it stays
        // there until JumpFromCrossBar turns gravity back on.
        _controller.Player.characterController.transform.position = new Vector3(position.x, position.y - 1.7f, position.z);
        _controller.Player.MoveVector = Vector3.zero;

        // If the player arrives while the crossbar-to-crossbar animation is playing, it skips
        // hanging and goes straight to Slide, using a slide init of 0.7 instead of the 0.3 used by
        // SwipeUp.
        if (_controller.PlayerAnimation.isPlayingAnimation("CrossBar.CrossbarJumpCrossbar", 0))
        {
            _controller.PlayerAnimation.initSlide(0.7f);
			State = StateType.Slide;
        }
        else
        {
            State = StateType.CrossBar;
        }
    }
    public void JumpFromCrossBar()
    {
        if (_controller.Player.jumpToNextCrossBar)
        {
            _controller.PlayerAnimation.changeCrossBarState(CrossBarState.CrossBarToCrossBar);
            // The velocity is solved from constant gravity g. HFinale minus HStart is always 1.2,
            // so gTimeVerticalmove is always 2.4g. Example with y = 4 and g = 10: HFinale = 4,
            // HStart = 2.8, gTimeVerticalmove = 24, time = (√80 + √24)/10 ≈ 1.384, verticalUp ≈
            // (2.8 + 9.58)/1.384 ≈ 8.94 and horizontal ≈ 8/1.384 ≈ 5.78, giving MoveVector ≈
            // (-5.78, 8.94, 0). A y above 8 makes the first square root NaN.
            float HFinale = 8 - _controller.Player.transform.position.y;//g*t2/2
            float HStart = 8.3f - _controller.Player.transform.position.y - 1.5f;
            float horizontalLen = 8;
            float gTimeVerticalmove = 2 * _controller.Player.gravityAcceleration * (HFinale) - 2 * _controller.Player.gravityAcceleration * HStart;
            float timeCrossBar = (Mathf.Sqrt(2 * _controller.Player.gravityAcceleration * HFinale) + Mathf.Sqrt(gTimeVerticalmove)) / _controller.Player.gravityAcceleration;
            float verticalUp = (HStart + _controller.Player.gravityAcceleration * timeCrossBar * timeCrossBar / 2) / timeCrossBar;
            float horizontalMove = horizontalLen / timeCrossBar;
            _controller.Player.MoveVector = new Vector3(-horizontalMove, verticalUp, 0);
        }
        else
        {
            _controller.PlayerAnimation.changeCrossBarState(CrossBarState.CrossBarToFloor);
            _controller.Player.MoveVector = new Vector3(-11f, 4, 0);
            _controller.CameraController.CameraViewState = ViewState.Normal;
            _controller.CameraController.playAnimation(CameraAnimations.CrossBarEnd);
        }
        // Fly is the state update watches for landing. jumpToNextCrossBar is cleared, so the next
        // InitCrossBar has to set it again.
        State = StateType.Fly;
        _controller.Player.gravity = true;
        _controller.Player.jumpToNextCrossBar = false;

    }
    private void floorToCrossBarJumpFire(float time)
    {
        _floorToCrossBarJumpTime = time;
        _floorToCrossBarJumpFire = true;
    }
	private void floorToCrossBarJump()
	{
        // Runs once, when the pending countdown ends. This is the only place that releases
        // isLockJumpToCrossbar.
        _controller.Player.MoveVector = new Vector3(0, 13.4f, 0);
		State = StateType.CrossBar;

		//принудительный захват контролов
		PlayerInput.isForcedContinuesSwipe = true;
        
        //освобождение блокировки кнопки или свайпа приобезде
        isLockJumpToCrossbar=false;
    }


	private void crossBarToFloorJumpFire(float time)
	{
		_crossBarToFloorJumpFire = true;
		_crossBarToFloorJumpTime = time;
	}
	private void crossBarToFloorJump()
	{
		// Switches the controller to its run state; update calls this 0.3 seconds after landing.
		_controller.State = PlayerState.Run;
	}


	public override void update(double timePassed)
	{
        if (_floorToCrossBarJumpFire)
        {
            // A countdown fires on the first update that finds it no longer positive, not on the
            // update that used it up. With 0.1 second steps, 0.3 is spent after about three
            // updates and the jump fires on a later one.
            if (_floorToCrossBarJumpTime > 0)
            {
                _floorToCrossBarJumpTime -= timePassed;
            }
            else
            {
                floorToCrossBarJump();
                _floorToCrossBarJumpFire = false;
            }

        }
		if (_crossBarToFloorJumpFire)
		{
			if (_crossBarToFloorJumpTime > 0)
			{
				_crossBarToFloorJumpTime -= timePassed;
			}
			else
			{
				crossBarToFloorJump();
				_crossBarToFloorJumpFire = false;
			}
			
		}

        // Landing is checked only after Fly. The !_crossBarToFloorJumpFire guard keeps a grounded
        // player from rescheduling every frame. This step also releases the forced swipe input
        // that floorToCrossBarJump set.
        if (_controller.Player.characterController.isGrounded && State == StateType.Fly && !_crossBarToFloorJumpFire)
        {
			crossBarToFloorJumpFire(0.3f);
            State = StateType.None;
            _controller.Player.MoveVector = Vector3.zero;
            PlayerInput.isForcedContinuesSwipe = false;
        }


		base.update (timePassed);
	}

	public override void onStartedFromState(PlayerStateProcessor lastState)
	{
        // Shows the action button in its crossbar mode; FloorToCossbarStart hides it again when
        // the jump begins.
        ScreenManager.Get.runModeScreen.setActionButtonVisible(true, ButtonStates.Crossbar, "empty");
	}


	protected override void calculationCenterVector()
	{
		// InverseTransformDirection applies rotation only, so this keeps the position's local x
		// and y, replaces its local z with centerZ, and rotates the result back to world space.
		_controller.Player.CenterVector = _controller.Player.transform.TransformDirection( new Vector3(
			_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x,
			_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).y,
			_controller.Player.centerZ));
	}

    public void OnClickAttackButton()
	{
		// The attack button starts the floor jump when idle and leaves the bar while sliding; in
		// CrossBar or Fly it does nothing.
		if (State == StateType.None) 
        {
			FloorToCossbarStart();
        }
		else if ( this.State == StateType.Slide ) {
			JumpFromCrossBar();
		}
    }

}
