/*
 * Steers the player through corner turns. SetTurnParams stores the allowed yaw directions and the
 * turn point along the player's local x. Autopilot, or a strafe input (1 right, -1 left) inside a
 * Corner or Corner_Prepare collider, picks a left, right or back turn. Deferred turns set State,
 * often shift _turnX by a lane offset and reset _minDeltaTurn. update then snaps, rotates,
 * recentres the lane and may apply damage once the player moves away from _turnX. turnWithSafeRoad
 * and TurnBack can rotate at once; each completed turn sets PlayerState.Run.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurningPlayerStateProcessor : PlayerStateProcessor
{
	private const float NORMAL_TURN_TIME = 1.0f;
	
	/// <summary>
	/// None means no pending turn; update carries out every other value once the turn point is
	/// passed. The WithDamage variants add 10 damage, and the sideways ones also force the lane.
	/// </summary>
	public enum StateType
	{
		None,
		Left,
		Right,
		LeftWithDamage,
		RightWithDamage, 
		LeftWithoutAnimation,
		RightWithoutAnimation, 
		Back,
		BackWithDamage,
		BackWithoutAnimation
	}
	
	/// <summary>
	/// Serves twice: first added to _turnX to move the turn point by a lane, then, often negated or
	/// recomputed, added to centerZ after the rotation.
	/// </summary>
	private float _shiftAfterTurn = 0.0f;
	/// <summary>
	/// The unshifted turn point from SetTurnParams; _turnX is the working copy that later shifts
	/// move.
	/// </summary>
	private float _clearTurnX;
	/// <summary>
	/// InverseTransformDirection of the position rotates it into the player's axes without removing
	/// translation, so x here is the position measured along the player's local x axis.
	/// </summary>
	private float _turnX;
	/// <summary>
	/// Closest distance to _turnX seen so far; update fires the turn when the current distance
	/// grows beyond it.
	/// </summary>
	private float _minDeltaTurn;
	
	/// <summary>
	/// Cooldown in seconds before Strafe accepts input again.
	/// </summary>
	private float turnTime = 0;
	
	public StateType State;
	
	public TurningPlayerStateProcessor(PlayerController controller) : base(controller)
	{
	}
	
	/// <summary>
	/// Maps the offset from path element 0 to element 1 to a yaw (+z 90, -z 270, -x 0, +x 180) and
	/// subtracts it from the rounded player yaw, wrapped into (-180, 180]. Yaw 0 toward 90 gives
	/// -90, a right turn; any other non-zero difference, 180 included, counts as left. Nothing
	/// happens with fewer than two path elements.
	/// </summary>
	public void Autopilot()
	{
		if (MazeGenerator.MazeGen.PathToTarget != null && MazeGenerator.MazeGen.PathToTarget.Count > 1)
		{
			MazeElement next = MazeGenerator.MazeGen.PathToTarget[1];
			MazeElement turnElement = MazeGenerator.MazeGen.PathToTarget[0];
			Vector3 delta = next.Position - turnElement.Position;
			Debug.Log("nextElement.Position=" + next.Position + " turnElement.Position=" + turnElement.Position);
			
			int angle;
			if (delta.z != 0)
				if (delta.z > 0)
					angle = 90;
				else
					angle = 270;
			else 
				if (delta.x < 0) 
					angle = 0;
				else    
					angle = 180;
			
			int dif = Mathf.RoundToInt(_controller.Player.transform.eulerAngles.y) - angle;
			if (dif > 180)
				dif -= 360;
			else if (dif <= -180)
				dif += 360;
				
			if (dif == -90)
			{
				_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
				_shiftAfterTurn = -_shiftAfterTurn;
				State = StateType.Right;
				_controller.Eagle.Action = Eagle.ActionType.TurnRight;
			}
			else 
			if (dif != 0)
			{
				_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
				State = StateType.Left;
				_controller.Eagle.Action = Eagle.ActionType.TurnLeft;
			}
		} 
	}
	
	public override void Strafe(int strafeDirection)
	{
		// After any call that gets past this check, even one outside a corner zone, input is
		// ignored for NORMAL_TURN_TIME seconds.
		if(turnTime > 0)
			return;
		
		turnTime = TurningPlayerStateProcessor.NORMAL_TURN_TIME;
		
		
		_controller.PlayerAnimation.RandomizeCornerJumpOff();
		
		
		// In the Corner collider a side turn goes through turnWithSafeRoad, which may rotate at
		// once. When the requested side is missing and back is the only exit, a back turn with no
		// animation is scheduled instead.
		if (_controller.Player.existColliderByType(ColliderType.Corner))
		{
			bool leftTurn = false;
			bool rightTurn = false;
			bool forwardTurn = false;
			bool backTurn = false;
			checkRotatables(ref leftTurn, ref rightTurn, ref forwardTurn, ref backTurn);
			
			if (strafeDirection == 1)
			{	
				if (rightTurn)
				{
						// Turning right from the left lane gives -StrafeDelta, from the right lane
						// +StrafeDelta, and from the middle 0; the left-turn branches use the
						// opposite signs.
						if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
							_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
						else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
							_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
						else
							_shiftAfterTurn = 0;
					
					turnWithSafeRoad(90);
					_controller.PlayerAnimation.PlayAction(Action.TurnRight, string.Empty, 0);
					_controller.AudioPointer.Play("SubRollTurn", -1f);
					if (PlayerAnimation.FootPlace != FootID.None)
						_controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[ (int)PlayerAnimation.FootPlace ] + "SubRoll", -1f);
				}
				else if (backTurn)
					turnBack(StateType.BackWithoutAnimation, Action.None);
			}
			else if (strafeDirection == -1)
			{
				if (leftTurn)
				{
						if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
							_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
						else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
							_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
						else
							_shiftAfterTurn = 0;
					
					turnWithSafeRoad(-90);
					_controller.PlayerAnimation.PlayAction(Action.TurnLeft, string.Empty, 0);
					_controller.AudioPointer.Play("SubRollTurn", -1f);
					if (PlayerAnimation.FootPlace != FootID.None)
						_controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[ (int)PlayerAnimation.FootPlace ] + "SubRoll", -1f);
					
					Debug.Log("SubRollSound " + Time.realtimeSinceStartup);
				}
				else if (backTurn)
					turnBack(StateType.BackWithoutAnimation, Action.None);
			}
		}
		else if (_controller.Player.existColliderByType(ColliderType.Corner_Prepare))
		{
			// Corner_Prepare only schedules the turn: _turnX moves by the lane offset and the
			// baseline restarts, so update rotates once the moved point is passed. Back turns here
			// use State Back and play a turn animation.
			bool leftTurn = false;
			bool rightTurn = false;
			bool forwardTurn = false;
			bool backTurn = false;
			checkRotatables(ref leftTurn, ref rightTurn, ref forwardTurn, ref backTurn);
			
			if (strafeDirection == 1)
			{
				if (rightTurn)
				{
						if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
							_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
						else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
							_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
						else
							_shiftAfterTurn = 0;
					
					// With StrafeDelta 2 from the left lane, the shift of -2 moves _turnX from 10
					// to 8; the sign then flips to +2 for the centerZ offset that update adds.
					_turnX += _shiftAfterTurn;
					_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
					_shiftAfterTurn = -_shiftAfterTurn;
					
					_controller.PlayerAnimation.PlayAction(Action.TurnRight, string.Empty, 0);
					_controller.AudioPointer.Play("SubRollTurn", -1f);
					if (PlayerAnimation.FootPlace != FootID.None)
						_controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[ (int)PlayerAnimation.FootPlace ] + "SubRoll", -1f);
					
					Debug.Log("SubRollSound " + Time.realtimeSinceStartup);
					State = StateType.Right;
				}
				else if (backTurn)
					turnBack(StateType.Back, Action.TurnRight);
			}
			else if (strafeDirection == -1)
			{
				if (leftTurn)
				{
						if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
							_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
						else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
							_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
						else
							_shiftAfterTurn = 0;
					
					_turnX += _shiftAfterTurn;
					_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
					
					_controller.PlayerAnimation.PlayAction(Action.TurnLeft, string.Empty, 0);
					_controller.AudioPointer.Play("SubRollTurn", -1f);
					if (PlayerAnimation.FootPlace != FootID.None)
						_controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[ (int)PlayerAnimation.FootPlace ] + "SubRoll", -1f);
					
					State = StateType.Left;
				}
				else if (backTurn)
					turnBack(StateType.Back, Action.TurnLeft);
				
			}
		}
	}
	
	/// <summary>
	/// Classifies each allowed yaw against the rounded player yaw: equal is forward, 90 less (or
	/// 270 more) is left, 90 more (or 270 less) is right. At yaw 270 a direction of 0 equals
	/// 270-270, so it is right. An empty list, or one matching none of these, sets back.
	/// </summary>
	private void checkRotatables(ref bool left, ref bool right, ref bool forward, ref bool back)
	{
		if (_controller.Player.turnDirections.Count == 0)
		{
			back = true;
			return;
		}
		
		List<int> turnDirections = _controller.Player.turnDirections;
		
		Vector3 angles = _controller.Player.transform.eulerAngles;
		for(int i = 0; i < turnDirections.Count; i++)
		{
			int angle = turnDirections[i];
			if (angle == Mathf.RoundToInt(angles.y))
				forward = true;
			else if (angle == (Mathf.RoundToInt(angles.y) - 90) || angle == Mathf.RoundToInt(angles.y + 270))
				left = true;
			else if (angle == (Mathf.RoundToInt(angles.y) + 90) || angle == Mathf.RoundToInt(angles.y - 270))
				right = true;
		}
		
		if (!forward && !left && !right)
			back = true;
	}
	
	/// <summary>
	/// With no forward exit, forces a damaging turn unless a Left, Right or Back turn is already
	/// pending. Both sides give a random pick (Random.value above 0.5 means right); otherwise the
	/// only side is taken, else back. _turnX is first reduced by StrafeDelta and the baseline
	/// restarts.
	/// </summary>
	public void checkDamageTurn()
	{
		if (State == StateType.Left || State == StateType.Right || State == StateType.Back)
			return;
		
		bool leftTurn = false;
		bool rightTurn = false;
		bool forwardTurn = false;
		bool backTurn = false;
		checkRotatables(ref leftTurn, ref rightTurn, ref forwardTurn, ref backTurn);
		
		if (!forwardTurn)
		{
			_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
			
			_turnX += _shiftAfterTurn;
			_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
			
			if (leftTurn && rightTurn)
				if (Random.value > 0.5f)
				{
					State = StateType.RightWithDamage;
					_shiftAfterTurn = -_shiftAfterTurn;
				}
				else
					State = StateType.LeftWithDamage;
			else if (leftTurn)
			{
				State = StateType.LeftWithDamage;
			}
			else if (rightTurn)
			{
				State = StateType.RightWithDamage;
				_shiftAfterTurn = -_shiftAfterTurn;
			}
			else if (backTurn)
			{
				State = StateType.BackWithDamage;
				
					// For a back turn the shift is recomputed from the lane, as in turnBack, for
					// centerZ after the 180° rotation.
					if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
						_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
					else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
						_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
					else
						_shiftAfterTurn = 0;
			}
		}
	}
	
	/// <summary>
	/// Compares local x with the unshifted point plus the lane offset. Before that point the player
	/// rotates at once in place, and centerZ comes from the target point re-read in the rotated
	/// frame. A sideways MoveVector with MinDeltaStrafe then slides the player onto the lane. At or
	/// past that point, the turn is deferred to update as a WithoutAnimation state.
	/// </summary>
	private void turnWithSafeRoad(int angle)
	{
		if (_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x < _clearTurnX + _shiftAfterTurn)
		{
			Vector3 oldPos = _controller.Player.transform.TransformDirection(new Vector3(_clearTurnX + _shiftAfterTurn,
				_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).y,
				_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z) );
							
			_turnX = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x;
			
			Vector3 pp = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position);
			pp = new Vector3(_turnX, pp.y, pp.z);
			_controller.Player.transform.position = _controller.Player.transform.TransformDirection(pp);
			
			_controller.Player.transform.Rotate(0, angle, 0);

			_controller.PlayerAnimation.stopTurn(true);
			
			_controller.Player.centerZ = Mathf.Round(_controller.Player.transform.InverseTransformDirection(oldPos).z + (angle < 0 ? _shiftAfterTurn : -_shiftAfterTurn));
			_controller.Player.CenterVector = _controller.Player.transform.TransformDirection(new Vector3(
				_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x,
				_controller.Player.CenterVector.y, 
				_controller.Player.centerZ));
			
			Vector3 currP = _controller.Player.transform.InverseTransformDirection(_controller.Player.CenterVector);
			// Lane target: z is offset by the lane index minus 1, so index 2 gives +1 and index 0
			// gives -1.
			_controller.Player.targetVector = new Vector3(currP.x, currP.y, currP.z
							+ ((int)_controller.Player.CurrentStrafePosition - 1));
			
			_controller.Player.MinDeltaStrafe = Mathf.Abs(_controller.Player.targetVector.z - 
					_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z );
			
			_controller.Player.MoveVector = new Vector3(_controller.Player.MoveVector.x, _controller.Player.MoveVector.y,
					angle > 0 ? _controller.Player.StrafeSpeed : -_controller.Player.StrafeSpeed );
			
			_controller.Player.CurrentColliders.Clear();
		
			State = StateType.None;
			_controller.State = PlayerState.Run;
			return;
		}
		else
		{
			_turnX = _clearTurnX + _shiftAfterTurn;
			_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
			
			if (angle == -90)
				State = StateType.LeftWithoutAnimation;
			else
			{
				State = StateType.RightWithoutAnimation;
				_shiftAfterTurn = -_shiftAfterTurn;
			}
		}
	}
	
	/// <summary>
	/// _turnX is reduced using the first shift value (10 becomes 8 with StrafeDelta 2). The shift
	/// is then overwritten from the lane for update's centerZ, so these two assignments must stay
	/// in this order.
	/// </summary>
	public void turnBack(StateType newState, Action newAction)
	{
		_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
		_turnX += _shiftAfterTurn;
		_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
		
		if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
			_shiftAfterTurn = -LevelResourceManager.PlayerParams.StrafeDelta;
		else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
			_shiftAfterTurn = LevelResourceManager.PlayerParams.StrafeDelta;
		else
			_shiftAfterTurn = 0;
				
		if (newAction != Action.None)
			_controller.PlayerAnimation.PlayAction(newAction, string.Empty, 0);
		
		_controller.PlayerAnimation.stopTurn(false);
		
		State = newState;
	}
	
	/// <summary>
	/// Immediate 180° turn that leaves State untouched. After rotating, the sides swap, so lane
	/// index k becomes 2 - k (0 and 2 swap, 1 stays), and centerZ gets the lane offset.
	/// </summary>
	public void TurnBack()
	{
		_controller.Player.transform.Rotate(0, 180, 0);
		
		float tmpShift;
		if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
			tmpShift = -LevelResourceManager.PlayerParams.StrafeDelta;
		else if (_controller.Player.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
			tmpShift = LevelResourceManager.PlayerParams.StrafeDelta;
		else
			tmpShift = 0;
		
		_controller.Player.centerZ = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z + tmpShift;
				
		_controller.Player.CurrentStrafePosition = (PlayerMotor.StrafePosition)( 2 - (int)_controller.Player.CurrentStrafePosition );
		
		_controller.State = PlayerState.Run;
	}
	
	public override void update(double timePassed)
	{
		if(turnTime > 0) {
			turnTime -= Time.deltaTime;
		}
		// With _turnX 10 and x of 7, 9, 10 and 10.4, the distances are 3, 1, 0 and 0.4, so the
		// turn fires on the last frame. Until then the baseline follows the distance; with State
		// None neither branch runs and the baseline stays as it was.
		if (_minDeltaTurn < Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX) )
		{
			// Only Back, which turnBack set with an animation, stops the turn animation. All three
			// back states snap to _turnX, rotate 180° and mirror the lane index; BackWithDamage
			// also applies 10 damage.
			if (State == StateType.Back || State == StateType.BackWithDamage || State == StateType.BackWithoutAnimation)
			{
				
				if (State == StateType.Back)
					_controller.PlayerAnimation.stopTurn(true);
				
				Vector3 pp = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position);
				pp = new Vector3(_turnX, pp.y, pp.z);
				_controller.Player.transform.position = _controller.Player.transform.TransformDirection(pp);
				
				_controller.Player.transform.Rotate(0, 180, 0);
				
				_controller.Player.CurrentColliders.Clear();
				
				_controller.Player.centerZ =
					_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z + _shiftAfterTurn;
				
				_controller.Player.CurrentStrafePosition = (PlayerMotor.StrafePosition)( 2 - (int)_controller.Player.CurrentStrafePosition );
				
				if (State == StateType.BackWithDamage)
				{
					_controller.Player.Damage(10, PlayerMotor.DamageType.ObstacleSide);
				}
				
				
				State = StateType.None;
				_controller.State = PlayerState.Run;
			}
			else if(State == StateType.Left || State == StateType.Right || State == StateType.LeftWithDamage || State == StateType.RightWithDamage
					|| State == StateType.LeftWithoutAnimation || State == StateType.RightWithoutAnimation)
			{
				_controller.PlayerAnimation.stopTurn(true);
				
				_controller.Player.MoveVector = new Vector3(_controller.Player.MoveVector.x, _controller.Player.MoveVector.y, 0);
				
				Vector3 pp = _controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position);
				pp = new Vector3(_turnX, pp.y, pp.z);
				_controller.Player.transform.position = _controller.Player.transform.TransformDirection(pp);
				
				if (State == StateType.Left || State == StateType.LeftWithDamage || State == StateType.LeftWithoutAnimation)
				{
					_controller.Player.transform.Rotate(0, -90, 0);
					_controller.CameraController.playAnimation(CameraAnimations.TurnLeft, 0);
					AudioManager.Play("CameraTurnLeft");
				}
				else if(State == StateType.Right || State == StateType.RightWithDamage || State == StateType.RightWithoutAnimation)
				{
					_controller.Player.transform.Rotate(0, 90, 0);
					_controller.CameraController.playAnimation(CameraAnimations.TurnRight, 0);
					AudioManager.Play("CameraTurnRight");
				}
				
				_controller.Player.CurrentColliders.Clear();
				
				// With z 4.6 and a shift of -2, centerZ is Round(2.6) = 3 in the new frame.
				_controller.Player.centerZ = Mathf.Round(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).z +
						_shiftAfterTurn);
				_controller.Player.CenterVector = _controller.Player.transform.TransformDirection(new Vector3(
					_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x,
					_controller.Player.CenterVector.y, 
					_controller.Player.centerZ));
						
				// Damage turns force the lane: a left damage turn leaves the player in Right, a
				// right one in Left.
				if (State == StateType.LeftWithDamage)
					_controller.Player.CurrentStrafePosition = PlayerMotor.StrafePosition.Right;
				
				if (State == StateType.RightWithDamage)
					_controller.Player.CurrentStrafePosition = PlayerMotor.StrafePosition.Left;
				
				roundPosition();
				
				if (State == StateType.LeftWithDamage || State == StateType.RightWithDamage)
				{
					_controller.Player.Damage(10, PlayerMotor.DamageType.ObstacleSide);
				}
				
				State = StateType.None;
				_controller.State = PlayerState.Run;
			}
		}
		else
		{
			_minDeltaTurn = Mathf.Abs(_controller.Player.transform.InverseTransformDirection(_controller.Player.transform.position).x - _turnX);
		}
		
		base.update(timePassed);
	}
	
	/// <summary>
	/// _turnX must be set before Autopilot, which measures _minDeltaTurn against it. The list is
	/// stored by reference on the player.
	/// </summary>
	public void SetTurnParams(List<int> turnDirections, Vector3 turnBlockCenter)
	{
		_controller.Player.turnDirections = turnDirections;
		_clearTurnX = _turnX = _controller.Player.transform.InverseTransformDirection(turnBlockCenter).x;
		
		Autopilot();
	}
}
