/*
 * Each frame, keeps the object upright and turned so its forward axis is the camera's forward
 * reversed and flattened, finding the camera again if it was lost.
 */
using UnityEngine;

public class WatchToGameCamera : MonoBehaviour 
{
	private GameObject _target;
	
	void Start () 
	{
		_target = CameraController.Get.gameObject;
	}
	
	void Update () 
	{
		if( _target == null )
			_target = CameraController.Get.gameObject;
		Vector3 dir = -_target.transform.forward;
		transform.rotation = Quaternion.LookRotation( new Vector3( dir.x, 0.0f, dir.z ), Vector3.up );
	}
}
