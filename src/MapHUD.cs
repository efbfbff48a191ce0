/*
 * Drives the global-map overlay. It localizes button captions, wires the zoom buttons to the map
 * camera, fades groups of widgets in and out by alpha according to player progress, and routes
 * button clicks to windows. OnShow runs from both Start and OnEnable: it stores this object as the
 * static instance and re-subscribes OnUpdateMapView to the camera's onZoom event. OnHide, run from
 * OnDestroy, sets the instance to null and unsubscribes. Android TV gets an inset frame and a
 * control hint driven by HelpFrameState. The Enable*Selection methods move UI focus between the
 * quest list, the map and the location button, while a blocked flag gates the map menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using evbenia.plugins;

public class MapHUD : MonoBehaviour
{
	/// <summary>
	/// Chooses the control hint shown in the TV help frame. ChangeHelpFrameState maps each value to
	/// a localized caption and to the locationSelected flag.
	/// </summary>
	public enum HelpFrameState
	{
		NONE,
		HELP_MENU,
		HELP_LOCATION,
		HELP_LOCATION_LOCKED
	}

	public Drop drop;
	public ArrowPointer pointer;

	public UIButton btnZoomIn;
	public UIButton btnZoomOut;

	public UILabel btnInventoryLabel ;
	public UILabel btnCollectionsLabel ;
	public UIButton btnTricks;
	public UILabel btnTricksLabel;
	public UILabel btnEquipmentLabel;
	public UILabel btnShopLabel ;
	public UILabel btnHomeLabel ;
	public UILabel btnPVPLabel ;

	public UIButton btnGpgs;

	public GameObject locations;
	public GameObject locationPrefab;

	public MapMissionSMH mapMissionSMH;
	public UIWidget buttonRightContainer;
	public UIWidget buttonLeftContainer;
	public UIWidget eventContainer;
	public UIWidget questContainer;
	public UIWidget backgroundShadow;
	public UIWidget buttonGI;
	public UIWidget buttonEvent;
	public UIWidget buttonPvp;	
	public UIWidget buttonHome;
	public UILabel buttonEventLabel;
	public UILabel labelConsoleMenu;
	public MapQuestPanel mapQuestPanel;

	public MapLocationButton locationButton;

	public UIWidget TVFrame;

	// для помощи по управленю на локации
	public UIWidget TVHelpFrame;
	public UILabel TVHelpFrameDescription;

	public UIWidget TVDefaultPosition;
	
	public UIWidget EquipmentButtonWidget;
	public UIWidget PVPButtonWidget;
	public UIWidget HomeButtonWidget;
	public UIWidget ShopButtonWidget;
	public UIWidget CollectionButtonWidget;
	public UIWidget TrickButtonWidget;
	public UIWidget StarsBackground;

	public UIWidget ShieldContainer;
	public UIWidget HonorContainer;
	public UIWidget ManaContainer;
	public UIWidget LevelContainer;
	public UIWidget EnergyContainer;
	
	public UIWidget BackgroundVignette;
	
	/// <summary>
	/// Set while quest selection owns focus. ShowMapMenuNoLocations returns early while it is true.
	/// </summary>
	private bool _blocked = false;
	/// <summary>
	/// Written by SetHasSelectedLocations and ChangeHelpFrameState. When true, the map menu opens
	/// only if the latest anchor's location cannot be unlocked.
	/// </summary>
	private bool locationSelected = false;
	
	private GlobalMapScreen _mainScreen;
	private GlobalMapCamera _mapCameraController;

	/// <summary>
	/// Holds the HUD that last ran OnShow. OnHide sets it to null, so Get returns null after a HUD
	/// is destroyed.
	/// </summary>
	static private MapHUD _instance;
	static public MapHUD Get
	{
		get
		{
			return _instance;
		}
	}

    /// <summary>
    /// Unity calls OnEnable before Start, so OnShow runs twice on first activation. This is
    /// harmless because OnShow removes the zoom handler before adding it. The AudioListener under
    /// the camera dummy is enabled unless the static _soundIsStarted flag is set.
    /// </summary>
    private void Start()
    {
        OnShow();
        if (!_soundIsStarted)
        {
            CameraController.Get.cameraDummy.GetComponentInChildren<AudioListener>().enabled = true;
        }
    }
	
	void OnDestroy()
	{
		OnHide();
	}

	/// <summary>
	/// Get returns this component here because OnShow has just assigned it. CheckShowInterfaces
	/// then restores alphas that SetVisibleInterface may have zeroed.
	/// </summary>
	void OnEnable()
	{
		OnShow();
		Get.CheckShowInterfaces();
	}

	void OnShow()
	{
		_instance = this;

		btnInventoryLabel.text = LocalizationStorage.text("main_map_screen.inventory");
		btnCollectionsLabel.text = LocalizationStorage.text("main_map_screen.collection");
		btnTricksLabel.text = LocalizationStorage.text("main_map_screen.tricks");
		btnEquipmentLabel.text = LocalizationStorage.text("main_map_screen.equipment");
		btnShopLabel.text = LocalizationStorage.text("main_map_screen.shop");
		btnHomeLabel.text = LocalizationStorage.text("main_map_screen.home");
		btnPVPLabel.text = LocalizationStorage.text("main_map_screen.pvp");
		buttonEventLabel.text = LocalizationStorage.text("main_map_screen.all_events");
		RSNGUITools.SetActive(btnGpgs.gameObject, true);
		_mainScreen = ScreenManager.Get.globalMapScreen;
		// The handler is removed from the previously stored camera before the new one is stored,
		// so repeated calls keep a single subscription. The direct OnUpdateMapView call sets the
		// zoom buttons for the current step without waiting for a zoom.
		if(_mainScreen != null && _mainScreen.GlobalMap != null)
		{
			if (_mapCameraController != null)
				_mapCameraController.onZoom -= OnUpdateMapView;
			_mapCameraController = _mainScreen.GlobalMap.mapCameraController;
			_mapCameraController.onZoom += OnUpdateMapView;

			OnUpdateMapView();
		}

		if (mapMissionSMH != null)
		{
			mapMissionSMH.UpdateQuestForSMH();
		}
		// The event button is deactivated on Android TV. On other devices CheckShowInterfaces
		// decides its alpha.
		bool isHolidayEventsEnable = !DeviceInfo.Get.IsAndroidTV;
		RSNGUITools.SetActive(buttonEvent.gameObject, isHolidayEventsEnable);
		GameManager.Get.SwitchFonts(gameObject);
		DropManager.Get.isPlaying = false;
		// On TV the frame insets and the menu hint are applied. The selection frame is switched on
		// only when no window is open.
		if (DeviceInfo.Get.IsAndroidTV)
		{
			OnShowTV();
			ChangeHelpFrameState(HelpFrameState.HELP_MENU);
		}
		if ((WindowManager.Get.activeWindow == null)&&(DeviceInfo.Get.IsAndroidTV))
			RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, true);
	}

	/// <summary>
	/// PVP, equipment and vignette are set to full alpha unconditionally. The event button follows
	/// whether a holiday event is active, and the remaining widgets follow the progress checks
	/// called below.
	/// </summary>
	public void CheckShowInterfaces()
	{
		PVPButtonWidget.alpha = 1f;
		EquipmentButtonWidget.alpha = 1f;
		BackgroundVignette.alpha = 1f;
		buttonEvent.alpha = (player.PlayerHolidayEvents.Get.HaveActiveEvent() ? 1 : 0);
		
		CheckShowCollectionsButton();
		CheckShowHomeButton();
		CheckShowShield();
		CheckShowInventoryButton();
		CheckShowMana();
	}

	/// <summary>
	/// Moves each TVFrame anchor inward from its screen edge by the TV indents. Top and right take
	/// the negated indent so that every side moves toward the centre.
	/// </summary>
	protected void OnShowTV()
	{
		TVFrame.bottomAnchor.absolute = DeviceInfo.TVVerticalIndent;
		TVFrame.topAnchor.absolute = -DeviceInfo.TVVerticalIndent;
		TVFrame.leftAnchor.absolute = DeviceInfo.TVHorizontalIndent;
		TVFrame.rightAnchor.absolute = -DeviceInfo.TVHorizontalIndent;
	}
	
	void OnHide()
	{
		_instance = null;
		if (_mapCameraController != null)
			_mapCameraController.onZoom -= OnUpdateMapView;
	}
	/// <summary>
	/// Static, so all HUD instances share it. Start reads it before enabling the listener.
	/// </summary>
	private static bool _soundIsStarted = false;

	/// <summary>
	/// Relies on _mapCameraController having been set by OnShow.
	/// </summary>
	public void OnBtnZoomInClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		_mapCameraController.ZoomInByStep();
	}

	public void OnBtnZoomOutClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		_mapCameraController.ZoomOutByStep();
	}

	/// <summary>
	/// Zoom in is disabled at step 2 and zoom out at step 0. For example, at step 1 both stay
	/// enabled, and at step 2 only zoom out works.
	/// </summary>
	void OnUpdateMapView()
	{
		btnZoomIn.isEnabled = _mapCameraController.CurrentZoomStep != 2;
		btnZoomOut.isEnabled = (_mapCameraController.CurrentZoomStep != 0);
	}

	public void OnBtnInventoryClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		ShopInventoryWindow.Show(0);
	}
	public void OnBtnCollectionsClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		CollectionWindow.Show();
	}
	public void OnBuyEnergyClick()
	{
		ShopInventoryWindow.Show(2);
	}
	public void OnBtnTricksClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		ShopInventoryWindow.Show(6);
	}
	public void OnBtnEquipmentClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_equipment");
        EquipmentWindow.Show();
	}
	
	/// <summary>
	/// Yielding null delays the tutorial check to the next frame, after the click handler and
	/// anything it opened have run.
	/// </summary>
	public IEnumerator DeferredUpdate()
	{
		yield return null;
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_button");
	}
	
	/// <summary>
	/// When offline, it shows the PvP-entry error, schedules the deferred tutorial check and
	/// returns. The coroutine runs on GameManager rather than on this component.
	/// </summary>
	public void OnBtnHomeClick()
	{
		if (!evbenia.GameInfo.Get.IsInternetOn())
		{
            GameManager.Get.StartCoroutine(DeferredUpdate());
			InfoWindow.Show(InfoWindowParameters.infoWindowsErrorEnterPvP);
			return;
		}
		
		int setedTutorialStatus = UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE);		
		// A nonzero stored value takes the branch that opens the house, while zero shows the
		// locked window. During the pvp_buy_cards tutorial the house is opened with the arguments
		// 10 and true.
		bool isTutorialNotComplete = setedTutorialStatus != 0;
		if (isTutorialNotComplete)
		{
			AudioManager.Play("InterfaceAudioButtonClick");
            TutorialData t = ScreenManager.Get.tutorial.CurrentShownTutorial();
            if (t != null && t.Code == "pvp_buy_cards")
            {
                player.PlayerHouse.StartShowHomeWindow(10, true);
            }
            else
            {
                player.PlayerHouse.StartShowHomeWindow();
            }
		}
		else
		{
			InfoWindow.Show(InfoWindowParameters.pvpLockedWindowParameters);
		}
        // Both online branches also schedule the deferred tutorial check.
        GameManager.Get.StartCoroutine(DeferredUpdate());
    }

	/// <summary>
	/// Checks run in order: network, then whether the PvP name was changed, then whether the
	/// pvp_robbery tutorial still needs showing. Only a player past all three reaches the top-PvP
	/// window.
	/// </summary>
	public void OnBtnPVPClick()
	{
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp");
        bool isNetworkStatusOn = evbenia.GameInfo.Get.IsInternetOn();
        if (!isNetworkStatusOn)
        {
	        InfoWindow.Show(InfoWindowParameters.infoWindowsErrorEnterPvP);
        }
        else
        {
            bool isPlayerHasNotActualName = !player.Player.Get.IsNamePlayerChangeForPvP();
            if (isPlayerHasNotActualName)
            {
                EnterPvPNameWindow.ShowWindow();
            }
            else
            {
                bool isTutorialRobberyFirstTime = player.PlayerTutorials.Instance.IsTutorialNeedShowByName("pvp_robbery");
                if (isTutorialRobberyFirstTime)
                {
                    EnterPVPWindow.ShowWindow();
                }
                else
                {
                    TopPVP.StartShowTopPVPWindow();
                }
            }
        }
	}

	public void OnBtnShopClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		ShopInventoryWindow.Show(0);
	}

	public void OnBtnGiClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");		 
		UnityEngine.Debug.Log("OnBtnGIClick");
        GICenter.ShowGI();		
	}

	public void OnBtnGpgsClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		
		GpgsWindow.Show();
	}

	public void OnEventBtnClick()
	{
		HolidayEventWindow.ShowWindow();
	}

    public void OnExpInfoShow()
    {
        InfoWindow.Show(new InfoWindowParameters("show_exp_info"));
    }

    public void OnEnergyInfoShow()
    {
        InfoWindow.Show(new InfoWindowParameters("show_live_info"));
    }

    public void OnManaInfoShow()
    {
        InfoWindow.Show(new InfoWindowParameters("show_mana_info"));
    }

	public void ShowCollectionNotification(int setID, bool isCollected = false)
	{ }

	/// <summary>
	/// Looks up Window/ButtonsLeftContainer/BtnEquipment by name on each call. If any child is
	/// renamed, FindChild returns null and the following .gameObject access throws.
	/// </summary>
	public UIRect GetRectButtonEquipment()
	{
		GameObject window = gameObject.transform.FindChild("Window").gameObject;
		GameObject buttons = window.transform.FindChild("ButtonsLeftContainer").gameObject;
		GameObject equipment = buttons.transform.FindChild("BtnEquipment").gameObject;
		
		UIWidget widget = equipment.GetComponent<UIWidget>();
		return widget;
	}

    /// <summary>
    /// Instantiates the prefab under the locations object and names it from the data id, so id 5
    /// gives Location_5. The button then configures itself from the data.
    /// </summary>
    public MapLocationButton AddLocation(LocationData locationData)
    {
        GameObject locationButtonObject = NGUITools.AddChild(locations, locationPrefab);
		MapLocationButton location = locationButtonObject.GetComponent<MapLocationButton>();
		locationButtonObject.name = "Location_" + locationData.id;
		
		location.Setup(locationData);
		
		return location;
    }

	public void ShowHelperArrowOnSMH()
	{
		mapMissionSMH.ShowHelperArrow();
	}

	public void UpdateQuestPanel()
	{
		// для ТВ панель заданий не инициализируется
		if (DeviceInfo.Get.IsAndroidTV)
			return;
		// A scene without a quest panel is skipped silently.
		if (mapQuestPanel == null)
			return;
		mapQuestPanel.UpdateScrollElements();
	}
	
	/// <summary>
	/// Shows the mission and quest containers, gives NGUI focus to the mission object, disables map
	/// input and the location button, and sets _blocked. EnableMapSelection reverses each of these
	/// steps.
	/// </summary>
	public void EnableQuestSelection()
	{
		mapMissionSMH.container.gameObject.SetActive(true);
		questContainer.gameObject.SetActive(true);
		UICamera.selectedObject = mapMissionSMH.gameObject;
		GlobalMap.Get.SetEnabled(false);
		_blocked = true;
		locationButton.SetEnabled(false);
	}

	/// <summary>
	/// Works like EnableQuestSelection but leaves container visibility unchanged and focuses the
	/// quest container instead.
	/// </summary>
	public void EnableMetaQuestSelection()
	{
		UICamera.selectedObject = questContainer.gameObject;
		GlobalMap.Get.SetEnabled(false);
		_blocked = true;
		locationButton.SetEnabled(false);
	}
	
	public void EnableMapSelection()
	{
		GlobalMap.Get.SetEnabled(true);
		_blocked = false;
		mapMissionSMH.container.gameObject.SetActive(false);
		questContainer.gameObject.SetActive(false);
		UICamera.selectedObject = locationButton.gameObject;
		locationButton.SetEnabled(true);
	}

	/// <summary>
	/// Sets each listed HUD widget to alpha 1 or 0, and the event button stays hidden when no
	/// holiday event is active. When hiding, visibleElement is put back to full alpha, so one
	/// widget can stay on screen.
	/// </summary>
	public void SetVisibleInterface(bool isVisible, UIWidget visibleElement = null)
	{
		bool haveActiveEvent = player.PlayerHolidayEvents.Get.HaveActiveEvent();
		float alpha = (isVisible ? 1 : 0);
		
		btnZoomIn.GetComponent<UIWidget>().alpha = alpha;
		btnZoomOut.GetComponent<UIWidget>().alpha = alpha;
		
		CollectionButtonWidget.alpha = alpha;
		ShopButtonWidget.alpha = alpha;
		EquipmentButtonWidget.alpha = alpha;
		TrickButtonWidget.alpha = alpha;
		PVPButtonWidget.alpha = alpha;
		HomeButtonWidget.alpha = alpha;
		
		btnGpgs.GetComponent<UIWidget>().alpha = alpha;
		mapMissionSMH.container.alpha = alpha;
		// Expects a MapTopPanel on this same GameObject.
		GetComponent<MapTopPanel>().topPanel.alpha = alpha;
		eventContainer.alpha = alpha;
		questContainer.alpha = alpha;
		backgroundShadow.alpha = alpha;
		BackgroundVignette.alpha = alpha;
		buttonGI.alpha = alpha;
		buttonEvent.alpha = (isVisible && haveActiveEvent) ? 1 : 0;
		// On mobile the screenshot and settings containers are faded only if found. A missing
		// Window child returns before visibleElement is handled.
		if (DeviceInfo.Get.IsMobile)
		{
			Transform window = gameObject.transform.FindChild("Window");
			if (window == null)
				return;
			Transform screenshot = window.FindChild("BtnScreenShotContainer");
			if (screenshot != null)
				screenshot.GetComponent<UIWidget>().alpha = alpha;
			
			Transform settings = window.FindChild("BtnSettingsContainer");
			if (settings != null)
				settings.GetComponent<UIWidget>().alpha = alpha;
		}
		if ((!isVisible)&&(visibleElement != null))
			visibleElement.alpha = 1.0f;
	}

	/// <summary>
	/// Suppressed while a tutorial is shown.
	/// </summary>
	public void ShowMapMenu()
	{
		if (!ScreenManager.Get.tutorial.IsShow())
			MapMenu.Show();
	}

	/// <summary>
	/// Does nothing while quest selection has blocked input. With no location selected the menu
	/// always opens. With one selected, it opens only if that location's button cannot be unlocked,
	/// and both tutorial steps are then checked.
	/// </summary>
	public void ShowMapMenuNoLocations()
	{
		if (_blocked)
			return;
		if ((!locationSelected) || (locationSelected && GlobalMap.Get.mapInputController.LatestAnchor.LocationButton.CantUnlock))
		{
			MapMenu.Show();
			player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("map_menu_enter");
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_open_menu_home_tv");
		}
	}

	public void ShowBlockedInfo()
	{
		InfoWindow.Show(new InfoWindowParameters("coming_soon"));
	}

	public void ShowPVPShieldShop()
	{
		MiniShop.Show(35, null, OnShieldBuy);
	}

	private void OnShieldBuy(ArtikulData artikulData)
	{
		
	}

	/// <summary>
	/// Collects the key bindings again on each call, including those on inactive children, so
	/// bindings added since the last call are also switched.
	/// </summary>
	public void SetActiveJoystick(bool isActive)
	{
		_keyBindings = GetComponentsInChildren<UIKeyBinding>(true);
		_rsKeyBindings = GetComponentsInChildren<RSUIKeyBinding>(true);
		for (var i=0; i < _keyBindings.Length; i++)
		{
			_keyBindings[i].enabled = isActive;
		}
		for (var i=0; i < _rsKeyBindings.Length; i++)
		{
			_rsKeyBindings[i].enabled= isActive;
		}
	}
	
	// Shield shop button
	public UIRect GetRectButtonShieldShop()
	{
		MapTopPanel buttons = GetComponent<MapTopPanel>();
		if (buttons == null)
			return null;

		if (buttons.buttonShieldShop == null)
			return null;

		return buttons.buttonShieldShop;
	}
	public void SetHasSelectedLocations(bool value)
	{
		// The console-menu label shows only while nothing is selected.
		RSNGUITools.SetActive(labelConsoleMenu.gameObject, !value);
		locationSelected = value;
	}

    private UIKeyBinding[] _keyBindings;
	private RSUIKeyBinding[] _rsKeyBindings;
	

	/// <summary>
	/// Starts as NONE, so an initial ChangeHelpFrameState(NONE) is ignored by the equality check.
	/// </summary>
	HelpFrameState helpFrameState;
	public void ChangeHelpFrameState(HelpFrameState newState)
	{
		// Off Android TV nothing changes, not even locationSelected, and repeating the current
		// state does nothing.
		if (!DeviceInfo.Get.IsAndroidTV)
			return;
		if (newState == helpFrameState)
			return;
		helpFrameState = newState;
		// изменение состояния подсказки управления
		string description = string.Empty;
		// Both location states mark a location as selected and HELP_MENU clears the mark. NONE
		// matches no case, so it blanks the caption without touching the flag.
		switch (helpFrameState)
		{
		case HelpFrameState.HELP_LOCATION:
			description = LocalizationStorage.text("map_hud.help_location");
			locationSelected = true;
				break;
		case HelpFrameState.HELP_MENU:
			description = LocalizationStorage.text("map_hud.help_menu");
			locationSelected = false;
				break;
			case HelpFrameState.HELP_LOCATION_LOCKED:
			description = LocalizationStorage.text("map_hud.help_location_locked");
			locationSelected = true;
				break;
		}
		TVHelpFrameDescription.text = description;
	}

	/// <summary>
	/// Установка flag для показа/скрытия help frame
	/// </summary>
	public void SetEnableHelpFrame(bool enable)
	{
		// Has no effect off Android TV.
		if (!DeviceInfo.Get.IsAndroidTV)
			return;
		NGUITools.SetActive(TVHelpFrame.gameObject, enable);
	}
	
	/// <summary>
	/// Quest 72 alone controls both the shop and the tricks buttons.
	/// </summary>
	void CheckShowInventoryButton()
	{
		bool inventoryUnlocked = player.PlayerQuest.Instance.IsQuestComplete(72);
		float alpha = (inventoryUnlocked ? 1 : 0);
		ShopButtonWidget.alpha = alpha;
		TrickButtonWidget.alpha = alpha;

	}
	
	/// <summary>
	/// Converts the cached honor value to an authority level, and the home button and honor counter
	/// show only above level 1. At level 1 both are hidden and StarsBackground is narrowed to 283
	/// on mobile or 360 elsewhere.
	/// </summary>
	void CheckShowHomeButton()
    {
        int honorVal = UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_CACHED_HONOR);
        int honorLevel = AuthorityLevelStorage.Get.levelForAuthority(honorVal);

		bool isHomeNeeded = honorLevel > 1;
        float alpha = (isHomeNeeded ? 1 : 0);
        HonorContainer.alpha = alpha;
        HomeButtonWidget.alpha = alpha;
		if (!isHomeNeeded)
			StarsBackground.width = DeviceInfo.Get.IsMobile ? 283 : 360;
    }

	/// <summary>
	/// Completing either of two quests shows the collection button.
	/// </summary>
	void CheckShowCollectionsButton()
    {
        bool collectionsUnlocked = (player.PlayerQuest.Instance.IsQuestComplete(991))||
			(player.PlayerQuest.Instance.IsQuestComplete(143));
		float alpha = (collectionsUnlocked ? 1 : 0);
		CollectionButtonWidget.alpha = alpha;
    }
	
	/// <summary>
	/// The shield counter shows after either pvp_buy_cards tutorial code is complete, or after meta
	/// quest 106 is complete.
	/// </summary>
	void CheckShowShield()
	{
		bool isMetaQuestShieldComplete = PlayerMetaQuest.Get.IsMetaQuestComplete(106);
		bool isPvpTutrialComplete = player.PlayerTutorials.Instance.CheckTutorialComplete("pvp_buy_cards") || 
								player.PlayerTutorials.Instance.CheckTutorialComplete("pvp_buy_cards_tv");
		bool isShieldNeeded = isPvpTutrialComplete || isMetaQuestShieldComplete ;
        float alpha = (isShieldNeeded ? 1 : 0);
        ShieldContainer.alpha = alpha;
	}
	
	/// <summary>
	/// Mana shows once quest 51 is complete. It also shows while 51 is the current story quest and
	/// the exit-location HUD exists with its success panel visible.
	/// </summary>
	void CheckShowMana()
	{
		bool isManaNeeded = player.PlayerQuest.Instance.IsQuestComplete(51)||
			((player.PlayerQuest.Instance.GetCurrentStoryQuest().id == 51) && (ExitLocationHUD.Get != null) && ExitLocationHUD.Get.exitLocationSuccess.Visible);
		RSNGUITools.SetActive(ManaContainer.gameObject, isManaNeeded);
		
		// When mana is hidden, the level and energy containers widen to fill the gap, with
		// different widths for mobile and other devices.
		if (!isManaNeeded)
		{
			LevelContainer.width = DeviceInfo.Get.IsMobile ? 350 : 620;
			EnergyContainer.width = DeviceInfo.Get.IsMobile ? 346 : 560;
		}
	}
}
