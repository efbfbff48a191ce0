/*
 * Handles the player's fall after a damage hit. It stops forward motion, plays the fall-down
 * animation and fades a black plane in over 0.5 s, then holds it opaque for another 0.5 s. It then
 * clears nearby maze objects, removes the damage collider, plays the get-up animation and fades
 * the plane out. The tween callbacks run in that chain and end by setting State to Pause. update
 * waits for that state and for the get-up animation to end before it restores movement and returns
 * the controller to Run.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class DamageWithFallPlayerStateProcessor : PlayerStateProcessor
{
	public enum StateType
	{
		None,
		Pause,
		Finished,
	}

	/// <summary>
	/// Public because HOTween animates it by the property name "Alpha", and onBlackPlaneAlphaUpdate
	/// copies it into the plane's colour on each tween step.
	/// </summary>
	public float Alpha;
	private float _lastSpeed;
	private Renderer _blackPlaneRender;

	public StateType State = StateType.None;

	public DamageWithFallPlayerStateProcessor(PlayerController controller) : base(controller)
	{
		Alpha = 0.0f;

		State = StateType.None;

		_blackPlaneRender = _controller.Player.BlackPlaneRender;
	}

	public override void onStartedFromState (PlayerStateProcessor lastState)
	{
		_controller.PlayerAnimation.animatorController.applyRootMotion = true;
		_controller.PlayerAnimation.PlayAction (Action.HouseFallDown, string.Empty, 0);

		_lastSpeed = _controller.Player.GetSpeed ();
		_controller.Player.SaveLastSpeed(_lastSpeed);
		_controller.Player.currentSpeed = 0;
		_controller.Player.destinationSpeed = 0.0f;
		_controller.Player.MoveVector = new Vector3(0.0f, _controller.Player.MoveVector.y, _controller.Player.MoveVector.z);

		// Starts fully transparent so the fade-in begins from nothing rather than from the
		// material's previous colour.
		_blackPlaneRender.material.color = Color.clear;
		_blackPlaneRender.enabled = true;
		HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 1.0f).OnUpdate(onBlackPlaneAlphaUpdate).OnComplete(onBlackPlaneAlphaIncComplete).AutoKill(true));
	}

	private void onBlackPlaneAlphaUpdate()
	{
		_blackPlaneRender.material.color = new Color(0.0f,0.0f,0.0f, Alpha);
	}

	private void onBlackPlaneAlphaIncComplete()
	{
		// Tweens Alpha from 1 to 1, so this step only holds the plane fully black for 0.5 seconds
		// before the scene changes behind it.
		HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 1.0f).OnUpdate(onBlackPlaneAlphaUpdate).OnComplete(onBlackPlaneAlphaStayComplete).AutoKill(true));
	}

	private void onBlackPlaneAlphaStayComplete()
	{
		if(_controller.Player == null) return;

		var generator = GameManager.Get.GetComponent<MazeGenerator>(); 
		generator.DeinitObjNearPoint(_controller.Player.transform.position, 256);

		_controller.Player.RemoveColliderByType(ColliderType.HouseDamage);
			
		_controller.PlayerAnimation.PlayAction (Action.HouseFallUp, string.Empty, 0);

		generator.StartCoroutine (FailUpSound ());

		HOTween.To(this, 0.5f, new TweenParms().Prop("Alpha", 0.0f).OnUpdate(onBlackPlaneAlphaUpdate).OnComplete(onBlackPlaneAlphaDecComplete).AutoKill(true));
	}



	private IEnumerator FailUpSound()
	{
		yield return new WaitForSeconds (1f);

		_controller.AudioPointer.Play(PlayerAnimation.FootPlayStepAudio[(int)PlayerAnimation.FootPlace] + "JumpEnd", -1f);
	}

	private void onBlackPlaneAlphaDecComplete()
	{
		// update polls for Pause, so movement is not restored before the fade-out has finished.
		State = StateType.Pause;
		_blackPlaneRender.enabled = false;
	}

	public override void update (double timePassed)
	{
		base.update (timePassed);

		if(State == StateType.Pause && !_controller.PlayerAnimation.IsFallUp())
		{
			_controller.Player.PlayerController.BlockLeftStrafe = null;
			_controller.Player.PlayerController.BlockRightStrafe = null;
			_controller.PlayerAnimation.animatorController.applyRootMotion = false;

			_controller.Player.speedChange = 1.0f;
			// Restarts at the negated Speeds[4]; destinationSpeed then takes the smaller of that
			// value and the speed saved on entry.
			_controller.Player.currentSpeed = -_controller.Player.Speeds[4];
			_controller.Player.MoveVector = new Vector3(_controller.Player.currentSpeed, _controller.Player.MoveVector.y, _controller.Player.MoveVector.z);

			_controller.Player.destinationSpeed = Mathf.Min(_lastSpeed, _controller.Player.currentSpeed);
			_controller.Player.SaveLastSpeed(0);
			State = StateType.Finished;
			_controller.State = PlayerState.Run;
			PlayerInput.ApplyMode = PlayerInput.ModeType.Default;
		}
	}

}
