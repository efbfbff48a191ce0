/*
 * Shows a single map menu window whose buttons open the inventory, equipment, collection, event,
 * bank, quest, home and PvP screens. Show does nothing while an instance exists. OnShow records
 * the instance and fills the labels, and OnHide clears it and releases the window, so the next
 * Show loads a fresh one. Most handlers store the selected control before opening a child window,
 * and OnBecameActive restores that selection when the menu is active again. Tutorial state decides
 * some branches and is reported through named tutorial checkpoints.
 */
using UnityEngine;

using Core.StateMachine;
using player;
using RssResourcePacks;

public class MapMenu : BaseWindow2
{
    private static MapMenu _instance = null;
    public static MapMenu Get
    {
        get
        {
            return _instance;
        }
    }

    public UILabel bankBtnLabel;
    public UILabel questBtnLabel;
    public UILabel eventBtnLabel;
    public UILabel equipBtnLabel;
    public UILabel homeBtnLabel;
    public UILabel pvpBtnLabel;
    public UILabel collectionBtnLabel;
    public UILabel inventoryBtnLabel;
    public UILabel exitBtnLabel;
    public UILabel infoLabel;

    public UIButton buttonHome;
    public UIButton buttonEquip;
    public UIButton buttonClose;

    /// <summary>
    /// Holds the control that was selected when a child window opened; OnBecameActive gives gamepad
    /// focus back to it.
    /// </summary>
    private GameObject _lastPressedButton;
    private MapMenuItemButton[] _menuButtons;

    public static void Show()
    {
        if(_instance != null)
        {
            return;
        }

        MapMenu mapMenu = LoadUI("MapMenu") as MapMenu;
        mapMenu.windowParams.layer = 2;
        WindowManager.Get.ShowWindow(mapMenu, null);
        GameManager.Get.SwitchFonts(mapMenu.gameObject);
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);

        _instance = this;

        init();
    }

    private void init()
    {
        bankBtnLabel.text = LocalizationStorage.text("main_map_screen.bank");
        questBtnLabel.text = LocalizationStorage.text("main_map_screen.quests");
        eventBtnLabel.text = LocalizationStorage.text("main_map_screen.events");
        equipBtnLabel.text = LocalizationStorage.text("main_map_screen.equipment");
        homeBtnLabel.text = LocalizationStorage.text("main_map_screen.home");
        pvpBtnLabel.text = LocalizationStorage.text("main_map_screen.pvp");
        collectionBtnLabel.text = LocalizationStorage.text("main_map_screen.collection");
        inventoryBtnLabel.text = LocalizationStorage.text("main_map_screen.inventory");
        exitBtnLabel.text = LocalizationStorage.text("main_map_screen.exit");

        // Home starts selected so gamepad navigation has a focus when the menu opens.
        UICamera.selectedObject = buttonHome.gameObject;

        if (ScreenManager.Get.tutorial.IsShow())
        {
            infoLabel.text = string.Empty;
        }
        else
        {
            infoLabel.text = LocalizationStorage.text("map_menu.press_to_open");
        }

        // The help frame stays off while the menu is open, and OnHide turns it back on if the HUD
        // still exists.
        MapHUD.Get.SetEnableHelpFrame(false);
    }

    public override void OnBecameActive()
    {
        base.OnBecameActive();
        UICamera.selectedObject = _lastPressedButton;
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
    public void OnBtnInventoryClick()
    {
        _lastPressedButton = UICamera.selectedObject;
        AudioManager.Play("InterfaceAudioButtonClick");
        ShopInventoryWindow.Show(0, -1, false);
    }

	/// <summary>
	/// Method attachment to a prefab.
	/// </summary>
	public void OnBtnEquipmentClick()
	{
        // During a tutorial the menu closes before equipment opens; the equipment checkpoint is
        // reported either way.
        if (ScreenManager.Get.tutorial.IsShow())
        {
            Hide();
        }

        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("enter_equipment");
		_lastPressedButton = UICamera.selectedObject;
		AudioManager.Play("InterfaceAudioButtonClick");
		EquipmentWindow.Show(-1, false);
	}

	/// <summary>
	/// Method attachment to a prefab.
	/// </summary>
	public void OnBtnCollectionsClick()
	{
        _lastPressedButton = UICamera.selectedObject;
        AudioManager.Play("InterfaceAudioButtonClick");
		CollectionWindow.Show(-1, false);
	}

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
    public void OnEventBtnClick()
    {
        _lastPressedButton = UICamera.selectedObject;
        AudioManager.Play("InterfaceAudioButtonClick");
        HolidayEventWindow.ShowWindow();
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
    public void OnBankClick()
    {
        _lastPressedButton = UICamera.selectedObject;
        AudioManager.Play("InterfaceAudioButtonClick");

        BillingStorage.Get.ShowBankWindow(MoneyType.Gems);
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
	public void OnQuestClick()
	{
        // The menu hides without recording a last-pressed control, and quest selection continues
        // on the map HUD.
        AudioManager.Play("InterfaceAudioButtonClick");
        Hide();
        MapHUD.Get.mapQuestPanel.UpdateScrollElements();
        MapHUD.Get.EnableQuestSelection();
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
    public void OnBtnHomeClick()
    {
        _lastPressedButton = UICamera.selectedObject;

        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_menu_home_button_tv");

        // The pvp_house_tv step opens the home window and hides the menu before, and independently
        // of, the tutorial-complete check below.
        TutorialData currentTutorial = ScreenManager.Get.tutorial.CurrentShownTutorial();
        if(currentTutorial != null)
        {
            if(currentTutorial.Code == "pvp_house_tv")
            {
                player.PlayerHouse.StartShowHomeWindow();
                Hide();
            }
        }

        var settingsStorage = UserSettingsStorage.Get;
        // A nonzero PLAYER_HOUSE_TUTORIAL_COMPLETE setting opens the home window, passing (10,
        // true) during the pvp_buy_cards_tv step; zero shows the PvP-locked info window.
        if (settingsStorage.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) != 0)
        {
            AudioManager.Play("InterfaceAudioButtonClick");
            if (currentTutorial != null)
            {
                if (currentTutorial.Code == "pvp_buy_cards_tv")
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
                player.PlayerHouse.StartShowHomeWindow();
            }
        }
        else
        {
            InfoWindow.Show(InfoWindowParameters.pvpLockedWindowParameters);
        }

        // The coroutine runs on GameManager rather than on this window, so it doesn't depend on
        // the menu, which may have been hidden and released above.
        GameManager.Get.StartCoroutine(DeferredUpdate());
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
	public void OnBtnPVPClick()
	{
        _lastPressedButton = UICamera.selectedObject;

        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp");

        // A player whose name hasn't been changed for PvP is sent to name entry first. Otherwise
        // the pvp_robbery step opens the rating window, and any other case opens the top PvP list.
        if (!player.Player.Get.IsNamePlayerChangeForPvP())
        {
            EnterPvPNameWindow.ShowWindow();
        }
        else
        {
            TutorialData currentTutorial = ScreenManager.Get.tutorial.CurrentShownTutorial();
            if (currentTutorial != null)
            {
                if (currentTutorial.Code == "pvp_robbery")
                {
                    RatingPVPWindow.ShowWindow(false);
                    return;
                }
            }

            TopPVP.StartShowTopPVPWindow(false);
        }
	}

    /// <summary>
    /// Each navigation method forwards an arrow key to the selected control as an NGUI OnKey
    /// notification.
    /// </summary>
    public void MenuNavigateLeft()
    {
        UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.LeftArrow);
    }

    public void MenuNavigateRight()
    {
        UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.RightArrow);
    }

    public void MenuNavigateUp()
    {
        UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.UpArrow);
    }

    public void MenuNavigateDown()
    {
        UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.DownArrow);
    }

    /// <summary>
    /// Waits one frame and then reports the point_on_home_button checkpoint, after the click's own
    /// checkpoint and window opening have run.
    /// </summary>
    public System.Collections.IEnumerator DeferredUpdate()
    {
        yield return null;
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_button");
    }

    /// <summary>
    /// Method attachment to a prefab.
    /// </summary>
    public void OnExitClick()
	{
        // Closing is ignored while a tutorial is showing.
        if(!ScreenManager.Get.tutorial.IsShow())
        {
		    Hide();
        }
	}

    public override void OnHide()
    {
        base.OnHide();

        if (MapHUD.Get != null)
        {
            MapHUD.Get.SetEnableHelpFrame(true);
        }

        // Clearing the instance lets Show load the menu again.
        _instance = null;
        Release();
    }

    public override void ActivateGamePad(bool activate)
    {
        base.ActivateGamePad(activate);

        // Buttons are looked up again on every call, inactive ones included, and all are enabled
        // or disabled together with gamepad mode.
        _menuButtons = GetComponentsInChildren<MapMenuItemButton>(true);

        for (int i = 0; i < _menuButtons.Length; i++)
        {
            _menuButtons[i].EnableButton(activate);
        }
    }
}
