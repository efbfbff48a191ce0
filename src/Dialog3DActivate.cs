/*
 * On player entry, pauses time and shows the current mission's dialog; -1 means none.
 */
using UnityEngine;

public class Dialog3DActivate : MonoBehaviour 
{	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag != "Player")
			return;
		int dialogId = MissionsManager.instance.GetDialogIdForCurrentMission();
		if (dialogId == -1)
			return;
		
		Time.timeScale = 0f;
		Dialog3D.ShowDialog(dialogId);
	}
}
