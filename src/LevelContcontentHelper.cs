/*
 * Removes its object on weaker devices by detaching it from its parent and destroying it, checked
 * at Start and on each pool activation.
 */
using UnityEngine;

public class LevelContcontentHelper : MonoBehaviour 
{
	public bool RemoveOnLowDevice;	
	public bool RemoveOnVeryLowDevice;
	
	void Start ()
	{
		CheckForDeviceLevel();
	}
	
	public void CheckForDeviceLevel()
	{
		// DeviceLevel 1 triggers only the low-device flag; 2 or more triggers either flag.
		if(RemoveOnLowDevice && LevelContentManager.Get.DeviceLevel > 0)
		{
			ApplyRemove();
		}
		else if(RemoveOnVeryLowDevice && LevelContentManager.Get.DeviceLevel > 1)
		{
			ApplyRemove();
		}
	}
	
	void ApplyRemove()
	{
		gameObject.transform.parent = null;
		Destroy(gameObject);
	}
	
	void OnPoolDeactivate() 
	{
	}
	
	void OnPoolActivate()
	{
		CheckForDeviceLevel();
	}
}
