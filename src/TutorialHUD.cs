/*
 * Runs an on-screen tutorial one step at a time. Each step draws a dimmed background with a
 * spotlight hole over a target widget, an animated arrow with a text hint, and NPC portraits on
 * sliding platforms with a speech bubble; on Android TV it shows a help frame and forces focus
 * navigation instead of the arrow. ShowTutor takes the next step from PlayerTutorials, caches
 * components in InitTutorialData and starts the step through CheckStartTutorialStep. That method
 * resolves the target rectangle in TryProcessTutorialStep before any mask, arrow or NPC placement
 * reads it. A TUTORIAL_STEP_UPDATE event carrying the current step code runs the OnStepComplete
 * cleanup and CheckStartNextStep, which either starts the following step or finalizes the tutorial
 * and hides.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections;
using evbenia;
using evbenia.plugins;
using player;
using UnityEngine;
using System.Collections.Generic;

public class TutorialHUD : MonoBehaviour {
    /// <summary>
    /// Threshold compared with QuestCharacterData.height: a character whose height is below 1000
    /// sets isGigantNpc in both ShowNpc and SetPositionBubble, which picks the fixed vertical
    /// offset branch and the bubble layout.
    /// </summary>
    private const float StartHeightForHightNpc = 1000f;
    /// <summary>
    /// Default vertical offset added to the platform tween's from and to y in ShowNpc's isGigantNpc
    /// branch; mobile outside the aspect exception uses 198.8 instead, and the aspect exception
    /// uses localY.
    /// </summary>
    private const int Delta = 284;

    /// <summary>
    /// Scale applied to both target width and height by ChangeSizeAndPositionBlockedMask for
    /// several steps; a 120 by 60 rect becomes 180 by 90 and keeps its centre, because x and y hold
    /// the centre.
    /// </summary>
    private const float MultiplyForTarget = 1.5f;

    /// <summary>
    /// SetPositionAndSizeBlockedMask sizes and moves this widget to _currentTargetRect. Its
    /// parent's transform is the space GetRectForTutorTarget converts targets into, and its width
    /// and height set the spotlight scale in SetPositionAndSizeViewMask.
    /// </summary>
    public UIWidget TargetContainer;
    public UISprite TutorialArrow;
    public UILabel TutorialText;

    /// <summary>
    /// Left and right NPC holders; CheckShowTutorialNpc activates one and deactivates the other
    /// from the step's NpcLocation, and ShowNpc rewrites the chosen one's tween endpoints on each
    /// step.
    /// </summary>
    public D2DPlatformCharacter LeftPlatform;
    public D2DPlatformCharacter RightPlatform;
    // The shift each platform's tween got at its last step (x on the start, y on both ends).
    private Vector2 _leftPlatformShift;
    private Vector2 _rightPlatformShift;
    public D2DSpeechBubble SpeechBubble;

    /// <summary>
    /// Full-screen reference widget: its width and height size the collider, the hint text width,
    /// the hole sizes and the spotlight UVs, and its alpha is what _backgroundTween fades.
    /// </summary>
    public UIWidget Background;
    /// <summary>
    /// Texture whose uvRect SetPositionAndSizeViewMask recomputes so that its spot lands on the
    /// current target.
    /// </summary>
    public UITexture faderWithSpot;

    /// <summary>
    /// Side and bottom blockers: their anchors are pushed inward only for point_on_room, and
    /// CheckBlockElementInStep(false) sets them back to 0 when that step ends.
    /// </summary>
    public UIWidget LeftBlockerPart;
    public UIWidget RightBlockerPart;
    public UIWidget BottomBlockerPart;

    public UIButton SkipButton;

    /// <summary>
    /// Android TV replacement for the arrow and hint: CheckShowArrowTutorial shows it, and
    /// SetTVHintPosition anchors it by orientation.
    /// </summary>
    public UIWidget TVHelpFrame;
    public UILabel TVHelpText;

    /// <summary>
    /// Id of the tutorial being shown; it starts as 0. It becomes -1 when a step fails to start or
    /// the tutorial finishes, so a later ShowTutor call with the same id is not refused by its
    /// equality check.
    /// </summary>
    private int _currentTutorialId;
    /// <summary>
    /// Step on screen; CheckStartNextStep replaces it, and it is null once no step remains.
    /// </summary>
    private TutorialStep _currentStep;
    private TweenPosition _arrowTween;
    private TweenAlpha _backgroundTween;
    /// <summary>
    /// Target rectangle in the local space of TargetContainer's parent. Its x and y hold the
    /// target's centre, not its corner; every positioning method here reads it that way.
    /// </summary>
    private Rect _currentTargetRect;

    private D2DPlatformCharacter _currentPlatform;

    /// <summary>
    /// Platform picked by the latest ShowNpc call; it is null until ShowNpc has run at least once.
    /// </summary>
    public D2DPlatformCharacter CurrentPlatform {
        get { return _currentPlatform; }
    }

    /// <summary>
    /// Undoes what TryProcessTutorialStep changed for a finishing step. For the map-pointing steps
    /// it shows the map interface and location button again; for the TV steps it lifts navigation
    /// locks and restores onUp links. Codes not listed need no cleanup.
    /// </summary>
    private void OnStepComplete(TutorialStep step) {
        switch (step.Code) {
            case "point_on_room":
            case "point_on_equipment":
            case "point_on_pvp":
            case "point_on_home_button":
			case "point_on_pvp_shield_shop":
                MapHUD mapHUD = MapHUD.Get;
                // Without a MapHUD the cleanup stops here, and the location button is left as the
                // step set it.
                if (mapHUD == null) {
                    return;
                }
                MapHUD.Get.SetVisibleInterface(true);
                // MapAnchorInZoom may be null; the null-conditional call then skips the button.
                GlobalMap.Get.MapAnchorInZoom?.LocationButton.SetVisible(true);
                break;
            case "point_on_pvp_start_tv":
                RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, false);
                break;

            case "point_on_home_tab_tv":
                break;
            case "point_on_home_upgrade_tv":
                break;
            case "point_on_upgrade_home_infowindow_button_tv":
                HomeWindow homeWindow = HomeWindow.Get;
                if(homeWindow == null) {
                    return;
                }
                // Unblocks the first home tab and makes moving up from it go to the close button.
                FrameSelection tabFrame = homeWindow.tabs.tabs[0].gameObject.GetComponent<FrameSelection>();
                if (tabFrame != null) {
                    tabFrame.BlockNavigation(false);
                    tabFrame.onUp = homeWindow.CloseButton.gameObject;
                }
                FrameSelection upgradeFrame = homeWindow.upgradeButton.GetComponent<FrameSelection>();
                upgradeFrame.BlockNavigation(false);
                // Clears the step name that the point_on_home_tab_tv case stored on the upgrade
                // button's trigger.
                homeWindow.upgradeButton.GetComponent<TutorialOnSelectTrigger>().UpdateTutorialStepName = string.Empty;
                InfoWindow infoWindow = InfoWindow.Get;
                // With no InfoWindow open, only the OK-button unblock is skipped; the home window
                // changes above are already applied.
                if(infoWindow == null) {
                    return;
                }
                if(infoWindow.okButton != null) {
                    infoWindow.okButton.gameObject.GetComponent<FrameSelection>().BlockNavigation(false);
                }
                break;
            case "point_on_card_upgrade_tv":
                HomeWindow homeWindowCard = HomeWindow.Get;
                if (homeWindowCard == null) {
                    return;
                }
                FrameSelection cardTabFrame = homeWindowCard.tabs.tabs[0].gameObject.GetComponent<FrameSelection>();
                if (cardTabFrame != null) {
                    cardTabFrame.BlockNavigation(false);
                    cardTabFrame.onUp = homeWindowCard.CloseButton.gameObject;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts tutorial tutorialId at its next pending step and returns true if that step can be
    /// shown now. Fonts and panel depth are applied before any check, so they change even on a
    /// false return. It returns false when this id is already current, when no step remains, or
    /// when the step's target cannot be resolved. Only on success is the object activated and the
    /// step-update listener added.
    /// </summary>
    public bool ShowTutor(int tutorialId) {
        GameManager.Get.SwitchFonts(gameObject);
        GetComponent<UIPanel>().depth = WindowManager.Get.NextDepth;
        if (_currentTutorialId == tutorialId) {
            return false;
        }

        _currentStep = PlayerTutorials.Instance.GetNextStepForUserTutorial(tutorialId);
        if (_currentStep == null) {
            return false;
        }

        InitTutorialData(tutorialId);
        if (!CheckStartTutorialStep()) {
            return false;
        }

        HelperArrow.StopArrowByName("lockarrow");
        RSNGUITools.SetActive(gameObject, true);
        PlayerTutorials.Instance.CheckStartUserTutorial(tutorialId);
        // This is the only place the listener is added, and Hide is the only place that removes
        // it.
        EventManager.Get.AddListener(EngineEvent.TUTORIAL_STEP_UPDATE, OnTutorialStepUpdate);
        return true;
    }

    /// <summary>
    /// Shows tutorialCode with the overlay pointed at stepCode without going through
    /// CheckStartTutorialStep. No progress is saved, the mask is not sized, the listener is not
    /// added, and the result of TryProcessTutorialStep is ignored. _currentStep still comes from
    /// the player's next step, so the NPC and arrow content belong to that step even if stepCode
    /// names another.
    /// </summary>
    public void DebugShowTutor(string tutorialCode, string stepCode) {
        int tutorialId = TutorialStorage.Get.GetTutorialData(tutorialCode).Id;
        _currentStep = PlayerTutorials.Instance.GetNextStepForUserTutorial(tutorialId);
        GetComponent<UIPanel>().depth = WindowManager.Get.NextDepth;

        InitTutorialData(tutorialId);

        TryProcessTutorialStep(stepCode);
        HelperArrow.StopArrowByName("lockarrow");
        RSNGUITools.SetActive(gameObject, true);
        CheckShowTutorialNpc();
        CheckShowArrowTutorial();
        _isOnePlayAnimation = false;
    }

    /// <summary>
    /// Caches the arrow tween, the background tween and the collider, and sets the per-tutorial
    /// defaults. It must run before CheckStartTutorialStep, which uses all three. The collider
    /// covers the whole background and stays disabled except during point_on_statistic.
    /// </summary>
    private void InitTutorialData(int tutorialId) {
        _currentTutorialId = tutorialId;
        _arrowTween = TutorialArrow.gameObject.GetComponent<TweenPosition>();
        _backgroundTween = Background.gameObject.GetComponent<TweenAlpha>();
        _colliderTutorial = gameObject.GetComponent<BoxCollider>();
        _colliderTutorial.size = new Vector3(Background.width, Background.height, 0);
        _colliderTutorial.enabled = false;
        // Starting width is 15% of the background width; TryProcessTutorialStep overwrites it at
        // once with a height-based width.
        TutorialText.width = (int) (Background.width * 0.15f);

        RSNGUITools.SetActive(SkipButton.gameObject, false);
    }

    /// <summary>
    /// Checks that the UI a step points at is present and in the required state. If so, it stores
    /// the target's rectangle in _currentTargetRect and applies side effects such as hiding map
    /// buttons or locking TV focus. A false return means the step cannot start yet and never
    /// changes _currentTargetRect. A GetIntValue of 0 means no id filter. Several TV and helper
    /// cases return true without setting a rect, which keeps the previous step's rect. Unknown
    /// codes return false.
    /// </summary>
    public bool TryProcessTutorialStep(string stepCode) {
        // Default hint width for every step is 25% of the background height, 270 for a height of
        // 1080; the retry, equipment and pvp cases override it.
        TutorialText.width = (int)(Background.height * 0.25f);
        switch (stepCode) {
            case "point_on_upgrade_window_button":
                if (UpgradeItemWindow.Get == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(UpgradeItemWindow.Get.okButtonTutorRect);
                return true;
            case "point_on_room_reward":
                ExitLocationHUD exitLocationHUD = WindowManager.Get.activeWindow as ExitLocationHUD;
                if (exitLocationHUD == null) {
                    return false;
                }

                // A value of 0 accepts any quest; otherwise the exit window must belong to that
                // quest id.
                if (_currentStep.GetIntValue() != 0 && _currentStep.GetIntValue() != exitLocationHUD.GetQuestId()) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(exitLocationHUD.btnGetReward);
                return true;
            case "point_on_room":
                // Only with no window open, so the map itself is what the player sees.
                if (WindowManager.Get.activeWindow != null) {
                    return false;
                }

                GlobalMapScreen globalMapScreen = ScreenManager.Get.globalMapScreen;
                if (globalMapScreen == null) {
                    return false;
                }

                MapAnchor mapAnchor = globalMapScreen.GetMapComponent().MapAnchorInZoom;
                if (mapAnchor == null) {
                    return false;
                }

                if (_currentStep.GetIntValue() != 0 && mapAnchor.LocationData.id != _currentStep.GetIntValue()) {
                    return false;
                }

                // For tutorial id 14 only, the zoomed location must have quest data and that quest
                // must pass IsQuestNormal; otherwise IsNeedShowTutorialFarm is cleared and the
                // step does not start.
                if (_currentTutorialId == 14) {
                    QuestData questData = mapAnchor.LocationButton.QuestData;
                    if (questData == null) {
                        return false;
                    }

                    if (!PlayerQuest.Instance.IsQuestNormal(questData.id)) {
                        PlayerTutorials.Instance.IsNeedShowTutorialFarm = false;
                        return false;
                    }
                }
                
                // Stored for CheckBlockElementInStep, which blocks every location except this one;
                // a step value of 0 uses the zoomed location's id.
                if (_currentStep.GetIntValue() != 0) {
                    _locationIdForTutorial = _currentStep.GetIntValue();
                } else {
                    _locationIdForTutorial = mapAnchor.LocationData.id;
                }

                UIRect uiRect = mapAnchor.LocationButton.btnEnter.GetComponent<UIWidget>();
                _currentTargetRect = GetRectForTutorTarget(uiRect);
                // OnStepComplete shows the map interface again when this step finishes.
                MapHUD.Get.SetVisibleInterface(false);
                return true;
            case "point_on_start_button":
                EnterLocationHUD enterLocationHUD = WindowManager.Get.activeWindow as EnterLocationHUD;
                if (enterLocationHUD == null) {
                    return false;
                }

                UISprite btnPlay = enterLocationHUD.enterLocationEnterExitButtons.btnPlay;
                // While the play button is inactive, the step waits.
                if (!btnPlay.gameObject.activeSelf) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(btnPlay);
                return true;
            case "point_on_retry_button":
                RunWndSimple runWndSimple = WindowManager.Get.activeWindow as RunWndSimple;
                if (runWndSimple == null) {
                    return false;
                }

                _currentTargetRect = GetRectForTutorTarget(runWndSimple.buttonRetry);
                TutorialText.width = (int) (Background.height * 0.4f);
                return true;
            case "point_on_collection":
                EnterLocationHUD locationHUD = WindowManager.Get.activeWindow as EnterLocationHUD;
                if (locationHUD == null) {
                    return false;
                }
                EnterLocationLocked locked = locationHUD.enterLocationLocked;
                // Both a COLLECTION_CHARGE slot and a button rect for it are required before the
                // step can point there.
                if (locked.GetSlotByConditionType(QuestConditionData.QuestConditionType.COLLECTION_CHARGE) == null) {
                    return false;
                }
                UIRect rectButtonSlotByType = locked.GetRectButtonSlotByType(QuestConditionData.QuestConditionType.COLLECTION_CHARGE);

                if (rectButtonSlotByType == null) {
                    return false;
                }

                _currentTargetRect = GetRectForTutorTarget(rectButtonSlotByType);
                return true;
            case "point_on_collection_charge":
                CollectionWindow collectionWindow = WindowManager.Get.activeWindow as CollectionWindow;
                if (collectionWindow == null) {
                    return false;
                }

                // A nonzero value requires the window to show that set and the set to be
                // chargeable.
                if (_currentStep.GetIntValue() != 0 && _currentStep.GetIntValue() != collectionWindow.GetCurrentSetId()) {
                    return false;
                }

                if (_currentStep.GetIntValue() != 0 && !PlayerCollections.Get.IsChargable(_currentStep.GetIntValue())) {
                    return false;
                }

                UIRect chargeButton = collectionWindow.bottomPanel.chargeButton.GetComponent<UISprite>();
                _currentTargetRect = GetRectForTutorTarget(chargeButton);
                return true;
            case "point_on_clothes":
                CollectionWindow collection = WindowManager.Get.activeWindow as CollectionWindow;
                // Windows are tried in order. The collection window points at its close button.
                // The enter-location window points at its back button, but only when an ARTIKUL
                // slot matches the step value and the button is active. The equipment window
                // points at its exit button. Any other state returns false.
                if (collection != null) {
                    _currentTargetRect = GetRectForTutorTarget(collection.GetRectForCloseButton());
                    return true;
                }
                EnterLocationHUD enterLocationHud = WindowManager.Get.activeWindow as EnterLocationHUD;
                if (enterLocationHud != null) {
                    EnterLocationLocked locked2 = enterLocationHud.enterLocationLocked;
                    EnterLocationScrollElement slotByConditionType = locked2.GetSlotByConditionType(QuestConditionData.QuestConditionType.ARTIKUL);
                    if (slotByConditionType == null) {
                        return false;
                    }
                    if (_currentStep.GetIntValue() != 0 && _currentStep.GetIntValue() != slotByConditionType.artikulId) {
                        return false;
                    }
                    UISprite el = enterLocationHud.enterLocationEnterExitButtons.btnBack;
                    if (!el.gameObject.activeSelf) {
                        return false;
                    }
                    _currentTargetRect = GetRectForTutorTarget(enterLocationHud.enterLocationEnterExitButtons.btnBack);
                    return true;
                }
                EquipmentWindow equipmentWindow = EquipmentWindow.Get;
                if (equipmentWindow != null) {
                    // Tutorial 11 at step 100 does not point at the equipment exit.
                    if (_currentTutorialId == 11 && _currentStep.Step == 100) {
                        return false;
                    }

                    _currentTargetRect = GetRectForTutorTarget(equipmentWindow.buttonExit);
                    return true;
                }
                return false;
            case "point_on_switch_forward":
                ExitLocationHUD hud = WindowManager.Get.activeWindow as ExitLocationHUD;
                if (hud == null) {
                    return false;
                }
                // Not shown once the result already has 3 or more stars.
                if (PlayerLevelInfo.Get.GetResultScore().StarCount >= 3) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(hud.GetRectArrowRight());
                return true;
            case "point_on_statistic":
                ExitLocationHUD locationHud = WindowManager.Get.activeWindow as ExitLocationHUD;
                if (locationHud == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(locationHud.GetRectStatisticElement());
                return true;
            case "point_on_equipment":
                if (WindowManager.Get.activeWindow != null) {
                    return false;
                }

                MapHUD map = MapHUD.Get;
                if (map == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(map.GetRectButtonEquipment());
                TutorialText.width = (int)(Background.height * 0.2f);
                // The equipment button widget is passed along with false; OnStepComplete later
                // calls SetVisibleInterface(true) to restore the map interface.
                MapHUD.Get.SetVisibleInterface(false, MapHUD.Get.EquipmentButtonWidget);
                GlobalMap.Get.MapAnchorInZoom?.LocationButton.SetVisible(false);
                return true;
            case "point_on_tab_equipment":
                EquipmentWindow equip = WindowManager.Get.activeWindow as EquipmentWindow;
                if (equip == null) {
                    return false;
                }

                // The target is the TabIcon child of the second equipment tab.
                Transform tab = equip.tabs.tabs[1].gameObject.transform.FindChild("TabIcon");
                UIWidget uiWidget = tab.gameObject.GetComponent<UIWidget>();
                _currentTargetRect = GetRectForTutorTarget(uiWidget);
                return true;
            case "point_on_element_equipment":
                EquipmentWindow equipment = WindowManager.Get.activeWindow as EquipmentWindow;
                if (equipment == null) {
                    return false;
                }
                UIRect rectScrollElement = equipment.picker.GetRectScrollElement(_currentStep.GetIntValue(), false);
                if (rectScrollElement == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(rectScrollElement);
                return true;
            case "point_on_button_buy_life":
                MiniShop miniShop = WindowManager.Get.activeWindow as MiniShop;
                if (miniShop == null) {
                    return false;
                }
                // Offered only when energy is exactly 0.
                if (PlayerSkills.Get.Energy != 0) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(miniShop.GetRectButtonBuyLife());
                return true;
            case "point_on_pvp":
                MapHUD mapHUD = MapHUD.Get;
                if (mapHUD == null) {
                    return false;
                }
                if (WindowManager.Get.activeWindow != null) {
                    return false;
                }
                TutorialText.width = (int)(Background.width * 0.12f);
                _currentTargetRect = GetRectForTutorTarget(mapHUD.buttonPvp);
                MapHUD.Get.SetVisibleInterface(false, MapHUD.Get.PVPButtonWidget);
                MapHUD.Get.CheckShowInterfaces();
                GlobalMap.Get.MapAnchorInZoom?.LocationButton.SetVisible(false);
                return true;
            case "point_on_start_battle":
                RatingPVPWindow ratingPvPWindow = RatingPVPWindow.Get;
                if (ratingPvPWindow == null) {
                    return false;
                }

                _currentTargetRect = GetRectForTutorTarget(ratingPvPWindow.robButton);
                return true;
            case "point_on_pvp_start_tv":
            case "point_on_pvp_start":
                EnterPVPWindow enterPvPWindow = EnterPVPWindow.Get;
                if (enterPvPWindow == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(enterPvPWindow.startButtonWidget);
                // TV only: focus is moved and locked by a coroutine started on GameManager.
                // ShowTutor activates this object only after the step is processed, so a coroutine
                // owned by this component could not start at this point.
                if (DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(BlockSelection(enterPvPWindow.startButtonWidget.gameObject));
                }
                return true;
            // Opens a window instead of pointing: the name-entry window when
            // IsNamePlayerChangeForPvP is false, otherwise EnterPVPWindow. No rect is set.
            case "show_enter_pvp_window_tv":
                if (!player.Player.Get.IsNamePlayerChangeForPvP()) {
                    EnterPvPNameWindow.ShowWindow();
                } else {
                    EnterPVPWindow.ShowWindow(0);
                }
                return true;
            case "point_on_home_button":
                MapHUD home = MapHUD.Get;
                if (home == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(home.buttonHome);
                MapHUD.Get.SetVisibleInterface(false, MapHUD.Get.HomeButtonWidget);
                MapHUD.Get.CheckShowInterfaces();
                GlobalMap.Get.MapAnchorInZoom?.LocationButton.SetVisible(false);
                return true;
            case "point_on_upgrade_button":
                HomeWindow window = HomeWindow.Get;
                if (window == null) {
                    return false;
                }
                // Both platform tweens run for 2 seconds from this step on; nothing in this class
                // sets the duration back.
                RightPlatform.platformTweener.duration = 2f;
                LeftPlatform.platformTweener.duration = 2f;
                _currentTargetRect = GetRectForTutorTarget(window.upgradeButtonArea);
                return true;
            case "point_on_home_tab":
                HomeWindow homeWindow = HomeWindow.Get;
                if (homeWindow == null) {
                    return false;
                }
                EquipmentTab tab1 = homeWindow.tabs.tabs[0];
                if (tab1 == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(tab1.GetComponent<UIWidget>());
                // On TV the first tab gets DOWN as its direction and is selected after the
                // coroutine's delay.
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(SetDirection(tab1.gameObject, FrameDirection.DOWN));
                }
                return true;
            case "point_on_open_menu_home_tv":
                if (MapHUD.Get == null) {
                    return false;
                }
                return true;
            case "point_on_menu_home_button_tv":
                MapMenu mapMenu = MapMenu.Get;
                if (mapMenu == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(mapMenu.buttonHome.GetComponent<UIWidget>());
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(BlockSelection(mapMenu.buttonHome.gameObject));
                }
                return true;
            case "point_on_home_tab_tv":
                HomeWindow homeWindowTV = HomeWindow.Get;
                if (homeWindowTV == null) {
                    return false;
                }
                EquipmentTab tabTV = homeWindowTV.tabs.tabs[0];
                if (tabTV == null) {
                    return false;
                }
                MapMenu mapMenu1 = MapMenu.Get;
                if (mapMenu1 != null) {
                    mapMenu1.buttonHome.GetComponent<FrameSelection>().BlockNavigation(false);
                }
                // Stores this step code on the upgrade button's trigger; OnStepComplete for
                // point_on_upgrade_home_infowindow_button_tv clears it.
                homeWindowTV.upgradeButton.GetComponent<TutorialOnSelectTrigger>().UpdateTutorialStepName = "point_on_home_tab_tv";
                _currentTargetRect = GetRectForTutorTarget(tabTV.GetComponent<UISprite>());
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(SetDirection(tabTV.gameObject, FrameDirection.LEFT));
                }
                return true;
            case "point_on_home_upgrade_tv":
                HomeWindow homeWindowUpgrade = HomeWindow.Get;
                if (homeWindowUpgrade == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(homeWindowUpgrade.upgradeButtonArea);
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(BlockSelection(homeWindowUpgrade.upgradeButton.gameObject));
                }
                return true;
            case "point_on_upgrade_home_infowindow_button_tv":
                InfoWindow infoWindow = InfoWindow.Get;
                if (infoWindow == null) {
                    return false;
                }
                UIButton okButton = infoWindow.okButton;
                if (okButton == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(infoWindow.okButton.GetComponent<UISprite>());
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(BlockSelection(infoWindow.okButton.gameObject));
                }
                return true;
            // Has no target of its own: it plays the fade if it has not played yet for this step
            // and recomputes the spotlight from the rect kept from the previous step.
            case "point_on_card_upgrade_tv":
                PlayBackgroundTween();
                SetPositionAndSizeViewMask();
                return true;
            case "point_on_home_close_tv":
            case "point_on_home_close_button":
                HomeWindow homeWindowClose = HomeWindow.Get;
                if (homeWindowClose == null) {
                    return false;
                }
                UISprite closeButton = homeWindowClose.CloseButton;
                if (closeButton == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(closeButton);
                if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
                    GameManager.Get.StartCoroutine(BlockSelection(closeButton.gameObject));
                }
                return true;
            case "point_on_card_upgrade":
                HomeWindow window1 = HomeWindow.Get;
                if (window1 == null) {
                    return false;
                }
                UIRect hardCodedCardPosition = window1.GetHardCodedCardPosition();
                if (hardCodedCardPosition == null) {
                    return false;
                }
                RightPlatform.platformTweener.duration = 2f;
                LeftPlatform.platformTweener.duration = 2f;
                _currentTargetRect = GetRectForTutorTarget(hardCodedCardPosition);
                return true;
            case "point_on_find_level_element":
                if (EnterLocationHUD.Get == null) {
                    return false;
                }
                EnterLocationOpened enterLocationOpened = EnterLocationHUD.Get.enterLocationOpened;
                UIRect rectScrollElement1 = enterLocationOpened.canFindScroll.GetRectScrollElement(_currentStep.GetIntValue());
                if (rectScrollElement1 == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(rectScrollElement1);
                return true;
            case "point_on_found_level_element":
                if (ExitLocationHUD.Get == null) {
                    return false;
                }
                ExitLocationResult exitLocationResult = ExitLocationHUD.Get.exitLocationResult;
                UIRect rectAndMoveScrollElement = exitLocationResult.rewardScroll.GetRectAndMoveScrollElement(_currentStep.GetIntValue());
                if (rectAndMoveScrollElement == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(rectAndMoveScrollElement);
                return true;
            case "point_on_meta_quest_plane":
                if (WindowManager.Get.activeWindow != null) {
                    return false;
                }
                MapHUD mapHUD1 = MapHUD.Get;
                if (mapHUD1 == null || mapHUD1.mapQuestPanel == null) {
                    return false;
                }
                UIRect rectMetaQuest = mapHUD1.mapQuestPanel.GetMetaQuestRectAndMoveScroll(_currentStep.GetIntValue());
                if (rectMetaQuest == null) {
                    return false;
                }
                _currentTargetRect = GetRectForTutorTarget(rectMetaQuest);
                return true;
            // The TV variant needs no checks and keeps the previous rect;
            // ChangeSizeAndPositionBlockedMask then sets that rect's size to 0.
            case "point_on_pvp_shield_shop_tv":
                return true;
		    case "point_on_pvp_shield_shop":
			    if (WindowManager.Get.activeWindow != null) {
				    return false;
			    }
			    MapHUD mapHUDShield = MapHUD.Get;
			    if (mapHUDShield == null) {
				    return false;
			    }
			    UIRect rectShieldShop = mapHUDShield.GetRectButtonShieldShop();
			    if (rectShieldShop == null) {
				    return false;
			    }
			    _currentTargetRect = GetRectForTutorTarget(rectShieldShop);
			    // Passes the MapTopPanel's topPanel to SetVisibleInterface and re-runs
			    // CheckShowInterfaces; OnStepComplete restores the interface.
			    mapHUDShield.SetVisibleInterface(false, mapHUDShield.GetComponent<MapTopPanel>().topPanel);
			    MapHUD.Get.CheckShowInterfaces();
			    GlobalMap.Get.MapAnchorInZoom?.LocationButton.SetVisible(false);
			    return true;
            // These TV steps only need the map with no window open; the target is a fixed 100 by
            // 100 rect centred at 100,100.
            case "map_menu_enter":
            case "find_free_place":
                if(WindowManager.Get.activeWindow != null) {
		            return false;
	            }
                MapHUD mapHud = MapHUD.Get;
	            if(mapHud == null) {
	                return false;
	            }
                _currentTargetRect = new Rect(100, 100, 100, 100);
                return true;
            case "enter_equipment":
                // MapMenu must be the active window. Moving left from home leads to the equip
                // button, the home button is disabled, and navigation is locked on equip.
                if(WindowManager.Get.activeWindow == null || WindowManager.Get.activeWindow != MapMenu.Get) {
                    return false;
                }
                MapMenu menu = MapMenu.Get;
                FrameSelection frameHome = menu.buttonHome.GetComponent<FrameSelection>();
                frameHome.OnLEFT(menu.buttonEquip.gameObject);
                menu.buttonHome.GetComponent<UIButton>().isEnabled = false;
                FrameSelection frameEquip = menu.buttonEquip.GetComponent<FrameSelection>();
                frameEquip.BlockNavigation(true);
                _currentTargetRect = new Rect(100, 100, 100, 100);
                return true;
            case "select_weapon_tab":
                // Wires moving right from the weapon tab to the skins tab.
                if(WindowManager.Get.activeWindow == null || WindowManager.Get.activeWindow != EquipmentWindow.Get) {
                    return false;
                }
                FrameSelection frameWeapon = EquipmentWindow.Get.tabs.tabs[0].GetComponent<FrameSelection>();
                FrameSelection frameSkins = EquipmentWindow.Get.tabs.tabs[1].GetComponent<FrameSelection>();
                frameWeapon.OnRIGHT(frameSkins.gameObject);
                _currentTargetRect = new Rect(100, 100, 100, 100);
                return true;
            // Leaves _currentTargetRect unchanged and only wires moving down from the skins tab to
            // the topmost scroll item.
            case "select_first_sword":
                if(WindowManager.Get.activeWindow == null || WindowManager.Get.activeWindow != EquipmentWindow.Get) {
                    return false;
                }
                FrameSelection frameWeaponSkins = EquipmentWindow.Get.tabs.tabs[1].GetComponent<FrameSelection>();
                EquipScrollItem topScrollItem = EquipmentWindow.Get.GetTopmostScrollItemsContainer();
                frameWeaponSkins.OnDOWN(topScrollItem.gameObject);
                return true;
            case "upgrade_sword":
                if(WindowManager.Get.activeWindow == null || WindowManager.Get.activeWindow != EquipmentWindow.Get) {
                    return false;
                }
                FrameSelection upgrade = EquipmentWindow.Get.GetTopmostScrollItemsContainer().GetComponent<FrameSelection>();
                upgrade.BlockNavigation(true);
                return true;
            // Builds an upward chain from the scroll item to the skins tab to the exit button,
            // then locks navigation on the exit button.
            case "exit_equipment":
                if(WindowManager.Get.activeWindow == null || WindowManager.Get.activeWindow != EquipmentWindow.Get) {
                    return false;
                }
                FrameSelection pointOnClose = EquipmentWindow.Get.buttonExit.GetComponent<FrameSelection>();
                FrameSelection pointSkin = EquipmentWindow.Get.tabs.tabs[1].GetComponent<FrameSelection>();
                FrameSelection pointUpgrade = EquipmentWindow.Get.GetTopmostScrollItemsContainer().GetComponent<FrameSelection>();
                pointUpgrade.OnUP(pointSkin.gameObject);
                pointSkin.OnUP(pointOnClose.gameObject);
                pointOnClose.BlockNavigation(true);
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Turns global FrameSelection off and applies the direction to the first FrameSelection found
    /// in target or its children, inactive ones included. It then waits half a second, makes that
    /// frame UICamera's selection if it is not already, and turns selection back on.
    /// </summary>
    IEnumerator SetDirection(GameObject target, FrameDirection direction) {
        FrameSelection.enableSelection = false;
        var frame = target.GetComponentsInChildren<FrameSelection>(true)[0];
        frame.SetDirection(direction);
        yield return new WaitForSeconds(0.5f);
        if(UICamera.selectedObject != frame.gameObject) {
            UICamera.selectedObject = frame.gameObject;
        }
        FrameSelection.enableSelection = true;
    }
    
    /// <summary>
    /// Same pattern as SetDirection, but it locks or unlocks navigation on the frame instead. After
    /// the delay it also plays the background fade and computes the spotlight, which is how TV
    /// pointing steps get their mask.
    /// </summary>
    IEnumerator BlockSelection(GameObject target, bool block = true) {
        FrameSelection.enableSelection = false;
        var frame = target.GetComponentsInChildren<FrameSelection>(true)[0];
        frame.BlockNavigation(block);
        yield return new WaitForSeconds(0.5f);
        if(UICamera.selectedObject != frame.gameObject) {
            UICamera.selectedObject = frame.gameObject;
        }

        PlayBackgroundTween();
        SetPositionAndSizeViewMask();

        FrameSelection.enableSelection = true;
    }

    /// <summary>
    /// Adjusts _currentTargetRect per step after the arrow has been placed, then applies it to
    /// TargetContainer again. Sizes taken from Background.height keep the hole in proportion to
    /// screen height. Codes not listed keep the rect as TryProcessTutorialStep produced it.
    /// </summary>
    private void ChangeSizeAndPositionBlockedMask(string stepCode) {
        float size;
        switch (stepCode) {
            case "point_on_element_equipment":
            case "point_on_statistic":
            case "point_on_switch_forward":
                _currentTargetRect.width *= MultiplyForTarget;
                _currentTargetRect.height *= MultiplyForTarget;
                break;
            case "point_on_room_reward":
                // Mobile uses a 40% square moved down by 29, 432 for a height of 1080; other
                // devices use 29% with no shift.
                if (DeviceInfo.Get.IsMobile) {
                    size = Background.height * 0.4f;
                    _currentTargetRect.y += -29f;
                } else {
                    size = Background.height * 0.29f;
                }
                _currentTargetRect.width = size;
                _currentTargetRect.height = size;
                break;
            case "point_on_room":
                // The hole is a square of 85% of the height at y 0, 918 for a height of 1080. The
                // bottom blocker is raised by 120, and the side blockers move in by 220 on mobile
                // or 440 otherwise.
                _currentTargetRect.y = 0;
                size = Background.height * 0.85f;
                _currentTargetRect.width = (int)size;
                _currentTargetRect.height = (int)size;
                {
                    BottomBlockerPart.topAnchor.absolute = 120;
                    if (DeviceInfo.Get.IsMobile) {
                        LeftBlockerPart.rightAnchor.absolute = 220;
                        RightBlockerPart.leftAnchor.absolute = -220;
                    } else {
                        LeftBlockerPart.rightAnchor.absolute = 440;
                        RightBlockerPart.leftAnchor.absolute = -440;
                    }
                    break;
                }
            case "point_on_collection":
                _currentTargetRect.y = -40f;
                size = Background.height * 0.4f;
                _currentTargetRect.width = (int)size;
                _currentTargetRect.height = (int)size;
                break;
            case "point_on_tab_equipment":
                // Doubles the tab icon rect, 64 by 64 becoming 128 by 128.
                _currentTargetRect.width *= 2;
                _currentTargetRect.height *= 2;
                break;
            case "point_on_collection_charge":
                // Moves the rect up by 16, and right by 15 on mobile, then scales it by 1.5.
                _currentTargetRect.y += 16f;
                if (DeviceInfo.Get.IsMobile) {
                    _currentTargetRect.x += 15f;
                }
                _currentTargetRect.width *= MultiplyForTarget;
                _currentTargetRect.height *= MultiplyForTarget;
                break;
            case "point_on_start_button":
                _currentTargetRect.y += -13f;
                if (DeviceInfo.Get.IsMobile) {
                    size = Background.height * 0.34f;
                } else {
                    size = Background.height * 0.27f;
                }
                _currentTargetRect.width = size;
                _currentTargetRect.height = size;
                break;
            case "point_on_clothes":
                // A fixed square on the enter-location window; elsewhere the button rect scaled by
                // 1.5.
                if (WindowManager.Get.activeWindow as EnterLocationHUD != null) {
                    if (DeviceInfo.Get.IsMobile) {
                        size = Background.height * 0.38f;
                    } else {
                        size = Background.height * 0.27f;
                    }
                    _currentTargetRect.width = size;
                    _currentTargetRect.height = size;
                } else {
                    _currentTargetRect.width *= MultiplyForTarget;
                    _currentTargetRect.height *= MultiplyForTarget;
                }
                break;
            case "point_on_equipment":
                // Moves the rect left by 32 and makes it a square of 37% of the height on mobile
                // or 23% otherwise.
                _currentTargetRect.x += -32f;
                if (DeviceInfo.Get.IsMobile) {
                    size = Background.height * 0.37f;
                } else {
                    size = Background.height * 0.23f;
                }
                _currentTargetRect.width = size;
                _currentTargetRect.height = size;
                break;
            case "point_on_retry_button":
                // Mobile scales the retry button by 1.5; other devices use a fixed 36% square.
                if (DeviceInfo.Get.IsMobile) {
                    _currentTargetRect.width *= MultiplyForTarget;
                    _currentTargetRect.height *= MultiplyForTarget;
                } else {
                    size = Background.height * 0.36f;
                    _currentTargetRect.width = size;
                    _currentTargetRect.height = size;
                }
                break;
			case "point_on_pvp_shield_shop_tv":
		    case "point_on_pvp_shield_shop":
	        case "point_on_found_level_element":
            case "point_on_find_level_element":
                // These steps end with a zero-size rect, while the arrow keeps the position
                // computed from the rect before this change.
                _currentTargetRect.width = 0;
                _currentTargetRect.height = 0;
                break;
        }
        // Runs for every code, so even unlisted steps get the mask placed again.
        SetPositionAndSizeBlockedMask();
    }

    /// <summary>
    /// Starts _currentStep. If its target cannot be resolved, _currentTutorialId becomes -1 and
    /// nothing else runs. Otherwise progress is saved before any visuals: the shield check,
    /// UpdateUserTutorial and the optional server event. The mask is then placed from the raw rect,
    /// blocks are applied, the fade is prepared, and the NPC and arrow are positioned. Only after
    /// that does ChangeSizeAndPositionBlockedMask resize the rect and move the mask again, so the
    /// arrow does not follow those resizes.
    /// </summary>
    private bool CheckStartTutorialStep() {
        if (!TryProcessTutorialStep(_currentStep.Code)) {
            _currentTutorialId = -1;
            return false;
        }
        PlayerTutorials.Instance.CheckApplyShieldByTutorialStart(_currentTutorialId);
        PlayerTutorials.Instance.UpdateUserTutorial(_currentTutorialId, _currentStep.Step);
        CheckSendStatisticOnServer();
        SetPositionAndSizeBlockedMask();
        CheckBlockElementInStep(true);
        CheckSetStateMask();
        CheckShowTutorialNpc();
        CheckShowArrowTutorial();
        // Lets PlayBackgroundTween run once for this step.
        _isOnePlayAnimation = false;
        ChangeSizeAndPositionBlockedMask(_currentStep.Code);
        return true;
    }

    /// <summary>
    /// Fades Background from 0.01 to the alpha chosen in CheckSetStateMask, at most once per step,
    /// because the flag is only cleared when a step starts. It is public; inside this class,
    /// BlockSelection and the point_on_card_upgrade_tv case call it.
    /// </summary>
    public void PlayBackgroundTween() {
        if (_isOnePlayAnimation) {
            return;
        }
        _backgroundTween.enabled = true;
        _backgroundTween.ResetToBeginning();
        _backgroundTween.PlayForward();
        _isOnePlayAnimation = true;
    }

    /// <summary>
    /// Only steps flagged IsNeedSaveOnServer are reported, with the tutorial id and the step
    /// number.
    /// </summary>
    private void CheckSendStatisticOnServer() {
        if (!_currentStep.IsNeedSaveOnServer()) {
            return;
        }
        OfflineNetworkEventManager.Get.TutorialStep(_currentTutorialId, _currentStep.Step);
    }

    /// <summary>
    /// Shows the map interface again; called from CheckBlockElementInStep, which sets
    /// IsNeedShowTutorialFarm to true just before.
    /// </summary>
    private void ShowMapScreenInterface() {
        if (!PlayerTutorials.Instance.IsNeedShowTutorialFarm) {
            return;
        }

        if (MapHUD.Get == null) {
            return;
        }
        MapHUD.Get.SetVisibleInterface(true);
    }

    #region in_game_action
    /// <summary>
    /// Locks UI around a step when isStart is true and releases it when false. It switches on
    /// _currentStep.Code, so the release call must come before _currentStep is replaced, as in
    /// CheckStartNextStep. point_on_room blocks all locations but one, point_on_switch_forward
    /// stops auto scroll, point_on_statistic enables the full-screen collider, and
    /// point_on_element_equipment disables the picker scroll.
    /// </summary>
    private void CheckBlockElementInStep(bool isStart) {
        switch (_currentStep.Code) {
            case "point_on_room":
                GlobalMapScreen globalMapScreen = ScreenManager.Get.globalMapScreen;
                if (globalMapScreen == null) {
                    return;
                }
                if (isStart) {
                    globalMapScreen.BlockButOneLocation(_locationIdForTutorial);
                } else {
                    // Ending point_on_room restores the map interface, unlocks locations and sets
                    // the blocker anchors back to 0.
                    PlayerTutorials.Instance.IsNeedShowTutorialFarm = true;
                    ShowMapScreenInterface();
                    globalMapScreen.Unlock();
                    LeftBlockerPart.rightAnchor.absolute = 0;
                    BottomBlockerPart.topAnchor.absolute = 0;
                    RightBlockerPart.leftAnchor.absolute = 0;
                }
                break;
            case "point_on_switch_forward":
                ExitLocationHUD exitLocationHUD = WindowManager.Get.activeWindow as ExitLocationHUD;
                if (exitLocationHUD == null) {
                    return;
                }
                exitLocationHUD.backgroundTouchCatcher.IsBlockAutoScroll = isStart;
                break;
            case "point_on_statistic":
                _colliderTutorial.enabled = isStart;
                break;
            case "point_on_element_equipment":
                EquipmentWindow window = WindowManager.Get.activeWindow as EquipmentWindow;
                if (window == null) {
                    return;
                }
                window.SetEnabledScroll(!isStart);
                break;
        }
    }
    #endregion

    /// <summary>
    /// The background starts at alpha 0.01 at once. Mask 1 makes the fade target 0.7, and any other
    /// Mask value keeps it at 0.01. The tween stays disabled until PlayBackgroundTween enables it.
    /// </summary>
    private void CheckSetStateMask() {
        Background.alpha = 0.01f;
        float toAlpha;
        if (_currentStep.Mask == 1) {
            toAlpha = 0.7f;
        } else {
            toAlpha = 0.01f;
        }
        _backgroundTween.enabled = false;
        _backgroundTween.from = 0.01f;
        _backgroundTween.to = toAlpha;
    }

    private void SetEnabledArrowTutorial(bool isEnabled) {
        RSNGUITools.SetActive(TutorialArrow.gameObject, isEnabled);
        RSNGUITools.SetActive(TutorialText.gameObject, isEnabled);
    }

    /// <summary>
    /// On TV the arrow is never shown: the help frame is used instead and placed by
    /// PointOrientation. Elsewhere a Point of 0 hides the arrow and text; otherwise the localized
    /// PointText is set before the arrow and hint are positioned.
    /// </summary>
    private void CheckShowArrowTutorial() {
        if (DeviceInfo.Get.IsAndroidTV) {
            SetEnabledArrowTutorial(false);
            ShowTVHintFrame();
            SetTVHintPosition(_currentStep.PointOrientation);
            return;
        }
        if (_currentStep.Point == 0) {
            SetEnabledArrowTutorial(false);
            return;
        }
        TutorialText.text = LocalizationStorage.text(_currentStep.PointText);
        SetPositionArrowAndHint(_currentStep.PointOrientation);
        SetEnabledArrowTutorial(true);
    }

    private void ShowTVHintFrame() {
        // The frame is visible only when Point is nonzero, though its text is always set. The
        // MapHUD help frame stays off until Hide turns it back on.
        var isShowHint = _currentStep.Point != 0;
        RSNGUITools.SetActive(TVHelpFrame.gameObject, isShowHint);
        TVHelpText.text = LocalizationStorage.text(_currentStep.PointText);
        if (MapHUD.Get != null) {
            MapHUD.Get.SetEnableHelpFrame(false);
        }
    }

    private void HideAllNpc() {
        RSNGUITools.SetActive(LeftPlatform.gameObject, false);
        RSNGUITools.SetActive(RightPlatform.gameObject, false);
        RSNGUITools.SetActive(SpeechBubble.gameObject, false);
    }
    
    /// <summary>
    /// An NpcId of 0 hides both platforms and the bubble; otherwise the side and layout come from
    /// NpcLocation.
    /// </summary>
    private void CheckShowTutorialNpc() {
        if (_currentStep.NpcId == 0) {
            HideAllNpc();
            return;
        }
        // NpcLocation 9 or 7 picks the left platform, and 7 or 5 picks the half-image bottom
        // layout. So 7 is left and bottom, 5 is right and bottom, 9 is left and full, and any
        // other value is right and full.
        isNpcOnLeftSide = _currentStep.NpcLocation == 9 || _currentStep.NpcLocation == 7;
        isNpcBottom = _currentStep.NpcLocation == 7 || _currentStep.NpcLocation == 5;
        RSNGUITools.SetActive(LeftPlatform.gameObject, isNpcOnLeftSide);
        RSNGUITools.SetActive(RightPlatform.gameObject, !isNpcOnLeftSide);
        RSNGUITools.SetActive(SpeechBubble.gameObject, true);
        ShowNpc(_currentStep.NpcId, isNpcOnLeftSide, isNpcBottom);
    }

    /// <summary>
    /// Kept for SetPositionBubble, which lays out the bubble for the same side and layout.
    /// </summary>
    private bool isNpcOnLeftSide;
    private bool isNpcBottom;

    private BoxCollider _colliderTutorial;
    /// <summary>
    /// True once the background fade has played for the current step.
    /// </summary>
    private bool _isOnePlayAnimation;
    /// <summary>
    /// Location left open during point_on_room; TryProcessTutorialStep sets it.
    /// </summary>
    private int _locationIdForTutorial;

    /// <summary>
    /// The event data is the finished step's code. Events for any other code are ignored, so only
    /// the step on screen can advance.
    /// </summary>
    private void OnTutorialStepUpdate(EngineEvent eventsType, EventData parametrs) {
        string stepCode = (string) parametrs.Data;
        if (stepCode != _currentStep.Code) {
            return;
        }
        if (_currentStep != null) {
            OnStepComplete(_currentStep);
        }
        CheckStartNextStep();
    }

	/// <summary>
	/// Releases the current step's blocks, then asks PlayerTutorials for the step after savedStep.
	/// With no step left, the overlay hides, the tutorial is finalized and the id is cleared. If
	/// the next step cannot start, the overlay hides and the listener is removed;
	/// CheckStartTutorialStep has already set the id to -1, so ShowTutor can start this tutorial
	/// again later.
	/// </summary>
	private void CheckStartNextStep() {
        CheckBlockElementInStep(false);
        int savedStep = _currentStep.Step;
        _currentStep = PlayerTutorials.Instance.GetNextStepTutorial(_currentTutorialId, savedStep);
        if (_currentStep == null) {
            Hide();
            PlayerTutorials.Instance.FinalizeTutorial(_currentTutorialId);
            _currentTutorialId = -1;
            return;
        }
        if (!CheckStartTutorialStep()) {
            Hide();
        }
    }

    /// <summary>
    /// Stops the arrow tween, deactivates the overlay, drops the event listener, and lets MapHUD
    /// re-check its interfaces and re-enable its help frame. It does not reset _currentTutorialId
    /// or _currentStep.
    /// </summary>
    public void Hide() {
        SetEnableTweenArrow(false);
        RSNGUITools.SetActive(gameObject, false);
        EventManager.Get.RemoveListener(EngineEvent.TUTORIAL_STEP_UPDATE, OnTutorialStepUpdate);
        if (MapHUD.Get != null) {
            MapHUD.Get.CheckShowInterfaces();
            MapHUD.Get.SetEnableHelpFrame(true);
        }
    }

    /// <summary>
    /// The rect's x and y, which are the centre, become TargetContainer's local position; width and
    /// height are truncated to int.
    /// </summary>
    private void SetPositionAndSizeBlockedMask() {
        TargetContainer.width = (int) _currentTargetRect.width;
        TargetContainer.height = (int) _currentTargetRect.height;
        TargetContainer.transform.localPosition =  new Vector3(_currentTargetRect.x, _currentTargetRect.y, 0);
    }

    /// <summary>
    /// Scales the spot texture so that one texture unit covers the target and shifts it onto the
    /// target's centre. newSizeWidth works out to Background.width divided by
    /// TargetContainer.width. Example: a background 1920 wide with a target 256 wide at x 0 gives
    /// width 7.5 and x -(0.5 * 7.5 - 0.5) = -3.25. The UV centre 0.5 then sits at (0.5 + 3.25) /
    /// 7.5 = 0.5 of the screen.
    /// </summary>
    public void SetPositionAndSizeViewMask() {
        float otnX = 256f / TargetContainer.width; 
        float otnY = 256f / TargetContainer.height; 
        float newSizeWidth = Background.width / 256f * otnX;
        float newSizeHeight = Background.height / 256f * otnY;
        float newPositionX = -((_currentTargetRect.x + Background.width / 2f) / Background.width * newSizeWidth - 0.5f);
        float newPositionY = -((_currentTargetRect.y + Background.height / 2f) / Background.height * newSizeHeight - 0.5f);
        faderWithSpot.uvRect = new Rect(newPositionX, newPositionY, newSizeWidth, newSizeHeight);
    }

    /// <summary>
    /// ARROW_LEFT moves the frame left by its own width, ARROW_RIGHT moves it right by its width,
    /// and any other value centres it. A frame 300 wide gets anchors -150 and 150 in the centred
    /// case. Update applies the anchors at once.
    /// </summary>
    private void SetTVHintPosition(int orientation) {
        switch ((TutorialArrowOrientation) orientation) {
            case TutorialArrowOrientation.ARROW_LEFT:
                TVHelpFrame.leftAnchor.absolute = -TVHelpFrame.width;
                TVHelpFrame.rightAnchor.absolute = 0;
                break;
            case TutorialArrowOrientation.ARROW_RIGHT:
                TVHelpFrame.leftAnchor.absolute = 0;
                TVHelpFrame.rightAnchor.absolute = TVHelpFrame.width;
                break;
            default:
                TVHelpFrame.leftAnchor.absolute = (int)(-TVHelpFrame.width * .5f);
                TVHelpFrame.rightAnchor.absolute = (int)(TVHelpFrame.width * .5f);
                break;
        }
        TVHelpFrame.Update();
    }

    /// <summary>
    /// Places the arrow beside the target on the chosen side, with the hint just beyond it, and
    /// sets the tween to bob the arrow by 10% of its width. The rotation is overwritten first, so
    /// Rotate below does not build on the previous step. UP and unknown orientations share one
    /// branch. ARROW_RIGHT applies no rotation.
    /// </summary>
    private void SetPositionArrowAndHint(int orientation) {
        TutorialArrow.gameObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
        switch ((TutorialArrowOrientation) orientation) {
            case TutorialArrowOrientation.ARROW_LEFT:
                TutorialArrow.gameObject.transform.Rotate(0, 0, 180);
                int xposArrow = GetXposForArrow();
                TutorialArrow.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x - xposArrow, _currentTargetRect.y, 0);
                TutorialText.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x - GetXposForTextHint(), _currentTargetRect.y, 0);
                _arrowTween.from = TutorialArrow.gameObject.transform.localPosition;
                // The left case bobs from the rest position to 10% of the arrow width further
                // left, 8 for an arrow 80 wide.
                _arrowTween.to = new Vector3(_currentTargetRect.x - xposArrow - TutorialArrow.width * .1f, _currentTargetRect.y, 0);
                break;
            case TutorialArrowOrientation.ARROW_UP:
            default:
                TutorialArrow.gameObject.transform.Rotate(0, 0, 90);
                int yPosArrow = GetYPosForArrow();
                TutorialArrow.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x, _currentTargetRect.y + yPosArrow, 0);
                TutorialText.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x, _currentTargetRect.y + GetYPosForTextHint(), 0 );
                // The up case starts 10% of the arrow width higher and ends at the rest position.
                _arrowTween.from = new Vector3(_currentTargetRect.x, _currentTargetRect.y + yPosArrow + TutorialArrow.width * .1f, 0);
                _arrowTween.to = TutorialArrow.gameObject.transform.localPosition;
                break;
            case TutorialArrowOrientation.ARROW_RIGHT:
                int xPosArrow = GetXposForArrow();
                TutorialArrow.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x + xPosArrow, _currentTargetRect.y, 0);
                TutorialText.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x + GetXposForTextHint(), _currentTargetRect.y, 0);
                _arrowTween.from = TutorialArrow.gameObject.transform.localPosition;
                _arrowTween.to = new Vector3(_currentTargetRect.x + xPosArrow - TutorialArrow.width * .1f, _currentTargetRect.y, 0);
                break;
            case TutorialArrowOrientation.ARROW_DOWN:
                TutorialArrow.gameObject.transform.Rotate(0, 0, -90);
                int yPosArrow1 = GetYPosForArrow();
                TutorialArrow.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x, _currentTargetRect.y - yPosArrow1, 0);
                TutorialText.gameObject.transform.localPosition = new Vector3(_currentTargetRect.x, _currentTargetRect.y - GetYPosForTextHint(), 0);
                _arrowTween.from = TutorialArrow.gameObject.transform.localPosition;
                _arrowTween.to = new Vector3(_currentTargetRect.x, _currentTargetRect.y - yPosArrow1 + TutorialArrow.width * .1f, 0);
                break;
        }
        SetEnableTweenArrow(true);
    }

    /// <summary>
    /// Half the target width plus half the arrow width. The cast binds to the width first, so the
    /// division is integer: a width of 201 with an arrow 80 wide gives 100 + 40 = 140.
    /// </summary>
    private int GetXposForArrow() {
        return (int) _currentTargetRect.width / 2 + TutorialArrow.width / 2;
    }

    /// <summary>
    /// Half the target width plus the whole arrow width plus half the hint width, which places the
    /// hint past the arrow's far end.
    /// </summary>
    private int GetXposForTextHint() {
        return (int) _currentTargetRect.width / 2 + TutorialArrow.width + TutorialText.width / 2;
    }

    /// <summary>
    /// Uses the arrow's width for the vertical gap as well, because the arrow is rotated 90 degrees
    /// in the up and down cases.
    /// </summary>
    private int GetYPosForArrow() {
        return (int) _currentTargetRect.height / 2 + TutorialArrow.width / 2;
    }

    private int GetYPosForTextHint() {
        // Uses the label's measured height rather than its set width, so multi-line hints get more
        // room above or below.
        return (int) _currentTargetRect.height / 2 + TutorialArrow.width + (int) TutorialText.localSize.y / 2;
    }

    /// <summary>
    /// Hide passes false to stop the bob, and SetPositionArrowAndHint passes true after setting new
    /// endpoints.
    /// </summary>
    private void SetEnableTweenArrow(bool enable) {
        _arrowTween.enabled = enable;
    }

    /// <summary>
    /// Fills the chosen platform with the character's name and texture and sizes it for the bottom
    /// or full layout. It then sets the platform tween's endpoints for this step and restarts the
    /// tween. Returns without changes if the character id is unknown. Each platform's last applied
    /// shift is stored, so that reusing a platform replaces its previous offset.
    /// </summary>
    public void ShowNpc(int npcId, bool isSideLeft, bool isBottom) {
        QuestCharacterData s = QuestCharacterStorage.Get.getCharacter(npcId);
        if (s == null) {
            return;
        }
        // The bubble stays hidden here; SetPositionBubble turns it on.
        RSNGUITools.SetActive(SpeechBubble.gameObject, false);
        int mul = 1;
        
        if (isSideLeft) {
            _currentPlatform = LeftPlatform;
            mul = 1;
        } else {
            _currentPlatform = RightPlatform;
            mul = -1;
        }

        _currentPlatform.isLeft = isSideLeft;
        _currentPlatform.characterName.text = LocalizationStorage.text(s.title);
        // The bottom layout uses the HALF image and the other layout uses FULL.
        TypeNpcImage img = isBottom ? TypeNpcImage.HALF : TypeNpcImage.FULL;
        _currentPlatform.characherTexture.mainTexture = s.GetTexture(img);
        _currentPlatform.characherTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;

        if (isBottom) {
            // Height is derived from width and the texture's aspect: 400 wide with a 1024 by 512
            // texture gives 200. The object is then switched off and on after the resize.
            float aspectRatio = (float) _currentPlatform.characherTexture.mainTexture.width / _currentPlatform.characherTexture.mainTexture.height;
            _currentPlatform.characherTexture.height = (int) (_currentPlatform.characherTexture.width / aspectRatio);
            _currentPlatform.characherTexture.gameObject.SetActive(false);
            _currentPlatform.characherTexture.gameObject.SetActive(true);
        } else {
            // Size comes from the character data scaled by 0.7 on mobile or 0.9 otherwise, then
            // keeps its aspect based on width.
            _currentPlatform.characherTexture.width = DeviceInfo.Get.IsMobile ? (int) (s.width * 0.7f) : (int) (s.width * 0.9f);
            _currentPlatform.characherTexture.height = DeviceInfo.Get.IsMobile ? (int) (s.height * 0.7f) : (int) (s.height * 0.9f);
            _currentPlatform.characherTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        }
        
        RSNGUITools.SetActive(_currentPlatform.gameObject, true);

        // The platform sprite, the name and the name background show only in the full layout.
        if (_currentPlatform.platformSprite != null) {
            RSNGUITools.SetActive(_currentPlatform.platformSprite.gameObject, !isBottom);
        }
        RSNGUITools.SetActive(_currentPlatform.characterNameBg.gameObject, !isBottom);
        RSNGUITools.SetActive(_currentPlatform.characterName.gameObject, !isBottom);

        float localX = 0f;
        float localY = 0f;

        float aspect = (float) Screen.width / Screen.height;
        bool blockShiftForMaroSon = false;
        if (DeviceInfo.Get.IsMobile) {
            // The aspect exception applies on mobile when the ratio is exactly 1.25 or between 1.3
            // and 1.4; 2048 by 1536 gives 1.333. It sets blockShiftForMaroSon, which makes the
            // vertical offset localY and skips the name repositioning.
            if (aspect == 1.25f || (aspect > 1.3f && aspect < 1.4f)) {
                localX = 0;
                localY = 0;
                blockShiftForMaroSon = true;
            }
        }
        
        bool isGigantNpc = s.height < StartHeightForHightNpc;
        // The step's NpcShift and the shift this platform's previous step stored; the stored one
        // is subtracted, so each step's own shift is applied once.
        Vector2 npcShift = GetShift(_currentStep.NpcShift);
        Vector2 lastShift = isSideLeft ? _leftPlatformShift : _rightPlatformShift;
        if (isGigantNpc) {
            // Example: the first qualifying step on a platform with nothing stored adds 284 to the
            // from and to y. A second such step on the same platform adds 284 and subtracts the
            // stored 284, so the endpoints stay where they were. The to x is set from
            // platformCorrector, not accumulated.
            float fix = Delta;
            if (DeviceInfo.Get.IsMobile && !blockShiftForMaroSon) {
                fix = 198.8f;
                _currentPlatform.characterName.gameObject.transform.localPosition = new Vector3(_currentPlatform.characterNamePosition.x, _currentPlatform.characterNamePosition.y, 
                    _currentPlatform.characterNamePosition.z);
            }
            if (blockShiftForMaroSon) {
                fix = localY;
            }
            // Adds fix to the tween's from/to in place of the shift the platform's last step added,
            // so steps that reuse the same platform do not build up an offset.
            _currentPlatform.platformTweener.from = new Vector3(_currentPlatform.platformTweener.from.x - lastShift.x, _currentPlatform.platformTweener.from.y + fix - lastShift.y, _currentPlatform.platformTweener.from.z);
            _currentPlatform.platformTweener.to = new Vector3( _currentPlatform.platformCorrector.transform.localPosition.x + mul * localX,
                _currentPlatform.platformTweener.to.y + fix - lastShift.y, _currentPlatform.platformTweener.to.z);
            lastShift = new Vector2(0f, fix);
        } else if (isBottom) {
            // The bottom layout only resets the texture position; the tween and the stored shift
            // stay as they were.
            _currentPlatform.characherTexture.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        } else {
            // Step shifts are scaled by 0.001 before being added to the tween positions, again in
            // place of the last step's shift.
            _currentPlatform.platformTweener.from = new Vector3(_currentPlatform.platformTweener.from.x + npcShift.x * 0.001f - lastShift.x, _currentPlatform.platformTweener.from.y + npcShift.y * 0.001f + localY - lastShift.y, _currentPlatform.platformTweener.from.z);
            _currentPlatform.platformTweener.to = new Vector3( _currentPlatform.platformCorrector.transform.localPosition.x + mul * localX + npcShift.x * 0.001f, _currentPlatform.platformTweener.to.y + localY + npcShift.y * 0.001f - lastShift.y, _currentPlatform.platformTweener.to.z);
            // Example: NpcShift "100 50" on desktop adds 0.1 and 0.05; on mobile GetShift doubles
            // it first, giving 0.2 and 0.1.
            lastShift = new Vector2(npcShift.x * 0.001f, npcShift.y * 0.001f + localY);
        }
        if (isSideLeft) {
            _leftPlatformShift = lastShift;
        } else {
            _rightPlatformShift = lastShift;
        }

        SpeechBubble.speechText.text = LocalizationStorage.text(_currentStep.NpcText);

        if (_currentPlatform != null) {
            // Restarts the tween from its beginning with the new endpoints.
            _currentPlatform.platformTweener.ResetToBeginning();
            _currentPlatform.platformTweener.Play(true);
        }
    }

    /// <summary>
    /// Turns the speech bubble on for the current step's NPC and lays it out with the side and
    /// layout saved by CheckShowTutorialNpc. Does nothing when the character id is unknown.
    /// </summary>
    public void SetPositionBubble() {
        QuestCharacterData characterData = QuestCharacterStorage.Get.getCharacter(_currentStep.NpcId);
        if (characterData == null) {
            return;
        }
        RSNGUITools.SetActive(SpeechBubble.gameObject, true);
        if (DeviceInfo.Get.IsMobile) {
            // The mobile bubble width is 60% of the background times phoneUiScale, so 1920 at a
            // scale of 1.0 gives 1152.
            SpeechBubble.GetComponent<UIWidget>().width = (int)(Background.width * 0.6f * DeviceInfo.Get.phoneUiScale);
        }

        bool isGigantNpc = characterData.height < StartHeightForHightNpc;
        SpeechBubble.SetShift(GetShift(_currentStep.NpcTextShift));
        SpeechBubble.ShowBubble(!isGigantNpc, isNpcOnLeftSide, isNpcBottom);
    }

    /// <summary>
    /// Parses "x y" offsets separated by spaces, using the invariant culture so that a dot is
    /// always the decimal mark. A null or empty string gives zero. A token that fails to parse
    /// leaves that axis at 0, and tokens after the second are ignored. On mobile both values are
    /// doubled: "10 -5" gives 10,-5 on desktop and 20,-10 on mobile.
    /// </summary>
    private Vector2 GetShift(string shiftString) {
        Vector2 shift = Vector2.zero;
        if (string.IsNullOrEmpty(shiftString)) {
            return shift;
        }
        // Splitting on single spaces means two spaces in a row produce an empty second token, so y
        // reads as 0.
        string[] allElements = shiftString.Split(" ".ToCharArray());
        float ofsetX = 0f;
        float ofsetY = 0f;
        if (allElements.Length > 0) {
            float.TryParse(allElements[0], NumberStyles.Float, CultureInfo.InvariantCulture, out ofsetX);
        }
        if (allElements.Length > 1) {
            float.TryParse(allElements[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ofsetY);
        }

        if (DeviceInfo.Get.IsMobile) {
            ofsetX *= 2f;
            ofsetY *= 2f;
        }

        shift = new Vector2(ofsetX, ofsetY);
        return shift;
    }

    /// <summary>
    /// Tells whether the overlay is active, whichever tutorial it holds.
    /// </summary>
    public bool IsShow() {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Returns the data for _currentTutorialId while the overlay is active, and null when it is
    /// hidden.
    /// </summary>
    public TutorialData CurrentShownTutorial() {
        if (gameObject.activeSelf) {
            return TutorialStorage.Get.GetTutorialData(_currentTutorialId);
        } else {
            return null;
        }
    }

    /// <summary>
    /// Tells TV callers whether entering a location is blocked. Only on Android TV and only while
    /// shown; tutorials 25 and 32 are exempt.
    /// </summary>
    public bool BlockLocationEnter() {
        if (!DeviceInfo.Get.IsAndroidTV) {
            return false;
        }
        if (!gameObject.activeSelf) {
            return false;
        }
        if (_currentTutorialId == 25) {
            return false;
        }
        if (_currentTutorialId == 32) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On TV, map movement is blocked while the overlay is shown, except during find_free_place.
    /// </summary>
    public bool BlockMapMovenment() {
        if (!DeviceInfo.Get.IsAndroidTV) {
            return false;
        }
        if (!gameObject.activeSelf) {
            return false;
        }
        if (_currentStep != null && _currentStep.Code == "find_free_place") {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// On TV, the back button is blocked while the overlay is shown, except during exit_equipment.
    /// </summary>
    public bool BlockBackButton() {
        if (!DeviceInfo.Get.IsAndroidTV) {
            return false;
        }
        if (!gameObject.activeSelf) {
            return false;
        }
        if (_currentStep != null && _currentStep.Code == "exit_equipment") {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On TV, closing the home window is blocked while the overlay is shown, except during the two
    /// home-close steps.
    /// </summary>
    public bool BlockHomeClose() {
        if (!DeviceInfo.Get.IsAndroidTV) {
            return false;
        }
        if (!gameObject.activeSelf) {
            return false;
        }
        if (_currentStep != null && _currentStep.Code == "point_on_home_close_tv") {
            return false;
        }
        if (_currentStep != null && _currentStep.Code == "point_on_home_close_button") {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// On TV, closing equipment is blocked while the overlay is shown, except during
    /// exit_equipment.
    /// </summary>
    public bool BlockEquipmentClose() {
        if (!DeviceInfo.Get.IsAndroidTV) {
            return false;
        }
        if (!gameObject.activeSelf) {
            return false;
        }
        if (_currentStep != null && _currentStep.Code == "exit_equipment") {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Smallest axis-aligned world rectangle containing all of the widget's world corners, so a
    /// rotated widget gets its enclosing box.
    /// </summary>
    private Rect GetAABBTarget(UIRect widget) {
        Vector3[] corners = widget.worldCorners;
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
     
        for (int i = 0; i < corners.Length; i++) {
            Vector3 v = corners[i];
            minX = Mathf.Min(v.x, minX);
            minY = Mathf.Min(v.y, minY);
            maxX = Mathf.Max(v.x, maxX);
            maxY = Mathf.Max(v.y, maxY);
        }

        Rect aabb = new Rect {
            xMin = minX, yMin = minY, xMax = maxX, yMax = maxY
        };
        return aabb;
    }

    /// <summary>
    /// For a target that moves after its step started: recomputes the rect, the hole and the
    /// spotlight. It does not move the arrow or redo the per-step resize from
    /// ChangeSizeAndPositionBlockedMask.
    /// </summary>
    public void UpdateTutorRect(UIRect target) {
        this._currentTargetRect = GetRectForTutorTarget(target);
        SetPositionAndSizeBlockedMask();
        SetPositionAndSizeViewMask();
    }
    
    /// <summary>
    /// Converts the widget's world bounding box into TargetContainer's parent space by transforming
    /// its min and max corners, then moves the rect so that x and y hold its centre. Example: local
    /// corners at -50,-20 and 150,80 give width 200, height 100, x 50 and y 30.
    /// </summary>
    public Rect GetRectForTutorTarget(UIRect target) {
        Rect targetBoundingBox = GetAABBTarget(target);
        Vector3 targetConerInWorldMin = new Vector3( targetBoundingBox.xMin, targetBoundingBox.yMin , 0);
        Vector3 targetConerInWorldMax = new Vector3( targetBoundingBox.xMax, targetBoundingBox.yMax , 0);

        Transform transform = TargetContainer.parent.transform;
        Vector3 result3 = transform.InverseTransformPoint(targetConerInWorldMin);
        Vector3 result4 = transform.InverseTransformPoint(targetConerInWorldMax);
        
        Rect targetRect = new Rect {
            xMin = result3.x, yMin = result3.y,
            xMax = result4.x, yMax = result4.y,
        };
        // Setting x keeps the width, so after these two lines x and y are the centre the
        // positioning methods expect.
        targetRect.x = targetRect.center.x;
        targetRect.y = targetRect.center.y;
        return targetRect;
    }
    
    public void SkipTutorial() {
    }

    /// <summary>
    /// Ends the running tutorial at once. The step cleanup runs first, then the overlay hides and
    /// PlayerTutorials finalizes. The step's blocks are released last, while _currentStep is still
    /// set.
    /// </summary>
    public void FinalizeCurrentTutorial() {
        if (_currentStep != null) {
            OnStepComplete(_currentStep);
        }
        Hide();
        PlayerTutorials.Instance.FinalizeTutorial(_currentTutorialId);
        if (_currentStep != null) {
            CheckBlockElementInStep(false);
        }
    }

    /// <summary>
    /// Reports the point_on_pvp_shield_shop_tv step code to PlayerTutorials.
    /// </summary>
    public void CheckOnOKClick() {
        PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp_shield_shop_tv");
    }
}
