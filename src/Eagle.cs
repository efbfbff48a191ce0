/*
 * Uses the Animator's "Action" integer parameter as a one-shot trigger. Setting Action writes the
 * enum value and flags one frame to skip, so the first Update after a set leaves the value alone
 * and a later Update resets it to 0 (Fly).
 */
using UnityEngine;

public class Eagle : MonoBehaviour {
	public enum ActionType {
		Fly = 0,
		StrafeLeft,
		StrafeRight,
		TurnLeft,
		TurnRight
	}

	private Animator		_animatorController;
	private ActionType		_action;
	private bool			_skipOneFrame;

	private void Start() {
		_animatorController = GetComponent<Animator>();
	}

	private void Update() {
		//reset the action so we don't keep playing it
		if(_animatorController.GetInteger("Action") != 0 && 
			!_skipOneFrame) {
			_animatorController.SetInteger("Action", 0);
		}

		if(_skipOneFrame) {
			_skipOneFrame = false;
		}
	}

	public ActionType Action {
		get {
			return _action;
		}
		set {
			_action = value;
			_animatorController.SetInteger("Action", (int)_action);
			// Without this flag, an Update in the same frame could clear the action before the
			// Animator reads it.
			_skipOneFrame = true;
		}
	}
}
