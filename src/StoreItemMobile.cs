/*
 * Drives one two-sided shop card for an inventory item. The face shows texture, title, count and a
 * buy or apply button; the backface shows title, short description and its own buy or apply
 * button. Setup stores the item and callbacks, fills both sides and their localized labels, then
 * looks up the search location used by the info press. Buying and applying follow StoreItem's
 * path, except that a successful purchase also refreshes the count and buttons. The checks read
 * the inventory on every call, _isBackface picks which side's buttons they toggle, and needData
 * must be set before Setup for requisites.
 */
using UnityEngine;
using System;
using player;
using evbenia;
using evbenia.network;
using evbenia.plugins;

/// <summary>
/// Виджет элемента инвентаря. Содержит ссылку на данные по инвентарному предмету. Информация, предоставляемая об элементе,
/// может разниться в зависимости от того, в каком инвентаре будет отображаться данный элемент.
/// </summary>
public class StoreItemMobile : MonoBehaviour
{
    /// <summary>
    /// Every face and backface field this script writes is used without a null check, except
    /// faceItemQuantity, so a prefab must assign them.
    /// </summary>
    [Header("Face")]
    [SerializeField]
    public UIWidget faceWidget;
    [SerializeField]
    public UISprite faceBanner;
    [SerializeField]
    public UILabel faceBannerLabel;
    [SerializeField]
    public UISprite faceButtonInfo;
    [SerializeField]
    public UITexture faceItemTexture;
    [SerializeField]
    public UILabel faceItemLabel;
    [SerializeField]
    public UISprite faceItemQuantity;
    [SerializeField]
    public UILabel faceItemQuantityLabel;
    [SerializeField]
    public UILabel faceItemQuantityRightLabel;
    [SerializeField]
    public UISprite faceButtonBuy;
    [SerializeField]
    public UILabel faceButtonBuyLabel;
    [SerializeField]
    public UILabel faceButtonBuyCostLabel;
    [SerializeField]
    public UISprite faceButtonBuyPriceTypeCoin;
    [SerializeField]
    public UISprite faceButtonBuyPriceTypeReal;
    [SerializeField]
    public UISprite faceButtonApply;
    [SerializeField]
    public UILabel faceButtonApplyLabel;
    [SerializeField]
    public UISprite faceBackgroundCommon;
    [SerializeField]
    public UISprite faceBackgroundReal;
    
    [Header("Backface")]
    [SerializeField]
    public UIWidget backfaceWidget;
    [SerializeField]
    public UISprite backfaceButtonReturn;
    [SerializeField]
    public UILabel backfaceItemLabel;
    [SerializeField]
    public UILabel backfaceItemDescriptionLabel;
    [SerializeField]
    public UISprite backfaceButtonBuy;
    [SerializeField]
    public UILabel backfaceButtonBuyLabel;
    [SerializeField]
    public UILabel backfaceButtonBuyCostLabel;
    [SerializeField]
    public UISprite backfaceButtonBuyPriceTypeCoin;
    [SerializeField]
    public UISprite backfaceButtonBuyPriceTypeReal;
    [SerializeField]
    public UISprite backfaceButtonApply;
    [SerializeField]
    public UILabel backfaceButtonApplyLabel;
    [SerializeField]
    public UISprite backfaceBackgroundCommon;
    [SerializeField]
    public UISprite backfaceBackgroundReal;

    [SerializeField]
    public SetData setData;

    /// <summary>
    /// Null until Setup; the info, buy and apply handlers return early while it is null.
    /// </summary>
    private ArtikulData _artikulData;
    SetNeedData _setNeedData;
    ArtikulBuyCommand _buyCommand;
    bool _forRequisites;
    /// <summary>
    /// Which side is showing; checkItemForUsing toggles only that side's buttons. It starts false,
    /// so a fresh card treats the face as active.
    /// </summary>
    bool _isBackface;

    Action<ArtikulData> _onBuySuccess;
    Action<ArtikulData> _onApplySuccess;
    /// <summary>
    /// Taken in Setup. Values of 0 or less mean "not found" to the info press, and exactly 0
    /// triggers the fallback in OnGoToLocation.
    /// </summary>
    int _locationIdForSearchItem;
    BuyPolicy _buyPolicy;

    /// <summary>
    /// The quantity badge is hidden for packed health items. The face is filled first, then the
    /// backface, then the fixed labels, and the search location is looked up last.
    /// </summary>
    public void Setup(ArtikulData ad, bool forRequisites = false, Action<ArtikulData> onBuy = null, Action<ArtikulData> onApply = null)
    {
        _artikulData = ad;
        _forRequisites = forRequisites;
        _onBuySuccess = onBuy;
        _onApplySuccess = onApply;

        if (faceItemQuantity != null) RSNGUITools.SetActive(faceItemQuantity.gameObject, ad.typeID != (int)ArtikulTypeID.PACKED_HEALTH);
        
        initFace();
        initBackFace();
        initTexts();

        _locationIdForSearchItem = PlayerLocation.instance.GetLocationIdForSearchCollectionItem(_artikulData.id);
    }

    /// <summary>
    /// Example: priceType 2 shows faceButtonBuyPriceTypeReal and faceBackgroundReal, while
    /// priceType 1 shows the Coin icon and the Common background.
    /// </summary>
    private void initFace()
    {
        faceItemTexture.mainTexture = _artikulData.GetTexture();
        faceItemLabel.text = _artikulData.title;
        faceButtonBuyCostLabel.text = _artikulData.price.ToString();
        checkItemsQuantity();
        checkItemForUsing();

        if(_artikulData.priceType == 2)
        {
            RSNGUITools.SetActive(faceButtonBuyPriceTypeCoin.gameObject, false);
            RSNGUITools.SetActive(faceButtonBuyPriceTypeReal.gameObject, true);
            RSNGUITools.SetActive(faceBackgroundCommon.gameObject, false);
            RSNGUITools.SetActive(faceBackgroundReal.gameObject, true);
        }
        else
        {
            RSNGUITools.SetActive(faceButtonBuyPriceTypeCoin.gameObject, true);
            RSNGUITools.SetActive(faceButtonBuyPriceTypeReal.gameObject, false);
            RSNGUITools.SetActive(faceBackgroundCommon.gameObject, true);
            RSNGUITools.SetActive(faceBackgroundReal.gameObject, false);
        }
    }

    /// <summary>
    /// Matches initFace plus the short description. On a fresh card its checks still toggle the
    /// face buttons, because _isBackface is false; the backface buttons are set when
    /// switchSlotToBackface runs.
    /// </summary>
    private void initBackFace()
    {
        backfaceItemLabel.text = _artikulData.title;
        backfaceItemDescriptionLabel.text = Artikuls.Instance.GetDescriptionShort(_artikulData.id);
        backfaceButtonBuyCostLabel.text = _artikulData.price.ToString();
        checkItemsQuantity();
        checkItemForUsing();

        if(_artikulData.priceType == 2)
        {
            RSNGUITools.SetActive(backfaceButtonBuyPriceTypeCoin.gameObject, false);
            RSNGUITools.SetActive(backfaceButtonBuyPriceTypeReal.gameObject, true);
            RSNGUITools.SetActive(backfaceBackgroundCommon.gameObject, false);
            RSNGUITools.SetActive(backfaceBackgroundReal.gameObject, true);
        }
        else
        {
            RSNGUITools.SetActive(backfaceButtonBuyPriceTypeCoin.gameObject, true);
            RSNGUITools.SetActive(backfaceButtonBuyPriceTypeReal.gameObject, false);
            RSNGUITools.SetActive(backfaceBackgroundCommon.gameObject, true);
            RSNGUITools.SetActive(backfaceBackgroundReal.gameObject, false);
        }
    }

    /// <summary>
    /// Both buy buttons use one localization key for every item type, unlike the study/buy split in
    /// StoreItem.
    /// </summary>
    private void initTexts()
    {
        faceButtonBuyLabel.text = LocalizationStorage.text("info_window_buttons.buy_once.text");
        faceButtonApplyLabel.text = LocalizationStorage.text("inventory.apply");
        faceBannerLabel.text = LocalizationStorage.text("bankWindow.defaul_header");

        backfaceButtonApplyLabel.text = LocalizationStorage.text("inventory.apply");
        backfaceButtonBuyLabel.text = LocalizationStorage.text("info_window_buttons.buy_once.text");
    }

    /// <summary>
    /// Only plays the click sound; no search or travel happens here.
    /// </summary>
    public void OnFindPress()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
    }

    /// <summary>
    /// Returns from the backface to the face, refreshing the face count and buttons on the way.
    /// </summary>
    public void OnSwitchBackPress()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        switchSlotToFace();
    }

    /// <summary>
    /// Packed health and type 2 items open the item info window. Other items with a description
    /// open the set-item window if a search location is known, or "not found" if not. An empty
    /// description gets only the click.
    /// </summary>
    public void OnInfoPress()
    {
        AudioManager.Play("InterfaceAudioButtonClick");

        if (_artikulData == null)
            return;

        //Показываем инфо предмета
        if(_artikulData.typeID == (int)ArtikulTypeID.PACKED_HEALTH || _artikulData.typeID == 2)
        {
            InfoWindowParameters.itemInfoParamaters.value1 = _artikulData.id;
            InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
            return;
        }

        //Если есть описание - показываем описание
        if (_artikulData.description.Length > 0)
        {
            //Переделано под унификацию окон предметов и сетов
            if(_locationIdForSearchItem > 0)
            {
                // The command goes to the info window; its callback travels through
                // OnGoToLocation.
                BuyCommand bc = new BuyCommand(BuyPolicy.Default(), delegate(BuyCommand command)
                {
                    OnGoToLocation();
                } );
                
                //Информация о предмете берется из коллекции, id предмета должен совпадать с id его ячейки в коллекции
                InfoWindowParameters.setItemInfoParamaters.buyCommand = bc;
                // These parameter objects are static and shared, so every field used is
                // overwritten before each Show.
                InfoWindowParameters.setItemInfoParamaters.value1 = _artikulData.id;
                InfoWindowParameters.setItemInfoParamaters.value2 = _locationIdForSearchItem;
                InfoWindow.Show(InfoWindowParameters.setItemInfoParamaters);
            }
            else
            {
                InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"),
                                LocalizationStorage.text("info_not_found_item_in_location.text"));
            }
        }
    }

    /// <summary>
    /// The tutorial check runs even when useItem returned early without using anything.
    /// </summary>
    public void OnButtonApplyPress()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        useItem();
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_button_buy_life");
    }

    /// <summary>
    /// В данном случае эта кнопка может служить для покупки артефактов и базы, активации синглальной базы и использования эликсиров,
    /// но сам виджет - не инвентарь и в то же время инвентарный предмет может принадлежать только инвентарю игрока, ошибки не будет. 
    /// Там только не будет отображаться информация о типе.
    /// </summary>
    public void OnBuyButtonPress()
    {
        // The first delegate performs the purchase and the second shows the no-internet window;
        // IsServerAvailable decides which one runs.
        Utils.IsServerAvailable(delegate()
        {
            if(setData != null)
            {
                // The set check comes before the click sound, so a blocked purchase plays no
                // click.
                if (!CheckSetCollected())
                    return;
            }

            AudioManager.Play("InterfaceAudioButtonClick");
            
            if (_artikulData == null)
				return;
            
            if(_artikulData.typeID == (int)ArtikulTypeID.EQUIPMENT_ID)
            {
                _buyPolicy = BuyPolicy.BuyEquipPolicy();
            }
            else
            {
                _buyPolicy = BuyPolicy.MiniStorePolicy();
            }

			_buyCommand = new ArtikulBuyCommand(_artikulData.id, 1, _buyPolicy, OnBuyOk);

            // While ShopSessionFirstBuing is set, a priceType 2 item goes through Run; otherwise
            // the no-money action becomes SHOW_BANK and Buy is used. OnBuyOk clears the flag after
            // a priceType 2 success.
            if (PlayerShop.ShopSessionFirstBuing && _artikulData.priceType == 2)
            {
                _buyCommand.Run();
            }
            else
            {
                _buyCommand.policy.noMoneyAction = BuyAction.SHOW_BANK;
                _buyCommand.Buy();
            }

            player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_button_buy_life");
        },
        delegate()
        {
            InfoWindow.Show(InfoWindowParameters.infoWindowsNoInternet);
        });
    }

    /// <summary>
    /// Nothing is cached here; both checks query PlayerInventory themselves, by the item's own id
    /// only.
    /// </summary>
    public void UpdateItem()
    {
        checkItemsQuantity();
        checkItemForUsing();
    }

    public SetNeedData needData
    {
        get { return _setNeedData; }
        set { _setNeedData = value; }
    }

    /// <summary>
    /// A null command is ignored. The card refreshes after the caller's callback so its count and
    /// buttons reflect the purchase, then the first-purchase flag is cleared for priceType 2.
    /// </summary>
    void OnBuyOk(BuyCommand buyCommand)
    {
		if(buyCommand == null)
		{
			return;
		}

        if(_onBuySuccess != null)
        {
            _onBuySuccess.Invoke(_artikulData);
        }
        UpdateItem();

        if (_artikulData.priceType == 2)
        {
            PlayerShop.ShopSessionFirstBuing = false;
        }
    }

    /// <summary>
    /// The flag is set before the checks so that they update the backface buttons, and only then
    /// are the visible widgets swapped.
    /// </summary>
    void switchSlotToBackface()
    {
        _isBackface = true;

        checkItemsQuantity();
        checkItemForUsing();

        faceWidget.gameObject.SetActive(false);
        backfaceWidget.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the flag first so the checks update the face buttons before the face widget is shown
    /// again.
    /// </summary>
    void switchSlotToFace()
    {
        _isBackface = false;

        checkItemsQuantity();
        checkItemForUsing();

        faceWidget.gameObject.SetActive(true);
        backfaceWidget.gameObject.SetActive(false);
    }

    /// <summary>
    /// With no inventory entry both buttons keep their current state. Otherwise a usable item shows
    /// apply and hides buy on the active side only; the other side is left untouched.
    /// </summary>
    void checkItemForUsing()
    {
        UserArtikulData uad = PlayerInventory.Get.Artikul(_artikulData.id);

        if (uad == null)
            return;

        if(uad.CanUse())
        {
            if(_isBackface)
            {
                RSNGUITools.SetActive(backfaceButtonBuy.gameObject, false);
                RSNGUITools.SetActive(backfaceButtonApply.gameObject, true);
            }
            else
            {
                RSNGUITools.SetActive(faceButtonBuy.gameObject, false);
                RSNGUITools.SetActive(faceButtonApply.gameObject, true);
            }
        }
        else
        {
            if(_isBackface)
            {
                RSNGUITools.SetActive(backfaceButtonBuy.gameObject, true);
                RSNGUITools.SetActive(backfaceButtonApply.gameObject, false);
            }
            else
            {
                RSNGUITools.SetActive(faceButtonBuy.gameObject, true);
                RSNGUITools.SetActive(faceButtonApply.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Returns true only when setData is set and collected; when it is not collected, the "need to
    /// collect" window opens with the set id.
    /// </summary>
    bool CheckSetCollected()
    {
        bool collected = false;

        if (setData != null)
        {
            collected = PlayerCollections.Get.IsCollected(setData.id);

            if (!collected)
            {
                InfoWindowParameters.setNeedCollectParameters.value1 = setData.id;
                InfoWindow.Show(InfoWindowParameters.setNeedCollectParameters);
            }
        }
        return collected;
    }

    /// <summary>
    /// Always writes the face labels, whichever side is showing. A count of zero or less gets NGUI
    /// color markup. For requisites, 2 owned of 5 needed shows "2" and "/5"; otherwise only the
    /// count label changes.
    /// </summary>
    void checkItemsQuantity()
    {
        UserArtikulData uad = PlayerInventory.Get.Artikul(_artikulData.id);
        int cnt = (uad == null) ? 0 : uad.cnt;

        if(_forRequisites)
        {
            if(cnt <= 0)
                faceItemQuantityLabel.text = String.Format("[b32304]{0}[-]", cnt.ToString());
            else
                faceItemQuantityLabel.text = cnt.ToString();

            faceItemQuantityRightLabel.text = "/" + _setNeedData.value2;
        }
        else
        {
            if (cnt <= 0)
                faceItemQuantityLabel.text = String.Format("[b32304]{0}[-]", cnt.ToString());
            else
                faceItemQuantityLabel.text = cnt.ToString();
        }
    }

    /// <summary>
    /// Returns silently unless UserArtikulsStorage has an entry that CanUse. Unlike StoreItem, no
    /// sound plays after a successful use.
    /// </summary>
    void useItem()
    {
        if (_artikulData == null)
            return;

        UserArtikulData uad = UserArtikulsStorage.Get.GetArtikul(_artikulData.id);

        if (uad == null || uad.CanUse() == false)
            return;

        CommandResult comRes = PlayerInventory.Get.useArtikul(_artikulData.id, true, uad);

        // Synced events are committed before the result is checked, so they go out whether or not
        // the use succeeded.
        EventManager.Get.CommitSyncEvents();

        if (!comRes.isResultOk)
        {
            InfoWindow.Show(LocalizationStorage.text("error.cant_use_item"),
                            LocalizationStorage.text(_artikulData.UseError(comRes.result)));
            return;
        }
        
        // For type 2 items a location-leave event is fired and committed, and the mini shop
        // closes, before the caller's apply callback runs.
        if(comRes.isResultOk && _artikulData.typeID == 2)
        {
            // заглушка на сообщения при похищении
            EventManager.Get.FireEvent(EngineEvent.PLAYER_LEAVES_LOCATION);
            EventManager.Get.CommitSyncEvents();
            MiniShop.Get.Hide();
        }

        if (_onApplySuccess != null)
        {
            _onApplySuccess.Invoke(_artikulData);
        }

        // Type 7 results are passed on to DropManager after the apply callback has run.
        if(_artikulData.typeID == 7)
        {
            DropManager.Get.addCommandResult(comRes);
        }
    }

    /// <summary>
    /// A location id of exactly 0 is replaced by any location with a contract, then all windows are
    /// hidden after travel starts.
    /// </summary>
    void OnGoToLocation()
    {
        //Дополнительная проверка локации этапа - например если это единичный триггер с предметом для коллекции
        if(_locationIdForSearchItem == 0)
            _locationIdForSearchItem = PlayerLocation.instance.GetLocationIdWithContract(PlayerLocation.SearchCondition.None);

        PlayerLocation.instance.GoToLocation(_locationIdForSearchItem, LocalizationStorage.text("smh.find_requisits"));

        WindowManager.Get.HideAllWindow();
    }
    
}
