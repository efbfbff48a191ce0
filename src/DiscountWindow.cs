/*
 * Shows a timed discount offer for a single item, with an optional bonus item. ShowWindow loads
 * and shows the window. OnShow stores the discount data, subscribes OnTimer to TIMER_UPDATE and
 * fills the labels through SetData. OnBuyClick starts a purchase whose success callback,
 * OnItemBuy, equips the item, closes the discount, grants the bonus and hides the window after a
 * delay. OnHide re-equips map-mode items, may trigger a random dialog, unsubscribes the timer and
 * clears the static instance that OnShow set.
 */
using System.Collections.Generic;
using evbenia;
using player;

public class DiscountWindow : BaseWindow2
{
    public UITexture BgTexture;
    public UILabel BuyButtonLabel;
    public EquipmentHeroRT heroRT;
    public UILabel DiscountLabel;
    public UILabel TimerLabel;
    public UILabel ItemTitleLabel;
    public UILabel BuyForLabel;
    public UILabel BuyCostLabel;
    public UISprite BuyCostIcon;
    public UILabel ItemDescriptionOnBuyLabel;
    public UILabel ItemDescriptionOnBuy;
    public UILabel ItemDescriptionOnEquipLabel;
    public UILabel ItemDescriptionOnEquip;
    public UIWidget BonusContainer;
    public UILabel BonusLabel;
    public UILabel BonusItemTitle;
    public UITexture BonusItemImage;

    private UserDiscountData _userDiscountData;
    private ArtikulData _artikulData;
    private ArtikulData _bonusArtikulData;
    /// <summary>
    /// Static flag, so it outlives the window; OnHide fires RANDOM_DIALOG once when it is set and
    /// then clears it.
    /// </summary>
    public static bool IsNeedCheckDialogOnExit = false;

    /// <summary>
    /// One payload object reused for every EQUIP_ARTIKUL event that SetData fires.
    /// </summary>
    private EventData _eventData = new EventData(null);

    private static DiscountWindow _instance = null;
    public static DiscountWindow Get
    {
        get
        {
            return _instance;
        }
    }

    public static void ShowWindow(UserDiscountData userDiscountData)
    {
        DiscountWindow window = LoadUI("DiscountWindow") as DiscountWindow;
        window.windowParams.layer = 1;
        window.windowParams.wholeScreen = true;
        window.Show(userDiscountData);
    }

    public override void OnShow(object userDiscountData)
    {
        base.OnShow(userDiscountData);
        // Get returns this instance only between OnShow and OnHide.
        _instance = this;

        _userDiscountData = (UserDiscountData) userDiscountData;

        // The listener is added before the null check, so OnHide's removal always has a matching
        // add; with null data OnTimer just returns.
        EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, OnTimer);
        if(_userDiscountData == null)
        {
            return;
        }

        SetData(_userDiscountData);
    }

    public void OnCloseButton()
    {
        Hide();
    }

    public override void OnHide()
    {
        // Map-mode equipment is re-applied on close, after SetData may have fired an equip event
        // for the discounted item.
        if(EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null)
        {
            EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
        }

        if(IsNeedCheckDialogOnExit)
        {
            evbenia.EventManager.Get.FireEvent(EngineEvent.RANDOM_DIALOG);
            evbenia.EventManager.Get.CommitSyncEvents();
            IsNeedCheckDialogOnExit = false;
        }

        // Unsubscribing here keeps OnTimer from updating labels after the window is released.
        EventManager.Get.RemoveListener(EngineEvent.TIMER_UPDATE, OnTimer);
        AudioManager.Play("InterfaceAudioButtonClick");

        _instance = null;
        Release();
    }

    /// <summary>
    /// Opens the info window for the bonus item only; it does nothing when the discount has no
    /// bonus.
    /// </summary>
    public void OnInfoClick()
    {
        if(_bonusArtikulData == null)
        {
            return;
        }

        InfoWindowParameters.itemInfoParamaters.value1 = _bonusArtikulData.id;
        InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
    }

    public void OnBuyClick()
    {
        if(_artikulData != null)
        {
            ArtikulBuyCommand buyCommand = new ArtikulBuyCommand(
                _artikulData.id,
                1,
                BuyPolicy.BuyEquipPolicy(),
                command => { OnItemBuy(); },
                null,
                null,
                null);

            // Price type 2, the one SetData shows with the ruby icon, goes through Run; other
            // price types use Buy with the no-money action set to open the bank.
            if(_artikulData.priceType == 2)
            {
                buyCommand.Run();
            } 
            else
            {       
                buyCommand.policy.noMoneyAction = BuyAction.SHOW_BANK;
                buyCommand.Buy();
            }

            // The integration event is sent as soon as the purchase is started, before OnItemBuy
            // reports success.
            IntegrationEventBuyInWardrobe.Get.artikulId = _artikulData.id;
            IntegrationsManager.Get.SendEvent(IntegrationEventBuyInWardrobe.Get);
        }
    }


    private void SetData(UserDiscountData data)
    {
        BgTexture.mainTexture = SplashScreenStorage.Get.getPartById(53).GetSprite();
        // The countdown shows zero until the first TIMER_UPDATE reaches OnTimer.
        TimerLabel.text = string.Format(
            "[778cd7]{0} [-][bfd9ff]{1}[-]",
            LocalizationStorage.text("discount_window.action_lasts"),
            Utils.FormatTimeExtended((long)0));

        BuyButtonLabel.text = LocalizationStorage.text("discount_window.buy");

        // _artikulData may be null; the equip event and the whole item, bonus and price block are
        // then skipped, leaving those labels untouched.
        _artikulData = PlayerDiscounts.GetFirstArtikulInDiscount(data.DiscountId);
        DiscountData disData = DiscountStorage.Get.GetDiscountById(data.DiscountId);

        if(heroRT != null)
        {
            heroRT.Setup();
        }

        // An equip event with the item id is fired only for equipment items and is committed at
        // once.
        var equipItem = _artikulData != null && PlayerEquipment.Get.IsEquipment(_artikulData.id);
        if(equipItem)
        {
            _eventData.Data = _artikulData.id;
            EventManager.Get.FireEvent(EngineEvent.EQUIP_ARTIKUL, _eventData);
            EventManager.Get.CommitSyncEvents();
        }

        DiscountLabel.text = disData.Title;
        if(_artikulData != null)
        {
            ItemTitleLabel.text = _artikulData.title;
            Dictionary<string, int> skills = PlayerEquipmentGrades.GetCurrentGradeSkills(_artikulData);
            string onActionTypeKey = "discount_window.on_buy";
            // Items whose current-grade skills include ENERGY_MAX get the on_buy caption; all
            // others get on_equip. For example, a skill set with only ATTACK shows on_equip.
            if(!skills.ContainsKey("ENERGY_MAX"))
            {
                onActionTypeKey = "discount_window.on_equip";
            }
            ItemDescriptionOnEquipLabel.text = LocalizationStorage.text(onActionTypeKey);
            ItemDescriptionOnEquip.text = PlayerEquipmentGrades.GetCurrentGradeDescription(_artikulData, 0, true);

            _bonusArtikulData = PlayerDiscounts.GetDiscountBonusData(data.DiscountId);
            bool bonusContainerIsNotNull =  (_bonusArtikulData != null);
            // The bonus container is hidden when the discount has no bonus item, so OnInfoClick
            // and OnItemBuy see a null bonus.
            RSNGUITools.SetActive(BonusContainer.gameObject, bonusContainerIsNotNull);
            if(bonusContainerIsNotNull)
            {
                BonusLabel.text = LocalizationStorage.text("discount_window.bonus_for_buy");
                BonusItemTitle.text = _bonusArtikulData.title;
                BonusItemImage.mainTexture = _bonusArtikulData.GetTexture();
            }


            BuyForLabel.text = LocalizationStorage.text("discount_window.buy_for");
            BuyCostLabel.text = _artikulData.price.ToString();
            BuyCostIcon.spriteName = _artikulData.priceType == 2 ? "icon_ruby" : "icon_gold";

        }
    }

    private void OnTimer(EngineEvent eventType, EventData parameters)
    {
        if(_userDiscountData == null)
        {
            return;
        }

        // Remaining time is the discount end minus the current system time; for example, an end of
        // 5000 at a system time of 4400 gives 600, which is truncated to long before formatting.
        double leftTime = _userDiscountData.GetTimeEnd() - GameInfo.Get.systemTime;

        TimerLabel.text = string.Format(
            "[778cd7]{0} [-][bfd9ff]{1}[-]",
            LocalizationStorage.text("discount_window.action_lasts"),
            Utils.FormatTimeExtended((long)leftTime));
    }

    /// <summary>
    /// Runs only as the success callback of the buy command built in OnBuyClick.
    /// </summary>
    private void OnItemBuy()
    {
        EquipController.EquipItem(_artikulData.id);
        PlayerEquipment.Get.PlayEquipSound(_artikulData.id);

        // The discount is finished before the completion events are fired and committed.
        PlayerDiscounts.FinishDiscount(_userDiscountData.DiscountId);

        EventManager.Get.FireEvent(EngineEvent.OPEN_DISCOUNT_COMPLETE);
        EventManager.Get.FireEvent(EngineEvent.DISCOUNT_BUY);
        EventManager.Get.CommitSyncEvents();

        if(_bonusArtikulData != null)
        {
            // The bonus item is added to the local inventory after the events are committed.
            PlayerInventory.Get.AddArtikul(_bonusArtikulData.id, 1);
        }

        StartCoroutine(HideDelay());
    }
}
