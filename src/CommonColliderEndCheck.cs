/*
 * Sends the target an OnTriggerExit when the player enters here, ending the target's zone early.
 */
using UnityEngine;

public class CommonColliderEndCheck : MonoBehaviour {

	public CommonCollider target;
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player") 			
		{
			target.SendMessage("OnTriggerExit", collider);
		}
	}
}
