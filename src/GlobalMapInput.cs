/*
 * Turns touch drags, two-finger pinches and taps on the global map into camera pans, zoom steps
 * and anchor selection, and moves the camera from joystick or keyboard axes every frame. Setup
 * must run first: it caches the camera controller, the map and the layer mask that later calls
 * use. ProcessInput is the entry point for touch handling. A single touch pans the camera or, on
 * release, picks a location anchor. Two touches step the zoom. Update separately moves the camera
 * from the axes and, on Android TV, highlights whichever anchor sits under the camera's centre.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GlobalMapInput : MonoBehaviour 
{
	const float deltaTime = 0.35F;
	/// <summary>
	/// Holds the frame in which touch input was last handled, so repeated ProcessInput calls in one
	/// frame are ignored.
	/// </summary>
	private int _updateFrame = -1;
	public float joystickSpeed = 30;
	
	#region Public members
	public MapAnchor LatestAnchor 
	{
		get { return _latestAnchor; }
	}
	
	[System.NonSerialized]
	public bool isCameraControlBlocked = false;
	
	public bool inZoom {
		get { return _inZoom; }
		set { _inZoom = value; }
	}
	#endregion
	
	#region Private members
	
	Vector2 _beginCenterTouches;
	Vector3 _currentCenterTouches;
	Vector2 _startTouchPosition;
	Vector2 _lastTouchPosition;
	
	float   _beginDistance;
	float   _currentDistance;
	
	bool _blocked;
	/// <summary>
	/// Set while two fingers are down and cleared when a single touch ends, so the lift after a
	/// pinch is not taken as a tap.
	/// </summary>
	bool _zoomMode;
	bool _inZoom;
	
	bool _touchBlocked;
	
	GlobalMap _globalMap;
	GlobalMapCamera _globalMapCamera;
	Camera _mapCamera;
	
	Vector3 _startPointerPos;
	Vector3 _startCameraPos;
	
	/// <summary>
	/// Bit mask holding only the "GlobalMap" layer; every raycast here is limited to it.
	/// </summary>
	int _mapLayerMask;
	
	MapAnchor _latestAnchor;
	#endregion
	
	public void Setup()
	{
		_globalMapCamera = GlobalMapCamera.Get;
		_mapCamera = _globalMapCamera.mapCamera;
			
		_globalMap       = GlobalMap.Get;
		
		int mapLayerIndex = LayerMask.NameToLayer("GlobalMap");
		
		_mapLayerMask = 1 << mapLayerIndex;
		
		
	}
		
	public void ProcessInput()
	{
		// Touch input is skipped while input is disabled through SetEnabled or while the camera
		// reports its movement as locked.
		if (_blocked || _globalMapCamera.IsMoveLocked)
			return;
		if(_updateFrame == Time.frameCount)
			return;
		
		_updateFrame = Time.frameCount;
		
		ProcessTouchInput();
	}
	
	void ProcessMouseInput()
	{
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		if (Input.GetMouseButtonDown(0)) {
			OnTouchBegan(pos);
		}
		
		if(Input.GetMouseButton(0)) {
			OnTouchMoved(pos);
		}
		
		if (Input.GetMouseButtonUp(0)) {
			OnTouchEnded(pos);
		}
		
		float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
		if (mouseScroll < 0.0F) {
			ZoomOut();
		} else if (mouseScroll > 0.0F) {
			ZoomIn();
		}
	}
	
	void ProcessTouchInput()
	{
		// Three or more simultaneous touches are ignored.
		if (Input.touchCount == 1) {
			ProcessTouch();
		} else if (Input.touchCount == 2) {
			ProcessTouches();
		}
	}
	
	void ProcessTouch()
	{
		Vector2 pos = Input.touches[0].position;
		
		switch (Input.touches[0].phase) {
		case TouchPhase.Began:
			OnTouchBegan(pos);
			break;
			
		case TouchPhase.Moved:
			OnTouchMoved(pos);
			break;
			
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			OnTouchEnded(pos);
			break;				
		}
	}
	
	void ProcessTouches()
	{
		_zoomMode = true;
		// The pinch state follows the second finger's phase, so the baseline distance and centre
		// are taken when that finger lands.
		switch (Input.touches[1].phase) {
		case TouchPhase.Began:
			_beginDistance = Vector3.Distance(Input.touches[0].position, 
				Input.touches[1].position);
			_currentDistance = _beginDistance;
			_beginCenterTouches = (Input.touches[0].position + 
				Input.touches[1].position) * 0.5F;
			
			_currentCenterTouches = _beginCenterTouches;
			_startPointerPos = _beginCenterTouches;
			break;
			
		case TouchPhase.Moved:
			_currentDistance = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
			_currentCenterTouches = (Input.touches[0].position + Input.touches[1].position) * 0.5F;
			
			// Only the sign of the change from the starting distance matters. Each Moved frame
			// asks for one zoom step, unless the camera is still zooming or is in its zoomed
			// state.
			if(!_globalMapCamera.IsZooming &&
				!_inZoom)
			{
				if(_currentDistance > _beginDistance)
				{
					ZoomIn();
				}
				else
				{
					ZoomOut();
				}
			}
			break;
			
		case TouchPhase.Ended:
			if(_inZoom)
				ZoomOut();
			
			break;
		}
		
		// When either finger lifts, the pan origin is re-based to the remaining finger and the
		// current camera position, so the drag continues from there without a jump.
		for (int i = 0; i < 2; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				_startPointerPos = Input.touches[1 - i].position;
				_startCameraPos = _mapCamera.transform.localPosition;
			}
		}
	}
	
	void OnTouchBegan(Vector2 touchPosition)
	{
		_startPointerPos  = touchPosition;
		_startTouchPosition = touchPosition;
		_lastTouchPosition = touchPosition;
		_startCameraPos   = _mapCamera.transform.localPosition;
		_currentCenterTouches = touchPosition;
		// Stops any camera tween that is running, so the drag takes over from the camera's current
		// position.
		if(HOTween.IsTweening(_mapCamera.transform))
			HOTween.Kill(_mapCamera.transform);
	}
	
	void OnTouchMoved(Vector2 touchPosition)
	{
		_currentCenterTouches = touchPosition;
		// The pan is incremental. The previous pointer and camera positions go in, and both are
		// then re-based to the current values, so each call moves the camera only by this frame's
		// finger delta.
		MoveTo(_startPointerPos, _startCameraPos, _currentCenterTouches);
		
		_lastTouchPosition = _currentCenterTouches;
		_startPointerPos  = _lastTouchPosition;
		_startCameraPos   = _mapCamera.transform.localPosition;
	}
	
	void OnTouchEnded(Vector2 touchPosition)
	{
		Raycast(touchPosition);
		_zoomMode = false;
	}
	
	void Raycast(Vector2 touchPosition)
	{
		if (_zoomMode)
			return;
		
		// A touch counts as a tap only if it ended within 20 pixels of where it began. For
		// example, a move of (12,16) gives 400 and still selects, while (15,15) gives 450 and is
		// ignored.
		float touchDist = (touchPosition - _startTouchPosition).SqrMagnitude();
		
		if (touchDist > 400F)
			return;
		
		
		Ray ray = _mapCamera.ScreenPointToRay(touchPosition);
		
		RaycastHit[] hits = Physics.RaycastAll(ray, 1000, _mapLayerMask);
		if (hits.Length == 0)
			return;
		CheckMapAnchors(hits, touchPosition);
	}
	
	void CheckMapAnchors(RaycastHit[] hits, Vector2 touchPosition)
	{
		MapAnchor anchor = null;
		
		// Despite the name, this tracks the squared screen distance from the touch point, not from
		// the screen centre.
		float distanceFromScreenCenter = float.MaxValue;
		
		// Among all hits, the enabled anchor whose projected screen position is nearest the touch
		// wins. Colliders without a MapAnchor are skipped.
		for (int i = 0; i < hits.Length; i++) 
		{
			MapAnchor mapAnchor = (hits[i].collider).gameObject.GetComponent<MapAnchor>();
			if(mapAnchor == null )
			  continue;
			
			if(mapAnchor.IsDisabled)
				continue;
			
			Vector2 screenPosition = _mapCamera.WorldToScreenPoint(mapAnchor.transform.position);
			
			float dist = (touchPosition - (Vector2)screenPosition).SqrMagnitude();
			if (dist < distanceFromScreenCenter) {
				distanceFromScreenCenter = dist;
				anchor = mapAnchor;
			}
		}
		
		if (anchor == null)
			return;
		
		
		// Tapping the anchor that is already zoomed enters that location; tapping any other anchor
		// moves the map to it.
		if(_globalMap.MapAnchorInZoom == anchor)
		{
			anchor.LocationButton.OnBtnEnterClick();
		}
		else
		{
			_globalMap.MoveToMapAnchor(anchor);
		}
		
	}
	
	#region Joystic and Keyboard
	
	/// <summary>
	/// Enabling clears both flags, while disabling sets only _blocked and leaves
	/// isCameraControlBlocked as it was.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		if (enabled)
		{
			_blocked = false;
			isCameraControlBlocked = false;
		}
		else
		{
			_blocked = true;	
		}
	}
	
	enum Direction
	{
		left,
		right,
		up,
		down,
	}
	
	void NavigateTo(Direction direction)
	{
		MapAnchor anchor = GetMapAnchorFrom(direction);
		
		if (anchor != null)
		{
			_globalMap.MoveToMapAnchor(anchor);
		}
	}

	MapAnchor GetMapAnchorFrom(Direction direction)
	{
		
		// Returns null when there is no map or no anchor in zoom, since direction is measured from
		// that anchor.
		if (_globalMap == null || _globalMap.MapAnchorInZoom == null)
		{
			return null;
		}
		
		List<MapAnchor> bestList = new List<MapAnchor>();
		Vector3 zoomAnchorPos = _globalMap.MapAnchorInZoom.transform.position;
		MapAnchor anchor = null;
		
	    // Keeps the anchors that lie strictly on the requested side of the zoomed anchor along one
	    // world axis. The zoomed anchor itself fails the strict comparison.
	    for (int i = 0; i < _globalMap.mapAnchors.anchors.Length; i++)
		{
			anchor = _globalMap.mapAnchors.anchors[i];
			if (direction == Direction.left) 
			{
				if (_globalMap.mapAnchors.anchors[i].transform.position.x < zoomAnchorPos.x)
				{
					bestList.Add(anchor);
				}
			}
			else if (direction == Direction.right) 
			{
				if (_globalMap.mapAnchors.anchors[i].transform.position.x > zoomAnchorPos.x)
				{
					bestList.Add(anchor);
				}
			}
			else if (direction == Direction.up) 
			{
				if (_globalMap.mapAnchors.anchors[i].transform.position.y > zoomAnchorPos.y)
				{
					bestList.Add(anchor);
				}
			}
			else if (direction == Direction.down) 
			{
				if (_globalMap.mapAnchors.anchors[i].transform.position.y < zoomAnchorPos.y)
				{
					bestList.Add(anchor);
				}
			}
		}
		
		// Among those candidates, the one closest on screen to the zoomed anchor is chosen.
		MapAnchor bestAnchor = GetNearestAnchor(bestList, _mapCamera.WorldToScreenPoint(zoomAnchorPos));
		return bestAnchor;
	}
	
	MapAnchor GetNearestAnchor(MapAnchor[] anchors, Vector2 position)
	{
		List<MapAnchor> atemp = new List<MapAnchor>(anchors);
		return GetNearestAnchor(atemp, position);
	}
	
	MapAnchor GetNearestAnchor(List<MapAnchor> anchors, Vector2 position)
	{
		MapAnchor nearestAnchor = null;
		
		if(anchors == null || anchors.Count == 0) 
			return null;
		
		float nearestDistance = float.MaxValue;
		
		MapAnchor anchor = null;
		
		for (int i = 0; i < anchors.Count; i++) 
		{
			anchor = anchors[i];
			// Null and disabled anchors are skipped, so the result is also null when every entry
			// is unusable.
			if(anchor == null || anchor.IsDisabled)
				continue;
			
			Vector2 anchorposition = _mapCamera.WorldToScreenPoint(anchor.transform.position);
			
			float distance = (position - anchorposition).SqrMagnitude();
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearestAnchor = anchor;
			}
		}
		return nearestAnchor;
	} 
	
	#endregion
	
	void MoveTo(Vector3 mousePos, Vector3 cameraPos, Vector3 currentPointerPos)
	{
		if(!isCameraControlBlocked)
			_globalMapCamera.MoveTo(mousePos, cameraPos, currentPointerPos);
	}
	
	void ZoomIn()
	{
		if(!isCameraControlBlocked)
		{
			// The value -1 is passed to the camera's step methods as given.
			_globalMapCamera.ZoomInByStep(-1);
		}
	}
	
	void ZoomOut()
	{
		if(!isCameraControlBlocked)
		{
			_globalMapCamera.ZoomOutByStep(-1);
		}
	}
	
	private float time;
	private float nextTime;
	private float xAxisValue;
	private float yAxisValue;
	void Update()
	{
		if(_blocked)
			return;
		
		// Axis values are added to the camera's world position once per frame, times
		// joystickSpeed, without scaling by frame time.
		xAxisValue = Input.GetAxis("Horizontal");
        yAxisValue = Input.GetAxis("Vertical");
				
		// Axis movement and the TV highlight run only while no window is open.
		if(WindowManager.Get.activeWindow == null &&
			_globalMapCamera != null &&
			_globalMapCamera.mapCamera != null)
		{
			if(!ScreenManager.Get.tutorial.BlockMapMovenment() && _globalMapCamera != null)
				_globalMapCamera.mapCamera.transform.position += new Vector3(xAxisValue, yAxisValue, 0) * joystickSpeed;
			
			if(evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
			{
				// Casts from the camera's position along its forward axis, so the anchor picked is
				// the one under the view centre.
				Ray ray = new Ray(_globalMapCamera.mapCamera.transform.position,_globalMapCamera.mapCamera.transform.forward);
				RaycastHit[] hits = Physics.RaycastAll(ray, 1000, _mapLayerMask);
				bool visible = hits.Length > 0;
				// All location buttons are hidden first, so at most the button of the first hit is
				// shown again below.
				_globalMap.SetVisibleLocationButtons(false);
				
				if(visible)
				{
					MapAnchor mapAnchor = (hits[0].collider).gameObject.GetComponent<MapAnchor>();
					if(mapAnchor != null && mapAnchor.LocationButton != null)
					{
						mapAnchor.LocationButton.SetVisible(true);
						
						if(mapAnchor.LocationButton.CantUnlock)
							MapHUD.Get.ChangeHelpFrameState(MapHUD.HelpFrameState.HELP_LOCATION_LOCKED);
						else
							MapHUD.Get.ChangeHelpFrameState(MapHUD.HelpFrameState.HELP_LOCATION);
						
						ScreenManager.Get.selectionFrame.GetComponent<SelectionFrame>().SetSize(mapAnchor.LocationButton.selection, true);
						_latestAnchor = mapAnchor;
					}
				}
				else
				{
					ScreenManager.Get.selectionFrame.GetComponent<SelectionFrame>().SetSize(
							MapHUD.Get.TVDefaultPosition, true
							    );
					MapHUD.Get.ChangeHelpFrameState(MapHUD.HelpFrameState.HELP_MENU);
					
					// The tutorial check fires only when the view leaves an anchor, because
					// _latestAnchor is cleared right after.
					if(_latestAnchor != null)
					{
						player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("find_free_place");
					}
					_latestAnchor = null;
				}
			}
		}
		
	}
}
