/*
 * When the player leaves, sets the door animator's Open flag false and, for a gate that opens
 * once, disables it; the gate is looked up at exit time.
 */
using UnityEngine;

public class GateClose : MonoBehaviour 
{
	private MazeObj _gate;
	private Animator _animatorController;

	private void Start()
	{

		var mesh = transform.parent.FindChild("Mesh");
		if (mesh != null)
		{
			_animatorController = transform.parent.FindChild("Mesh").GetComponent<Animator>();
		}
	}
	
	
	private void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			_gate = transform.parent.GetComponent<MazeObjTracker>().MObj;
			if (_animatorController != null)
			{
				_animatorController.SetBool("Open",false);
			}
			if (_gate.Open_once)
				_gate.GateEnabled = false;
		}
	}
}
