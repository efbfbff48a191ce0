/*
 * Moves this object after the player each LateUpdate, in a way picked by a static mode that all
 * instances share. Until a PlayerMotor exists, LateUpdate keeps calling init. Once one is found,
 * init picks the mode, finds the child "Camera" and snaps to the player. Each frame the child
 * camera is hidden while a cutscene plays. The object then steps toward a mode-specific target
 * through CustomLerpMove and eases toward the player's yaw minus 90 degrees. FloorPoint keeps the
 * height above floor colliders, and it holds back sudden floor jumps.
 */
using UnityEngine;

public enum CameraDummyMode
{ 
	FollowCenterVector = 0,
	FollowPlayerBody = 1,
	PrepareToFollowCenterVector = 2,
	Stop = 3
}

public class CameraDummy : MonoBehaviour 
{
	/// <summary>
	/// Static, so a mode set from anywhere affects every instance; init overwrites it from
	/// StrafeCamera.
	/// </summary>
	public static CameraDummyMode cameraDummyMode = CameraDummyMode.FollowCenterVector;
	
	/// <summary>
	/// Counted down only in PrepareToFollowCenterVector mode; if already zero, the mode returns to
	/// FollowCenterVector after one frame.
	/// </summary>
	public static float PrepareToFollowCenterVectorTime = 0.0f;
	
	private PlayerMotor _playerMotor = null;
	/// <summary>
	/// Last accepted floor height; it is returned when no ray hits and while a jump is being held
	/// back.
	/// </summary>
	private float lastFloorPoint;
	public float LastFloorPoint { set { lastFloorPoint = value; } }
	
	/// <summary>
	/// When true, FollowPlayerBody takes the follow object's own height instead of the
	/// floor-clamped center height.
	/// </summary>
	public static bool FollowY = false;
	private float lastDY;
	/// <summary>
	/// Seconds left during which a floor jump larger than one unit is ignored; reset to 0.8
	/// whenever a value is accepted.
	/// </summary>
	private float timeoutDY;
	
	public void init()
	{
		// With no player this returns early, leaving _playerMotor null, so LateUpdate retries next
		// frame.
		GameObject playerGO = PlayerMotor.Get;
		if(playerGO == null)
			return;
		
		_camera = transform.FindChild("Camera").gameObject;
		
		_playerMotor = playerGO.GetComponent<PlayerMotor>();
		
		if(LevelResourceManager.PlayerParams.StrafeCamera == true)
			cameraDummyMode = CameraDummyMode.FollowPlayerBody;
		else
			cameraDummyMode = CameraDummyMode.FollowCenterVector;
		
		transform.position = _playerMotor.CenterVector;
		transform.rotation = Quaternion.Euler(0.0f, _playerMotor.transform.rotation.eulerAngles.y - 90.0f, 0.0f);
		
		lastDY = 0.0f;
		timeoutDY = 0.8f;
	}
	
	private float FloorPoint()
	{
		// The ray starts at offset (3,10,0) in the player's local axes from this object and points
		// straight down.
		Ray checkRay = new Ray(transform.position + _playerMotor.transform.TransformDirection(new Vector3(3.0f,10.0f,0.0f)),Vector3.down);
		
		RaycastHit[] hits = Physics.RaycastAll(checkRay,6);
		if(hits.Length == 0)
			hits = Physics.RaycastAll(checkRay);
		
		if(hits.Length == 0)
			return lastFloorPoint;
		
		// RaycastAll is not sorted, so the loop looks for the nearest hit on "ColliderFloor"; with
		// none, the result stays at the center height.
		float minDistance = hits[0].distance+1.0f;
		
		float result = _playerMotor.CenterVector.y;
		for(int c=0;c<hits.Length;c++)
		{
			if(hits[c].collider != null && hits[c].collider.name == "ColliderFloor" && hits[c].distance < minDistance)
			{
				minDistance = hits[c].distance;
				result = hits[c].point.y;
			}
		}
		
		float dy = result - _playerMotor.CenterVector.y;
		// Example: lastDY -2, new dy -5, so the change is 3. If the stored floor is at most one
		// unit above center, the old floor is kept for up to 0.8 seconds of frames.
		if(Mathf.Abs(dy - lastDY) > 1.0f)
			if((lastFloorPoint <= _playerMotor.CenterVector.y+1.0f) && (timeoutDY > 0.0f))
			{
				timeoutDY -= Time.deltaTime;
				return lastFloorPoint;
			}
		
		timeoutDY = 0.8f;
		lastDY = dy;
		lastFloorPoint = result;
		
		return result;
	}

	/// <summary>
	/// x and z move a fixed step and are clamped so they never overshoot, e.g. x 0, target 0.5,
	/// step 1 gives 0.5; y eases instead.
	/// </summary>
	Vector3 CustomLerpMove(Vector3 currentPosition,Vector3 targetPosition,float speed)
	{
		float nx = currentPosition.x;
		float ny = currentPosition.y;
		float nz = currentPosition.z;
		
		float step = speed;

		if(nx > targetPosition.x)
		{
			nx -= step;
			if(nx < targetPosition.x)
				nx = targetPosition.x;
		}
		else
		if(nx < targetPosition.x)
		{
			nx += step;
			if(nx > targetPosition.x)
				nx = targetPosition.x;
		}
		
		// At 60 fps, t is about 0.17, so each frame closes about a sixth of the remaining height
		// gap.
		ny = Mathf.Lerp(ny,targetPosition.y,10.0f*Time.deltaTime);

		if(nz > targetPosition.z)
		{
			nz -= step;
			if(nz < targetPosition.z)
				nz = targetPosition.z;
		}
		else
		if(nz < targetPosition.z)
		{
			nz += step;
			if(nz > targetPosition.z)
				nz = targetPosition.z;
		}

		return new Vector3(nx,ny,nz);
	}
	
	GameObject _camera = null;
	
	void LateUpdate()
	{
		if(_camera != null)
		{
			if(!_camera.activeSelf)
			{
				if(!CutScenesManager.Get.CutSceneIsPlay)
					_camera.SetActive(true);
			}
			else
			{
				if(CutScenesManager.Get.CutSceneIsPlay)
					_camera.SetActive(false);
			}
		}
		
		if(_playerMotor != null)
		{
			switch(cameraDummyMode)
			{
				case CameraDummyMode.FollowCenterVector:
				{
					Vector3 targetPosition = new Vector3(_playerMotor.CenterVector.x,Mathf.Max(_playerMotor.CenterVector.y,FloorPoint()),_playerMotor.CenterVector.z);
					
					// The speed is at least 20 units per second: MoveVector.x of 15 gives 30, a
					// step of 0.6 at 0.02 seconds.
					transform.position = CustomLerpMove(transform.position,targetPosition,2.0f*Mathf.Max(Mathf.Abs(_playerMotor.MoveVector.x),10.0f)*Time.deltaTime); //переход между координатами
					
					transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(0.0f,_playerMotor.transform.rotation.eulerAngles.y - 90.0f,0.0f),5.0f*Time.deltaTime);
				}
				break;
				
				case CameraDummyMode.FollowPlayerBody:
				{
					Vector3 targetPosition = new Vector3(_playerMotor.CinematicFollowObject.transform.position.x,FollowY?_playerMotor.CinematicFollowObject.transform.position.y:Mathf.Max(_playerMotor.CenterVector.y,FloorPoint()),_playerMotor.CinematicFollowObject.transform.position.z);
					
					transform.position = CustomLerpMove(transform.position,targetPosition,2.0f*Mathf.Max(Mathf.Abs(_playerMotor.MoveVector.x),10.0f)*Time.deltaTime);
					
					transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(0.0f,_playerMotor.transform.rotation.eulerAngles.y - 90.0f,0.0f),5.0f*Time.deltaTime);
				}
				break;
				
				case CameraDummyMode.PrepareToFollowCenterVector:
				{
					// The height here skips the floor check and takes the center directly.
					Vector3 targetPosition = new Vector3(_playerMotor.CinematicFollowObject.transform.position.x,_playerMotor.CenterVector.y,_playerMotor.CinematicFollowObject.transform.position.z);
					
					transform.position = CustomLerpMove(transform.position,targetPosition,2.0f*Mathf.Max(Mathf.Abs(_playerMotor.MoveVector.x),10.0f)*Time.deltaTime);
					
					transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(0.0f,_playerMotor.transform.rotation.eulerAngles.y - 90.0f,0.0f),5.0f*Time.deltaTime);

					PrepareToFollowCenterVectorTime -= Time.deltaTime;
					if(PrepareToFollowCenterVectorTime <= 0.0f)
						cameraDummyMode = CameraDummyMode.FollowCenterVector;
				}
				break;
				
				// Stop leaves the transform wherever it was.
				case CameraDummyMode.Stop:
				{
				}
				break;
			}
		}
		else init();
	}
}
