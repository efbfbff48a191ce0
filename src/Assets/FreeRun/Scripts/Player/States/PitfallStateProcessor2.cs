/*
 * Handles the pitfall and finds the landing point with raycasts. On start it hides every
 * PlayerFloor renderer under the player, stops movement and fades the black plane in. When that
 * tween completes, FindFloor steps along the player's facing and casts downward for the nearest
 * ColliderFloor hit. CheckFloorAboveHero may then shift that point to a neighbouring lane. The
 * player is placed 2 units under ClimbFloor and State becomes Climb. After a 0.5 s countdown in
 * update, the plane fades out and the player is pinned to ClimbFloor until action animation 16
 * ends; then the renderers come back, speed is restored and the controller returns to Run.
 */
using Assets.FreeRun.Scripts.Utils;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.FreeRun.Scripts.Player.States
{
    public class PitfallStateProcessor2 : PlayerStateProcessor
    {
		/// <summary>
		/// The tweens find this field by the name "Alpha" and move it between 0 and 1;
		/// onBlackPlaneAlphaUpdate copies it into the plane's colour.
		/// </summary>
		public float Alpha;
		public StateType State;
		
		private Renderer _blackPlaneRender;
		/// <summary>
		/// World-space landing point, written by CalcFloorPoint and possibly moved sideways by
		/// CheckFloorAboveHero.
		/// </summary>
		public Vector3 ClimbFloor;
		private bool _wasClimbMove;
		private float _lastSpeed;
		/// <summary>
		/// Countdown in seconds from the start of Climb until the single upward move begins.
		/// </summary>
		private float _timeToClimpUp;

		public PitfallStateProcessor2(PlayerController controller)
			: base(controller)
		{
			Alpha = 0;
			_blackPlaneRender = _controller.Player.BlackPlaneRender;
		}

		public override void onStartedFromState(PlayerStateProcessor lastState)
		{
			_controller.PlayerAnimation.PlayAction(Action.Pitfall, PlayerAnimation.ActionAnimations[23], 0);
			_controller.Player.MoveVector = Vector3.zero;
			_blackPlaneRender.material.color = Color.clear;
			_blackPlaneRender.enabled = true;
			HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 1f).OnUpdate(onBlackPlaneAlphaUpdate).OnComplete(onBlackPlaneAlphaComplete).AutoKill());
			_lastSpeed = _controller.Player.GetSpeed();

			// These renderers stay hidden for the whole pitfall and are enabled again in update
			// when the climb ends.
			PlayerFloor[] flowerList = _controller.Player.gameObject.GetComponentsInChildren<PlayerFloor>();
			foreach (var fl in flowerList) {
				if (fl.renderer != null)
				{
					fl.renderer.enabled = false;
				}
			}
		}

		private void onBlackPlaneAlphaUpdate()
		{
			_blackPlaneRender.material.color = new Color(0f, 0f, 0f, Alpha);
		}

		private void onBlackPlaneAlphaComplete()
		{
			// If Player is gone by the time the fade finishes, nothing is moved and State stays
			// None, so update stays idle.
			if (_controller.Player == null)
				return;

			// FindFloor must run first, because CheckFloorAboveHero tests and may shift the point
			// FindFloor wrote.
			FindFloor();
			CheckFloorAboveHero();
			_controller.Player.transform.position = ClimbFloor - new Vector3(0f, 2f, 0f);
			_controller.Player.CenterVector = new Vector3(_controller.Player.CenterVector.x, ClimbFloor.y, _controller.Player.CenterVector.z);
			_controller.CameraDummy.transform.position = ClimbFloor;
			_controller.CameraDummy.LastFloorPoint = ClimbFloor.y;
			_wasClimbMove = false;
			_controller.PlayerAnimation.PlayAction(Action.JumpFromFireHall, string.Empty, 0);
			State = StateType.Climb;
			_timeToClimpUp = 0.5f;
		}

		private void CheckFloorAboveHero()
		{
			if (_controller.Player == null)
				return;

			// The probe sits 0.5 units along the player's local x axis from the landing point.
			Vector3 rayVector = _controller.Player.transform.TransformDirection(new Vector3(0.5f, 0f, 0f));
			if (!FindFloorAboveHero(this.ClimbFloor + rayVector))
				return;

			// Rotating ClimbFloor into the player's axes makes z the lateral axis, so a lane shift
			// is just plus or minus StrafeDelta on z.
			Vector3 inverseTransformDirection = _controller.Player.transform.InverseTransformDirection(this.ClimbFloor);
			Vector3 newRayVector;
			if (_controller.Player.CurrentStrafePosition != PlayerMotor.StrafePosition.Left) {
				newRayVector = _controller.Player.transform.TransformDirection(inverseTransformDirection - new Vector3(0, 0, LevelResourceManager.PlayerParams.StrafeDelta));

				// The first side lane whose probe finds no ColliderFloor wins; only x and z move,
				// the floor height is kept, and the lane index changes by one to match.
				if (!FindFloorAboveHero(newRayVector + rayVector)) {
					this.ClimbFloor = new Vector3(newRayVector.x, ClimbFloor.y, newRayVector.z);
					this._controller.Player.CurrentStrafePosition = (PlayerMotor.StrafePosition) ((int) _controller.Player.CurrentStrafePosition - 1);
					return;
				}
			}
			// Reached only if the other side was blocked or the player is already in the Left
			// lane; if both sides are blocked, ClimbFloor stays where it is.
			if (_controller.Player.CurrentStrafePosition != PlayerMotor.StrafePosition.Right) {
				newRayVector = _controller.Player.transform.TransformDirection(inverseTransformDirection + new Vector3(0, 0, LevelResourceManager.PlayerParams.StrafeDelta));

				if (!FindFloorAboveHero(newRayVector + rayVector)) {
					this.ClimbFloor = new Vector3(newRayVector.x, ClimbFloor.y, newRayVector.z);
					this._controller.Player.CurrentStrafePosition = (PlayerMotor.StrafePosition) ((int) _controller.Player.CurrentStrafePosition + 1);
					return;
				}
			}
		}

		private bool FindFloorAboveHero(Vector3 iPosition)
		{
			// The ray starts 4 units below the point and points upward, so it can report floor
			// colliders both below and above the landing height.
			Ray ray = new Ray(iPosition - new Vector3(0f, 4f, 0f), Vector3.up);
			RaycastHit[] hitArray = Physics.RaycastAll(ray);
			if (hitArray.Length == 0) {
				return false;
			}
			bool result = false;

			for (int index = 0; index < hitArray.Length; ++index)
			{
				if (hitArray[index].collider != null && hitArray[index].collider.name == "ColliderFloor")
				{
					result = true;
					break;
				}
			}
			
			return result;
		}

		private void FindFloor()
		{
			if (_controller.Player == null)
				return;

			// Rounding before the modulo folds near-360 headings into 0, for example 359.6 becomes
			// 360 and then 0; headings that are not axis-aligned keep the default 0.01 step.
			float rotationY = Mathf.RoundToInt(_controller.Player.transform.eulerAngles.y) % 360;
			Vector3 rayVector = new Vector3(0.01f, 0f, 0f);
			switch ((int) rotationY)
			{
			case 0:
				rayVector = new Vector3(-0.05f, 0f, 0f);
				break;
			case 90:
				rayVector = new Vector3(0f, 0f, 0.05f);
				break;
			case 180:
				rayVector = new Vector3(0.05f, 0f, 0f);
				break;
			case 270:
				rayVector = new Vector3(0f, 0f, -0.05f);
				break;
			}
			// Lane offset is (lane index minus one) times StrafeDelta on the rotated z, the same
			// lane formula used by CenterAlignEnumerator.
			Vector3 center = _controller.Player.transform.InverseTransformDirection(_controller.Player.CenterVector);
			Vector3 startPosition = new Vector3(center.x, center.y, center.z + ((int) _controller.Player.CurrentStrafePosition - 1) * LevelResourceManager.PlayerParams.StrafeDelta);
			Vector3 rotatingPosition = _controller.Player.transform.TransformDirection(startPosition);

			
			Vector3 iPosition;
			// Up to 1000 probes, each 10 units above the lane line and one step further along;
			// with a 0.05 step the last probe is 49.95 units out.
			for (int index = 0; index < 10 * 100; ++index)
			{
				iPosition = rotatingPosition + rayVector * index + new Vector3(0, 10, 0);
				if (CalcFloorPoint(iPosition))
					break;
			}

			// The point is pulled back against the step direction; with a 0.05 step this is
			// exactly one controller radius, for example 0.5 units for radius 0.5. If no probe
			// hit, the previous ClimbFloor is shifted anyway.
			ClimbFloor -= _controller.Player.GetComponent<CharacterController>().radius * rayVector * 20f;
		}

		private bool CalcFloorPoint(Vector3 iPosition)
		{
			Ray ray = new Ray(iPosition, Vector3.down);
			// RaycastAll results are unordered, so the nearest ColliderFloor is chosen by
			// comparing distances.
			RaycastHit[] hitArray = Physics.RaycastAll(ray);
			if (hitArray.Length == 0)
			{
				return false;
			}
			
			float distance = -1f;
			for (int index = 0; index < hitArray.Length; ++index)
			{
				if (hitArray[index].collider != null)
				{
					if (hitArray[index].collider.name == "ColliderFloor")
					{
						if (hitArray[index].distance < distance || distance < 0)
						{
							distance = hitArray[index].distance;
							ClimbFloor = hitArray[index].point;
						}
					}
					else if (hitArray[index].collider.name == "ClimbUp")
					{
						// Any ClimbUp hit rejects this probe position, though ClimbFloor may
						// already have been overwritten by a floor hit earlier in the array.
						return false;
					}
				}
			}
			// True only if at least one ColliderFloor was hit.
			return distance >= 0;
		}

		public override void update(double timePassed)
		{
			if (State == StateType.Climb)
			{
				var moveY = 0f;

				if (_timeToClimpUp > 0)
				{
					// Counts down with Time.deltaTime rather than timePassed.
					_timeToClimpUp -= Time.deltaTime;
				}
				
				// The !_wasClimbMove test makes this branch fire once, so the upward move of 30
				// lasts one frame and a single fade-out tween is started.
				if (_timeToClimpUp <= 0 && !_wasClimbMove)
				{
					moveY = 30f;

					_wasClimbMove = true;

					HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 0f).OnUpdate(onBlackPlaneAlphaUpdate).AutoKill());
				}
				else if (_wasClimbMove)
				{
					// From the frame after the jump on, the player is held exactly on the landing
					// point.
					_controller.Player.transform.position = ClimbFloor;
				}

				// This can end the climb on the same frame the jump fires if animation 16 is not
				// playing then.
				if (_wasClimbMove && !_controller.PlayerAnimation.isPlayingAnimation(PlayerAnimation.ActionAnimations[16], 0))
				{
					_controller.Player.RemoveColliderByType(ColliderType.ClipUpFromFireHall);
					_blackPlaneRender.material.color = Color.clear;
					_blackPlaneRender.enabled = false;
					State = StateType.None;

					
					PlayerFloor[] flowerList = _controller.Player.gameObject.GetComponentsInChildren<PlayerFloor>();
					foreach (var fl in flowerList) {
						if (fl.renderer != null)
						{
							fl.renderer.enabled = true;
						}
					}
					
					_controller.Player.speedChange = 1f;
					// Speed restarts at the negated Speeds[4] and is steered back toward the speed
					// saved on entry.
					_controller.Player.currentSpeed = -_controller.Player.Speeds[4];
					_controller.Player.MoveVector = new Vector3(_controller.Player.currentSpeed, _controller.Player.MoveVector.y, _controller.Player.MoveVector.z);
					_controller.Player.destinationSpeed = _lastSpeed;
					_controller.State = PlayerState.Run;
				}
				else
				{
					_controller.Player.MoveVector = new Vector3(0, moveY, 0f);
				}
				
			}
		}

		public enum StateType
		{
			None,
			Climb
		}
		
    }
}
