/*
 * Kills any player entering the trigger, passing the configured deadType.
 */
using UnityEngine;

public class Dead : MonoBehaviour 
{
	public int deadType = 0;

	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
			collider.gameObject.GetComponent<PlayerMotor>().Dead(deadType, false, true);
	}
}
