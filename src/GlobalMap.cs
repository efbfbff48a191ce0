/*
 * Drives the global map. It creates a location button for each enabled location that has an
 * anchor, keeps the buttons in step with location and story events, and moves the map camera to
 * chosen anchors. Initialize registers the three event listeners and fetches the NGUI camera, and
 * InitializeLinks then sets up input, buttons and the story pointer and sorts the anchors by slide
 * id. The story anchor and the anchor in zoom are shared state, used by the pointer and by
 * next/previous navigation. Each LateUpdate projects anchor pivots into NGUI space to place titles
 * and enter buttons, and Shutdown removes the listeners and releases the pointer.
 */
using System;

using evbenia;
using UnityEngine;
using player;
using HSS = player.HiddenStones.HiddenStonesStorage;

/// <summary>
/// Контроллер глобальной карты
/// </summary>
public class GlobalMap : MonoBehaviour
{
	/// <summary> Точки-ориентиры на карте</summary>
	public MapAnchors     mapAnchors;
	
	/// <summary> Шейдер для маркера на карте - локация доступна</summary>
	public Shader         activeMarkerShader;
	/// <summary> Шейдер для маркера на карте - локация недоступна</summary>
	public Shader         disableMarkerShader;
	
	/// <summary>
	/// Anchor of the story location found by the last UpdateLocationButtons call; null when no
	/// enabled anchor has a story button.
	/// </summary>
	private 
	MapAnchor       _storyMapAnchor;

	private GlobalMapCamera    _mapCameraController;
	public  GlobalMapCamera    mapCameraController
	{
		get { return  _mapCameraController; }
	}
	
	private GlobalMapInput     _mapInputController;
	public  GlobalMapInput     mapInputController
	{
		get { return  _mapInputController; }
	}
	
	
	public bool IsLockScreen { get; set; }
	
	private LocationPointerController _locationPointerController;
	
	private Action<EngineEvent, EventData>   _onEvent;
	
	private Camera          _nguiCamera;
	
	/// <summary>
	/// Recursion counter for GetNextUnlockedAnchor and GetPrevUnlockedAnchor, reset to 0 by each
	/// navigation call.
	/// </summary>
	private int step;
	
	private MapAnchor _mapAnchorInZoom;
	public  MapAnchor  MapAnchorInZoom
	{
		get { return _mapAnchorInZoom; }
		// On a change, both the previous and the new anchor refresh their locked effect; assigning
		// the current value does nothing.
		set
		{
			if (_mapAnchorInZoom != value)
			{
				MapAnchor temp = _mapAnchorInZoom;
				
				_mapAnchorInZoom = value;
				if (temp != null)
				{
					temp.UpdateLockedEffect();
				}
				if (_mapAnchorInZoom != null)
				{
					_mapAnchorInZoom.UpdateLockedEffect();
				}
			}
		}
	}
	
	private static GlobalMap _instance;
	public static GlobalMap Get
	{
		get { return _instance; }
	}
	
	private void Awake()
	{
		_mapCameraController = GetComponent<GlobalMapCamera>();
		_mapInputController = GetComponent<GlobalMapInput>();
		
		MapAnchorInZoom = null;
		_instance = this;
	}
	
	
	private void OnDestroy()
	{
		_instance = null;
	}

	public void Initialize()
	{
		// Moves the map to local z = 1000 and keeps x and y.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 1000);
		
		// The delegate is kept in a field so Shutdown removes the same instance that was added.
		_onEvent = OnEvent;
		EventManager.Get.AddListener(EngineEvent.LOCATIONS_UPDATED    ,_onEvent);
		EventManager.Get.AddListener(EngineEvent.LOCATION_LOAD_ERROR ,_onEvent);
		EventManager.Get.AddListener(EngineEvent.STORY_PROGRESS_UPDATED ,_onEvent);
		
		_nguiCamera = ScreenManager.Get.nguiCamera;
	}
	
	/// <summary>
	/// Настраивает кнопки сражений на глобальной карте
	/// </summary>
	public void InitializeLinks()
	{
		
		// Order matters: UpdateLocationButtons, run from SetupLocationButtons, finds the story
		// anchor while the pointer does not exist yet, so SetupLocationPointer is what first aims
		// the pointer at it.
		SetupMapInputController();
		SetupLocationButtons();
		SetupLocationPointer();
		SortAnchors();
	}
	
	private void SortAnchors()
	{
		// Sorting by slideID sets the order that MoveToNextLocation and MoveToPrevLocation walk
		// through.
		Array.Sort(mapAnchors.anchors, (x, y)=>{return x.LocationData.slideID.CompareTo(y.LocationData.slideID);});
	}
	
	public void Shutdown()
	{
		EventManager.Get.RemoveListener(EngineEvent.LOCATIONS_UPDATED    ,_onEvent);
		EventManager.Get.RemoveListener(EngineEvent.LOCATION_LOAD_ERROR ,_onEvent);
		EventManager.Get.RemoveListener(EngineEvent.STORY_PROGRESS_UPDATED ,_onEvent);
		
		// Requires SetupLocationPointer to have run first.
		_locationPointerController.Release();
	}
	
	private void SetupMapInputController()
	{
		float mapHeight 	= 100;
		float mapWidth  	=   1;
		
		// The minimum zoom factor is (100 + 1) / screen height; on a 768-pixel-high screen that is
		// 101 / 768, about 0.13.
		float minimumSidelessZoomFactor = (mapHeight + 1) / Screen.height;
		_mapCameraController.Setup(mapWidth,minimumSidelessZoomFactor);
		_mapInputController.Setup();
	}
	
	public void SetupLocationButtons()
	{
		for (int i = 0; i < LocationsStorage.Get.Size();++i)
		{
			AddLocationButton(LocationsStorage.Get.ObjectAt(i));
		}
		
		// The prefab's own button is hidden so the template does not show on the map.
		MapHUD.Get.locationPrefab.GetComponent<MapLocationButton>().SetVisible(false);
		
		UpdateLocationButtons();
	}
	
	public void SetupLocationPointer()
	{
		_locationPointerController = new LocationPointerController(this,_mapCameraController,_mapInputController);
		_locationPointerController.Show(false);
		if (_storyMapAnchor != null)
		{
			_locationPointerController.UpdateTarget(_storyMapAnchor);
		}
	}
	
	
	private void OnEvent(EngineEvent eventType, EventData eventData)
	{
		if      (eventType == EngineEvent.LOCATIONS_UPDATED    )
		{
			// Quests are refreshed before the buttons are reconciled.
			player.PlayerQuest.Instance.UpdateQuestsByBlockContentGroup();
			
			bool isNeedUpdateButtons = false;
			for (int i = 0; i < LocationsStorage.Get.Size();++i)
			{
				LocationData locationData = LocationsStorage.Get.ObjectAt(i);
				
				MapAnchor mapAnchor = mapAnchors.GetAnchorForLocation(locationData.id);
				
				if (mapAnchor == null) continue;
				
				// Reconciles each anchored location: a newly disabled one loses its button and
				// anchor link, and a newly enabled one gets a button. Locations without anchors
				// are skipped, and the full refresh runs only if something changed.
				if      (locationData.IsDisabled() && mapAnchor.LocationButton != null)
				{
					GameObject.Destroy(mapAnchor.LocationButton.gameObject);
					mapAnchor.Clear();
					isNeedUpdateButtons = true;
				}
				else if (!locationData.IsDisabled() && mapAnchor.LocationButton == null)
				{
					AddLocationButton(locationData);
					isNeedUpdateButtons = true;
				}
			}
			if (isNeedUpdateButtons)
			{
				UpdateLocationButtons();
			}
		}
		else if (eventType == EngineEvent.LOCATION_LOAD_ERROR )
		{
			UpdateLocationButtons();
		}
		else if (eventType == EngineEvent.STORY_PROGRESS_UPDATED       )
		{
			UpdateLocationButtons();
		}
		
	}
	
	public void AddLocationButton(LocationData locationData)
	{
		// Disabled locations and locations without an anchor get no button; the latter logs a
		// warning.
		if (locationData.IsDisabled())
		{
			return;
		}
		
		MapAnchor mapAnchor = mapAnchors.GetAnchorForLocation(locationData.id);
		
		if (mapAnchor == null)
		{
			Debug.LogWarning("Not found map anchor for location "+ locationData.id);
			
			return;
		}
		
		MapLocationButton button = MapHUD.Get.AddLocation(locationData);
		
		// New buttons start hidden; zooming or SetVisibleLocationButtons makes them visible later.
		button.SetVisible(false);
		
		mapAnchor.Setup(button);
		
		
	}
	
	/// <summary>
	/// Обновляет состояние кнопок входа в бои на глобальной карте
	/// </summary>
	public void UpdateLocationButtons()
	{
		MapAnchor[] anchors = mapAnchors.anchors;
		
		// The story anchor is found again from scratch on each call. The first enabled anchor in
		// array order with a story button wins, and any later ones only log a warning.
		_storyMapAnchor = null;
		for (int i    = 0; i < anchors.Length; ++i)
		{
			if (anchors[i].IsDisabled) continue;
			anchors[i].LocationButton.UpdateState();
			anchors[i].UpdateAnchor();
			
			if (anchors[i].LocationButton.IsStory)
			{
				if (_storyMapAnchor != null)
				{
					Debug.LogWarning("more than one story location on map");
					
				}
				else
				{
					_storyMapAnchor = anchors[i];
				}
			}
		}
		// The pointer is retargeted only when it exists and a story anchor was found; otherwise it
		// keeps its previous target.
		if (_storyMapAnchor != null && _locationPointerController != null)
		{
			_locationPointerController.UpdateTarget(_storyMapAnchor);
		}
	}
	
	public void UpdateStateLocationButton(int locationId)
	{
		for (int i    = 0; i < mapAnchors.anchors.Length; ++i)
		{
			MapAnchor curAnchor = mapAnchors.anchors[i];
			if (curAnchor.IsDisabled) continue;
			
			int curLocationId = curAnchor.LocationButton.LocationData.id;
			
			// Stops at the first anchor with the id; disabled anchors are never matched.
			if (curLocationId == locationId)
			{
				curAnchor.LocationButton.UpdateState();
				break;
			}
		}
	}
	
	public void UpdateAnchorsButtons()
	{
		MapAnchor[] anchors = mapAnchors.anchors;
		
		for (int i    = 0; i < anchors.Length; ++i)
		{
			if (anchors[i].IsDisabled) continue;
			
			anchors[i].UpdateAnchor();
		}
	}
	
	public void CheckUpdateQuestInLocations()
	{
		for (int i = 0; i < mapAnchors.anchors.Length; ++i)
		{
			MapAnchor anchor = mapAnchors.anchors[i];
			if (anchor.IsDisabled) continue;
			
			var mapLocationButton = anchor.LocationButton;
			// Rolls a quest only for opened locations whose button has no quest yet.
			if (!mapLocationButton.LocationData.IsOpened()) continue;
			if (mapLocationButton.QuestData == null)
			{
				player.PlayerQuest.Instance.RollLocationQuestIfNeed(mapLocationButton.LocationData.id);
			}
		}
	}
	
	public void SetVisibleLocationButtons(bool visible)
	{
		MapAnchor[] anchors = mapAnchors.anchors;
		
		for (int i    = 0; i < anchors.Length; ++i)
		{
			if (anchors[i].IsDisabled) continue;
			anchors[i].LocationButton.SetVisible(visible);
		}
	}
	
	/// <summary>
	/// На переданную ориентирную точку
	/// </summary>
	/// <param name='mapAnchor'>
	/// Map anchor.
	/// </param>
	public void MoveToMapAnchor(MapAnchor mapAnchor)
	{
		float zoomTime = 0.5f; 
		
		// At maximum zoom the move takes 0.5 s; otherwise the camera zooms in by the maximum step
		// and the move takes 1 s.
		if (!_mapCameraController.IsMaxZoom)
		{
			_mapCameraController.ZoomInByStep(_mapCameraController.MaxZoomStep);
			zoomTime = 1f;
		}
		
		_mapCameraController.MoveToByTween(mapAnchor.transform.localPosition,zoomTime);
		
		// Hides every button, then shows only the target's, so the anchor in zoom is the only one
		// visible.
		SetVisibleLocationButtons(false);
		mapAnchor.LocationButton.SetVisible(true);
		MapAnchorInZoom = mapAnchor;
	}
	
	
	public void MoveToStoryLocation(bool blockInput = false)
	{
		if (_storyMapAnchor == null)
		{
			Debug.LogWarning("no story location on map");
			return;
		}
		IsLockScreen = blockInput;
		if (IsLockScreen)
		{
			ScreenManager.Get.BlockedMouseOfTouch(true);
		}
		MoveToMapAnchor(_storyMapAnchor);
	}
	
	/// <summary>
	/// Перейти к локации по id
	/// </summary>
	/// <param name="locationId">Айди локации</param>
	public void MoveToLocation(int locationId, bool withHelp = false, bool tutorialMode = false, string text = null)
	{
		// Clears any lock set by MoveToStoryLocation; an unknown id returns without moving.
		IsLockScreen = false;
		MapAnchor mapAnchor = mapAnchors.GetAnchorForLocation(locationId);
		if (mapAnchor == null) return;
		MoveToMapAnchor(mapAnchor);
		
		if (withHelp == true)
		{
			// The touch arrow is used only on mobile devices when help text is given; otherwise
			// the down arrow is used.
			bool isTouch = evbenia.plugins.DeviceInfo.Get.IsMobile && (text != null);
			
			HelperArrow.Direction direction = isTouch ? HelperArrow.Direction.TouchDown : HelperArrow.Direction.ArrowDown;
			HelperArrow.AddArrow(
				mapAnchor.LocationButton.btnEnter.gameObject.GetComponent<UIWidget>(),
				direction,"map_arrow", text);
		}
		
		if (tutorialMode == true)
		{
			// Tutorial mode disables every button and the map input, blocks camera control, and
			// then re-enables only the target button.
			SetEnabled(false);
			_mapInputController.SetEnabled(false);
			_mapInputController.isCameraControlBlocked = true;
			
			mapAnchor.LocationButton.SetEnabled(true);
		}
	}
	
	public void SetEnabled(bool enabled)
	{
		MapAnchor[] anchors = mapAnchors.anchors;
		
		for (int i    = 0; i < anchors.Length; ++i)
		{
			if (anchors[i].IsDisabled) continue;
			anchors[i].LocationButton.SetEnabled(enabled);
		}
		
		_mapInputController.SetEnabled(enabled);
	}
	
	public void DisableButOneLocation(int locationId)
	{
		MapAnchor[] anchors = mapAnchors.anchors;
		
		for (int i    = 0; i < anchors.Length; ++i)
		{
			if (anchors[i].IsDisabled) continue;
			// The chosen location's button is left as it is, not re-enabled.
			if (anchors[i].LocationData.id != locationId)
			{
				anchors[i].LocationButton.SetEnabled(false);
			}
		}
		_mapInputController.isCameraControlBlocked = true;
	}
	
	
	/// <summary>
	/// Runs after Update each frame. Only enabled anchors with visible buttons are repositioned,
	/// and then the pointer updates.
	/// </summary>
	private void LateUpdate()
	{
		foreach(MapAnchor anchor in mapAnchors.anchors)
		{
			if (anchor.IsDisabled || !anchor.LocationButton.IsVisible)continue;
			Vector2 b = ConvertFromAnchorToNGUI(anchor,anchor.locationTitlePivot);
			Vector2 e = ConvertFromAnchorToNGUI(anchor,anchor.btnEnterPivot);
			anchor.LocationButton.SetTitleBtnEnterPosition(b, e);
		}
		if (_locationPointerController != null)
		{
			_locationPointerController.Update();
		}
	}
	
	private Vector2 ConvertFromAnchorToNGUI(MapAnchor mapAnchor, Vector3 anchorLocalPos)
	{
		// Converts the point from anchor-local space to world space, then to map-camera pixels,
		// then to NGUI world space. The screen depth is dropped, so z is 0 for the last step.
		Vector3 worldPos       = mapAnchor.transform.TransformPoint(anchorLocalPos);
		Vector3 screenPos      = mapCameraController.mapCamera.WorldToScreenPoint(worldPos);
		Vector2 resultPosition = _nguiCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y));
		return resultPosition;
	}
	
	public void MoveToNextLocation()
	{
		step = 0;
			
		// IndexOf gives -1 when no anchor is in zoom, so the search starts at index 0.
		var index = Array.IndexOf(mapAnchors.anchors, _mapAnchorInZoom);
		
		var i = GetNextUnlockedAnchor(index);
		MoveToAnchorIndex(i);
	}
	
	public void MoveToPrevLocation()
	{
		step = 0;
			
		// With -1, the index -2 wraps around to the last anchor.
		var index = Array.IndexOf(mapAnchors.anchors, _mapAnchorInZoom);
		
		var i = GetPrevUnlockedAnchor(index);
		MoveToAnchorIndex(i);
	}
	
	int GetNextUnlockedAnchor(int index)
	{
		step++;
		int resultIndex = index + 1;
		if (resultIndex  >= mapAnchors.anchors.Length) resultIndex = 0;
		
		// Skips anchors that are locked and for which IsCanUnlockByReal is false. With three such
		// anchors, steps 1 to 3 visit them all, and step 4 is greater than 3, so the search
		// returns -1.
		if (mapAnchors.anchors[resultIndex].LocationData.IsLocked() && !mapAnchors.anchors[resultIndex].LocationData.IsCanUnlockByReal())
		{
			if (step > mapAnchors.anchors.Length) return -1;
			int v = GetNextUnlockedAnchor(resultIndex);
			return v;
		}
		return resultIndex;
	}
	
	int GetPrevUnlockedAnchor(int index)
	{
		step++;
		int resultIndex = index - 1;
		if (resultIndex < 0) resultIndex = mapAnchors.anchors.Length - 1;

		if (mapAnchors.anchors[resultIndex].LocationData.IsLocked() && !mapAnchors.anchors[resultIndex].LocationData.IsCanUnlockByReal())
		{
			if (step > mapAnchors.anchors.Length) return -1;
			int v =  GetPrevUnlockedAnchor(resultIndex);
			return v;
		}
		return resultIndex;
	}

	void MoveToAnchorIndex(int index)
	{
		// -1 means every anchor was skipped, and the camera stays where it is.
		if (index < 0)
		{
			return;
		}
		MoveToMapAnchor(mapAnchors.anchors[index]);
	}
}
