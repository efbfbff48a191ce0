/*
 * Runs the pitfall sequence. It plays the Pitfall action, stops movement and fades a black plane
 * in over 0.5 s by tweening Alpha. When the fade completes, the player, camera dummy and
 * CenterVector are moved to the floor object taken from the ClipUpFromFireHall collider, and State
 * becomes Climb. From then on update lifts the player while the animator's ClimbUp value is
 * positive and fades the plane back out. Once action animation 16 stops, it removes the collider,
 * restores speed and hands the controller back to Run.
 */
using Holoville.HOTween;
using UnityEngine;

namespace Assets.FreeRun.Scripts.Player.States
{
    public class PitfallStateProcessor : PlayerStateProcessor
    {
		/// <summary>
		/// The tweens find this field by the name "Alpha" and move it between 0 and 1, so renaming
		/// it breaks the fades.
		/// </summary>
		public float Alpha;
		/// <summary>
		/// Stays None until the fade-in completes, so update does nothing while the screen darkens.
		/// </summary>
		public StateType State;
		
		private Renderer _blackPlaneRender;
		private GameObject _climbFloor;
		private bool _wasClimbMove;
		private float _lastSpeed;

		public PitfallStateProcessor(PlayerController controller)
			: base(controller)
		{
			Alpha = 0;
			_blackPlaneRender = _controller.Player.BlackPlaneRender;
		}

		public override void onStartedFromState(PlayerStateProcessor lastState)
		{
			_controller.PlayerAnimation.PlayAction(Action.Pitfall, string.Empty, 0);
			_controller.Player.MoveVector = Vector3.zero;
			_blackPlaneRender.material.color = Color.clear;
			_blackPlaneRender.enabled = true;
			HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 1f).OnUpdate(onBlackPlaneAlphaUpdate).OnComplete(onBlackPlaneAlphaComplete).AutoKill());
			// Saved so that destinationSpeed can be restored to it when the climb ends.
			_lastSpeed = _controller.Player.GetSpeed();
		}

		private void onBlackPlaneAlphaUpdate()
		{
			_blackPlaneRender.material.color = new Color(0f, 0f, 0f, Alpha);
		}

		private void onBlackPlaneAlphaComplete()
		{
			// Needs a ClipUpFromFireHall collider on the player whose MonoBehaviour is a
			// ClimbUpFromFireHall; its ClimbFloor object is the landing point.
			_climbFloor = ((ClimbUpFromFireHall) _controller.Player.getColliderByType(ColliderType.ClipUpFromFireHall).MonoBehaviour).ClimbFloor;
			// Starting 2 units under the floor gives the climb in update a height to rise through.
			_controller.Player.transform.position = _climbFloor.transform.position - new Vector3(0f, 2f, 0f);
			_controller.Player.CenterVector = new Vector3(_controller.Player.CenterVector.x, _climbFloor.transform.position.y, _controller.Player.CenterVector.z);
			_controller.CameraDummy.transform.position = _climbFloor.transform.position;
			_controller.CameraDummy.LastFloorPoint = _climbFloor.transform.position.y;
			_wasClimbMove = false;
			_controller.PlayerAnimation.PlayAction(Action.JumpFromFireHall, string.Empty, 0);
			State = StateType.Climb;
		}

		public override void update(double timePassed)
		{
			if (State == StateType.Climb)
			{
				var moveY = 0f;

				// The player rises at 30 only while still below the floor and while the animator
				// reports a positive ClimbUp value.
				if (_controller.Player.transform.position.y < _climbFloor.transform.position.y && _controller.PlayerAnimation.animatorController.GetFloat("ClimbUp") > 0)
				{
					moveY = 30f;

					_wasClimbMove = true;

					HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 0f).OnUpdate(onBlackPlaneAlphaUpdate).AutoKill());
				}
				else if (_wasClimbMove)
				{
					// After the rise has begun, any frame outside the rising branch pins the
					// player to the floor position.
					_controller.Player.transform.position = _climbFloor.transform.position;
				}

				// The climb ends on the first frame after rising has begun in which action
				// animation 16 is no longer playing.
				if (_wasClimbMove && !_controller.PlayerAnimation.isPlayingAnimation(PlayerAnimation.ActionAnimations[16], 0))
				{
					_controller.Player.RemoveColliderByType(ColliderType.ClipUpFromFireHall);
					_blackPlaneRender.material.color = Color.clear;
					_blackPlaneRender.enabled = false;
					State = StateType.None;
					
					_controller.Player.speedChange = 1f;
					_controller.Player.currentSpeed = -_controller.Player.Speeds[4];
					_controller.Player.MoveVector = new Vector3(_controller.Player.currentSpeed, _controller.Player.MoveVector.y, _controller.Player.MoveVector.z);
					_controller.Player.destinationSpeed = _lastSpeed;
					_controller.State = PlayerState.Run;
				}
				else
				{
					// While climbing there is no forward or lateral motion, only the vertical
					// moveY, which is 0 outside the rising branch.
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
