/*
 * Drives the HUD arrow that points toward a chosen map anchor. UpdateTarget selects the anchor,
 * and Update, called regularly, projects the anchor's enter button to the screen. It then shows
 * the arrow on a fixed-radius circle around the screen centre, rotated toward the target.
 */
using UnityEngine;

public class LocationPointerController 
{
	ArrowPointer _pointer;
	
	Vector2 _pointerPosition = new Vector2();
	GlobalMap _mainMapElement;
	
	Camera _camera;
	GameObject _target;
	MapAnchor _targetButton;
	
	float _pointerDistance;
	float _currentAngle;
	
	Vector2 _currentTargetCoord;
	Vector2 _screenCenter;
	Vector2 _targetCoord;
	Vector2 _sightVec;
	Vector2 _arrowSightVec;
	float _angleToPointer;
	float _angleDec;
	float _arrowAngle;
	
	public LocationPointerController(GlobalMap mapElement,
		GlobalMapCamera cameraController, GlobalMapInput inputController)
	{
		_mainMapElement = mapElement;
		_pointer = MapHUD.Get.pointer;
		_pointer.SetController(this);
		_camera = ScreenManager.Get.nguiCamera;
		// Radius of the arrow's circle around the screen centre; on a 1080-pixel-high screen it is
		// 324 pixels.
		_pointerDistance = 0.3F * Screen.height;
	}
	
	public void UpdateTarget(MapAnchor target)
	{
		_targetButton = target;
		_target = target.gameObject;
		// Caches the target's screen coordinate; Update does nothing until the projected
		// coordinate differs from this value.
		_currentTargetCoord = ((Camera)_camera).camera.WorldToScreenPoint(_targetButton.LocationButton.btnEnter.transform.position); 
		_screenCenter = new Vector2(Screen.width * 0.5F, Screen.height* 0.5F);
	}
	
	public void Update()
	{
		if(_target == null || _camera == null)
			return;
		
		_targetCoord = ((Camera)_camera).camera.WorldToScreenPoint(_targetButton.LocationButton.btnEnter.transform.position);
		
		if(_targetCoord == _currentTargetCoord)
			return;
		
		
		_sightVec = _targetCoord - _screenCenter;
		// Atan2 takes x before y, so the angle is measured clockwise from screen-up, and Sin and
		// Cos below give x and y. A target straight to the right, (500,0), gives π/2 and a pointer
		// at (324,0).
		_angleToPointer = Mathf.Atan2(_sightVec.x, _sightVec.y);
			
			if(_targetCoord.x > 0 && _targetCoord.x < Screen.width &&
			   _targetCoord.y > 0 && _targetCoord.y < Screen.height)
			{
				Show(false);
				// While the target is on screen, the arrow shows only in global map mode when the
				// target is not the anchor already in zoom, and _pointerPosition keeps its last
				// value.
				if(ScreenManager.Get.isGlobalMapMode && _targetButton != null)
				{
					if(_mainMapElement.MapAnchorInZoom == _targetButton)
					{
						Show(false);
					}
					else
					{
						Show(true);
					}
				}
			}else {
				Show(true);
				_pointerPosition.x = _pointerDistance * Mathf.Sin(_angleToPointer);
				_pointerPosition.y = _pointerDistance * Mathf.Cos(_angleToPointer);
			}
		
		_arrowSightVec = _sightVec - _pointerPosition;
		_arrowAngle = Mathf.Atan2(_arrowSightVec.x,_arrowSightVec.y);
		
		// Converts the arrow's angle to the pointer's rotation in degrees. A target straight up
		// gives -90, and one to the right gives -180.
		_angleDec = -(_arrowAngle * Mathf.Rad2Deg) - 90;
		_pointer.UpdateRotation(_angleDec);
		_pointer.UpdatePosition(_pointerPosition.x, _pointerPosition.y);
	}
	
	public void Show(bool flag)
	{ 
		_pointer.enable(flag);
	}
	
	public void onPointerClick()
	{
		_mainMapElement.MoveToMapAnchor(_targetButton);
	}
	
	public void Release()
	{
		_pointer.Release();
	}
}
