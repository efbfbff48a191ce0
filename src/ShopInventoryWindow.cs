/*
 * Runs the shop window: the static Show packs the chosen section, item and arrow flag into a
 * ShopWindowParams, loads the "ShopInventory" UI and shows it as a whole-screen window on layer 2.
 * OnShow records the window as the current instance, keeps the params and calls init. init builds
 * a StoreController sized to the device's items per line, prepares the picker and tab titles, and
 * then calls UpdateInterface. UpdateInterface opens the requested tab or item, shows the money and
 * subscribes to inventory and money events. OnHide reverses this by clearing the instance and
 * removing both listeners.
 */
using UnityEngine;
using evbenia;
using player;

/// <summary>
/// Says which tab and item the window opens on and whether the help arrow points at that item.
/// </summary>
public class ShopWindowParams
{
    public int sectionId;
    public bool isNeedShowArrow;
    /// <summary>
    /// -1 means no item; UpdateInterface only acts on values above 0.
    /// </summary>
    public int artikulId = -1;
}

public class ShopInventoryWindow : BaseWindow2 
{
    public UILabel shopHeader;
    public UILabel sectionDescription;
    public ShopScrollPicker scrollPicker;
    public ShopTabs shopTabs;
    public UILabel goldValue;
    public UILabel rubyValue;

    public UIButton addButton;
    public UILabel addBtnLabel;
    public ShopRecommendedSlot recommendedSlot;

    private StoreController _controller;
    public StoreController controller { get { return _controller; } }

    private ShopWindowParams _shopWindowParams;

    /// <summary>
    /// Set in OnShow and cleared in OnHide, so Get is null whenever the window is not shown.
    /// </summary>
    private static ShopInventoryWindow _instance;
    public static ShopInventoryWindow Get { get { return _instance; } }

    public static void Show(int sectionId = 0, int artikulId = -1, bool isNeedShowArrow = false)
    {
        ShopWindowParams shopWindowParams = new ShopWindowParams();
        shopWindowParams.sectionId = sectionId;
        shopWindowParams.artikulId = artikulId;
        shopWindowParams.isNeedShowArrow = isNeedShowArrow;

        ShopInventoryWindow shopWindow = BaseWindow2.LoadUI("ShopInventory") as ShopInventoryWindow; 
        shopWindow.windowParams.layer = 2;
		shopWindow.windowParams.wholeScreen = true;
        shopWindow.Show(shopWindowParams);
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);
        _instance =  this;
        // If userData is not a ShopWindowParams this is null, and UpdateInterface then skips tab
        // and item selection.
        _shopWindowParams = userData as ShopWindowParams;
        init();
    }

    public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		Release();
        // These removals pair with the AddListener calls in UpdateInterface, so handlers stop
        // updating this window once it is hidden.
        EventManager.Get.RemoveListener(EngineEvent.INVENTORY_UPDATED, OnInventoryUpdate);
        EventManager.Get.RemoveListener(EngineEvent.MONEY, OnMoneyUpdate);
        // The global map may not exist, so it is only refreshed when present.
        if (GlobalMap.Get != null)
        {
            GlobalMap.Get.UpdateAnchorsButtons();
        }
	}

    private int _lineLength;

    private void init()
    {
        PlayerShop.ShopSessionFirstBuing = true;

        // Two items per line on mobile and four elsewhere; the StoreController is built with this
        // value.
        _lineLength = evbenia.plugins.DeviceInfo.Get.IsMobile ? 2 : 4;
        _controller = new StoreController(_lineLength);
        // The picker and tab titles are set up before UpdateInterface, which pushes tab buttons
        // and moves the picker.
        scrollPicker.Init();
        InitTabs();

        UpdateInterface();
    }

    protected void UpdateInterface()
    {
        if (recommendedSlot != null)
        {
            recommendedSlot.UpdateData();
        }

        shopHeader.text = LocalizationStorage.text("shop.title");
        addBtnLabel.text = LocalizationStorage.text("shop.add");

        if (_shopWindowParams != null)
        {
            // Any sectionId of 0 or more pushes that tab, including the default 0.
            if (_shopWindowParams.sectionId >= 0)
            {
                shopTabs.PushButton(_shopWindowParams.sectionId);
            }

            int artikul = _shopWindowParams.artikulId;
            // A requested item overrides the tab. For example, Show(0, 57) first pushes tab 0,
            // then the tab of the section holding item 57, and scrolls to the itemNum that
            // GetSectionByArtiukul wrote back through ref.
            if (artikul > 0)
            {
                int itemNum = 0;
                int section = _controller.GetSectionByArtiukul(artikul, ref itemNum);
                shopTabs.PushButton(section);
                scrollPicker.SetPosition(itemNum);

                if (_shopWindowParams.isNeedShowArrow)
                {
                    scrollPicker.ShowHelpArrow(itemNum, artikul);
                }
            }
        }

        SetCoins(PlayerMoney.Get.GetGameMoney());
        SetDiamonds(PlayerMoney.Get.GetRealMoney());

        // UpdateInterface is only called from init, so each showing adds one listener per event.
        EventManager.Get.AddListener(EngineEvent.INVENTORY_UPDATED, OnInventoryUpdate);
        EventManager.Get.AddListener(EngineEvent.MONEY, OnMoneyUpdate);
    }

    private void InitTabs()
    {
        // Tabs are 0-based and store sections are 1-based, so tab n shows the title of section n +
        // 1; SelectSection uses the same offset through tabs[section - 1].
        shopTabs.SetTabText(0, _controller.GetStoreSectionData(1).title);
        shopTabs.SetTabText(1, _controller.GetStoreSectionData(2).title);
        shopTabs.SetTabText(2, _controller.GetStoreSectionData(3).title);
        shopTabs.SetTabText(3, _controller.GetStoreSectionData(4).title);
        shopTabs.SetTabText(4, _controller.GetStoreSectionData(5).title);
        shopTabs.SetTabText(5, _controller.GetStoreSectionData(6).title);
        shopTabs.SetTabText(6, _controller.GetStoreSectionData(7).title);
        shopTabs.SetTabText(7, _controller.GetStoreSectionData(8).title);
    }

    public void OnAddClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        BillingStorage.Get.ShowBankWindow(MoneyType.Gems);
    }

    private void OnInventoryUpdate(EngineEvent eventsType, EventData parametrs)
    {
        // The cast requires the event data to be an int item id.
        int artikul = (int)parametrs.Data;
        scrollPicker.UpdateItemView(artikul);
    }

    private void OnMoneyUpdate(EngineEvent eventType, EventData eventParams)
    {
        if (eventType == EngineEvent.MONEY)
        {
            SetCoins(PlayerMoney.Get.GetGameMoney());
            SetDiamonds(PlayerMoney.Get.GetRealMoney());
        }
    }

    /// <summary>
    /// Starts at 0, which is no section, so the first section chosen always loads the picker's
    /// data.
    /// </summary>
    private int _currentSection = 0;

    private void SelectSection(int section)
    {
            // A blocked tab shows the locked message and returns before the click sound and before
            // any data changes.
            HelperArrow.StopArrowByName("equipment_arrow");

            if (shopTabs.tabs[section - 1].isBlocked)
            {
                InfoWindow.Show(new InfoWindowParameters("locked_tab"));
                return;
            }

            AudioManager.Play("InterfaceAudioTabClick");
            
            ScrollTabData scrollTabData = _controller.GetStoreSectionData(section);
            if (scrollTabData != null)
            {
                sectionDescription.text = scrollTabData.description;

                // The description is refreshed on every click, but the picker only reloads when
                // the section changes.
                if (section != _currentSection)
                {
                    scrollPicker.SetData(scrollTabData.dataList);
                    _currentSection = section;
                }
            }

            // The scrollbars are refreshed even when the section had no data.
            var scrolView = scrollPicker.scrollView.GetComponent<UIScrollView>();
            scrolView.UpdateScrollbars(true);
    }

    public void SetCoins(int coins)
    {
        goldValue.text = coins.ToString();
    }

    public void SetDiamonds(int diam)
    {
        rubyValue.text = diam.ToString();
    }

    public void OnCloseClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        
        Hide();
    }

    #region TABS ACTION

    /// <summary>
    /// Each tab button calls its own action; for example, tabAction3 selects section 3, which is
    /// checked against tabs[2].
    /// </summary>
    public void tabAction1()
    {
        SelectSection(1);
    }
    
    public void tabAction2()
    {
        SelectSection(2);
    }
    
    public void tabAction3()
    {
        SelectSection(3);
    }
    
    public void tabAction4()
    {
        SelectSection(4);
    }
    
    public void tabAction5()
    {
        SelectSection(5);
    }

    public void tabAction6()
    {
        SelectSection(6);
    }
    
    public void tabAction7()
    {
        SelectSection(7);
    }
    
    public void tabAction8()
    {
        SelectSection(8);
    }
    
    #endregion
}
