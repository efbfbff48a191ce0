/*
 * Drives one shop card for an inventory item. Setup stores the item data and callbacks, fills the
 * texture, title, short description, price and button labels, then calls UpdateItem. UpdateItem
 * caches the player's inventory entry and sets the count label and whether the buy or apply button
 * shows. The buy press checks the server and an optional collection set, then builds an
 * ArtikulBuyCommand whose success lands in OnBuyOk, while the apply press goes through useItem.
 * needData must be assigned before Setup when forRequisites is true, because the count labels read
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using player;
using evbenia;
using evbenia.network;
using evbenia.plugins;

/// <summary>
/// Виджет элемента инвентаря. Содержит ссылку на данные по инвентарному предмету. Информация, предоставляемая об элементе,
/// может разниться в зависимости от того, в каком инвентаре будет отображаться данный элемент.
/// </summary>
public class StoreItem : MonoBehaviour
{
    /// <summary>
    /// itemRound, the two button labels, infoButton and findButton are null-checked wherever used,
    /// so a prefab may leave them empty; the other references are used without checks.
    /// </summary>
    [SerializeField]
    public UITexture itemTexture;                   // текстура предмета
    [SerializeField]
    public UILabel itemName;                        // название
    [SerializeField]
    public UILabel itemDescription;                 // описание
    [SerializeField]
    public UILabel itemPriceCost;                   // цена покупки/продажи в магазине
    [SerializeField]
    public UILabel itemPriceName;                   // цена покупки/продажи в магазине
    [SerializeField]
    public UILabel itemButtonTitle;                 // надпись на кнопке
    [SerializeField]
    public UILabel itemRoundTitle;                   // количество конкретных инвентарных предметов (если есть)
    [SerializeField]
    public UILabel itemRoundTitleLeft;                   // количество конкретных инвентарных предметов (если есть)
    [SerializeField]
    public UIWidget itemRound;
    [SerializeField]
    public UISprite[] backgrounds;
    [SerializeField]
    public UISprite[] priceTypes;
    [SerializeField]
    public UISprite buttonBuy;
    [SerializeField]
    public UILabel buttonBuyLabel;
    [SerializeField]
    public UISprite buttonApply;
    [SerializeField]
    public UILabel buttonApplyLabel;
    [SerializeField]
    public SetData setData;
    [SerializeField]
    public UISprite infoButton;
    [SerializeField]
    public UISprite findButton;

    /// <summary>
    /// Null until Setup; the info, buy and apply paths return early while it is null.
    /// </summary>
    ArtikulData _artikulData;
    SetNeedData _setNeedData;
    ArtikulBuyCommand _buyCommand;
    /// <summary>
    /// Switches the count display to the "have/need" form and is the only case in which the find
    /// press does anything.
    /// </summary>
    bool _forRequisites;

    Action<ArtikulData> _onBuySuccess;
    Action<ArtikulData> _onApplySuccess;
    /// <summary>
    /// Location where the item can be searched for, taken in Setup. Values of 0 or less mean "not
    /// found" to the find and info presses, and exactly 0 triggers a fallback lookup in
    /// OnGoToLocation.
    /// </summary>
    int _locationIdForSearchItem;
    BuyPolicy _buyPolicy;
    /// <summary>
    /// Player's inventory entry for this item or its packed item, refreshed only by UpdateItem;
    /// null when the player has none.
    /// </summary>
    UserArtikulData _uad = null;

    /// <summary>
    /// Must run before any press handler. The texture size is forced to 256 by 206 whatever the
    /// source texture is.
    /// </summary>
    public void Setup(ArtikulData ad, bool forRequisites = false, Action<ArtikulData> onBuy = null, Action<ArtikulData> onApply = null)
    {
        _artikulData = ad;
        _forRequisites = forRequisites;
        _onBuySuccess = onBuy;
        _onApplySuccess = onApply;
        itemTexture.mainTexture = ad.GetTexture();
        itemTexture.width = 256;
        itemTexture.height = 206;
        itemName.text = ad.title;
        itemDescription.text = Artikuls.Instance.GetDescriptionShort(_artikulData.id);
        itemPriceCost.text = ad.price.ToString();
        itemPriceName.text = LocalizationStorage.text("shop.price");

        // Example: priceType 1 shows backgrounds[0] and priceTypes[0], while priceType 2 shows
        // backgrounds[1] and priceTypes[1].
        bool coins = (ad.priceType == 2);
        RSNGUITools.SetActive(backgrounds[0].gameObject, !coins);
        RSNGUITools.SetActive(backgrounds[1].gameObject, coins);
        RSNGUITools.SetActive(priceTypes[0].gameObject, !coins);
        RSNGUITools.SetActive(priceTypes[1].gameObject, coins);
        if (itemRound != null) RSNGUITools.SetActive(itemRound.gameObject, ad.typeID != (int)ArtikulTypeID.PACKED_HEALTH);

        if(buttonBuyLabel != null)
        {
            // Equipment gets the "study" label and everything else gets "buy"; OnBuyButtonPress
            // makes the same split when it picks the buy policy.
            if(_artikulData.typeID == (int)ArtikulTypeID.EQUIPMENT_ID)
            {
                buttonBuyLabel.text = LocalizationStorage.text("shop.study");
            }
            else
            {
                buttonBuyLabel.text = LocalizationStorage.text("shop.buy");
            }
        }

        if (buttonApplyLabel != null)
            buttonApplyLabel.text = LocalizationStorage.text("inventory.apply");

        UpdateItem();

        _locationIdForSearchItem = PlayerLocation.instance.GetLocationIdForSearchCollectionItem(_artikulData.id);

        if (DeviceInfo.Get.IsAndroidTV)
        {
            if(infoButton != null) RSNGUITools.SetActive(infoButton.gameObject, false);
            if(findButton != null) RSNGUITools.SetActive(findButton.gameObject, false); 
        }
    }

    /// <summary>
    /// With no known location it shows the "not found" window; otherwise it closes the windows and
    /// travels through RequisitesClose.
    /// </summary>
    public void OnFindPress()
    {
        if(_forRequisites)
        {
            AudioManager.Play("InterfaceAudioButtonClick");

            GameManager gm = GameManager.Get;
            if (gm != null)
            {
                if(_locationIdForSearchItem <= 0)
                {
                    InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"),
                                    LocalizationStorage.text("info_not_found_item_in_location.text"));
                    return;
                }

                // Started on GameManager rather than on this widget, so the coroutine keeps
                // running even if closing the windows deactivates the card.
                gm.StartCoroutine(RequisitesClose(_locationIdForSearchItem));
            }
        }
    }

    /// <summary>
    /// Hides the active window again and again until none is left, waits one frame, then travels;
    /// the loop ends only once HideActiveWindow leaves activeWindow null.
    /// </summary>
    public IEnumerator RequisitesClose(int locationId)
    {
        while (WindowManager.Get.activeWindow != null)
            WindowManager.Get.HideActiveWindow();

        yield return null;
        PlayerLocation.instance.GoToLocation(locationId, LocalizationStorage.text("smh.find_requisits"));
    }

    /// <summary>
    /// Packed health and type 2 items open the item info window. Other items with a non-empty
    /// description open the set-item window if a search location is known, or the "not found"
    /// window if not. An empty description gets only the click sound.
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
                // The command is handed to the info window; its callback travels to the search
                // location through OnGoToLocation.
                BuyCommand bc = new BuyCommand(BuyPolicy.Default(), delegate(BuyCommand command)
                {
                    OnGoToLocation();
                } );
                
                //Информация о предмете берется из коллекции, id предмета должен совпадать с id его ячейки в коллекции
                InfoWindowParameters.setItemInfoParamaters.buyCommand = bc;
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
            // The set check comes before the click sound, so a blocked purchase plays no click.
            if(setData != null)
            {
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

            // While ShopSessionFirstBuing is set, a priceType 2 item goes through Run. Otherwise
            // the no-money action becomes SHOW_BANK and Buy is used. OnBuyOk clears the flag after
            // a successful priceType 2 purchase, so later ones take the Buy path unless other code
            // sets it again.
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

    public void OnButtonApplyPress()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        useItem();
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_button_buy_life");
    }

    /// <summary>
    /// Packed items are looked up by pktArtikulId when both pktCnt and pktArtikulId are positive.
    /// For example, pktCnt 5 with pktArtikulId 12 reads inventory entry 12, while pktCnt 0 reads
    /// the item's own id.
    /// </summary>
    public void UpdateItem()
    {
        if(_artikulData.pktCnt>0 && _artikulData.pktArtikulId>0) _uad = PlayerInventory.Get.Artikul(_artikulData.pktArtikulId);
        else _uad = PlayerInventory.Get.Artikul(_artikulData.id);

        checkItemsQuantity();
        checkItemForUsing();
    }

    public SetNeedData needData
    {
        get { return _setNeedData; }
        set { _setNeedData = value; }
    }

    /// <summary>
    /// A null command is ignored. After the caller's callback, NGUI selection returns to the buy
    /// button if it is still visible, otherwise to the apply button.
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

        if(_artikulData.priceType == 2)
        {
            PlayerShop.ShopSessionFirstBuing = false;
        }
        if (buttonBuy.gameObject.activeInHierarchy)
            UICamera.selectedObject = buttonBuy.gameObject;
        else if (buttonApply.gameObject.activeInHierarchy)
            UICamera.selectedObject = buttonApply.gameObject;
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
    /// With no inventory entry both buttons keep their current state. A usable item shows apply
    /// instead of buy and makes apply the MiniShop's starting selection.
    /// </summary>
    void checkItemForUsing()
    {
        if (_uad == null)
            return;

        if(_uad.CanUse())
        {
            if(buttonApply != null)
            {
                RSNGUITools.SetActive(buttonApply.gameObject, true);
                MiniShop.Get.StartSelectedObject = buttonApply.gameObject;
            }

            if(buttonBuy != null) RSNGUITools.SetActive(buttonBuy.gameObject, false);
        }
        else
        {
            if (buttonApply != null) RSNGUITools.SetActive(buttonApply.gameObject, false);
            if (buttonBuy != null) RSNGUITools.SetActive(buttonBuy.gameObject, true);
        }
    }

    /// <summary>
    /// A count of zero or less is wrapped in NGUI color markup. For requisites, 2 owned of 5 needed
    /// puts "2" in itemRoundTitleLeft and "/5" in itemRoundTitle.
    /// </summary>
    void checkItemsQuantity()
    {
        int cnt = (_uad == null) ? 0 : _uad.cnt;

        if(_forRequisites)
        {
            if(cnt <= 0)
                itemRoundTitleLeft.text = String.Format("[b32304]{0}[-]", cnt.ToString());
            else
                itemRoundTitleLeft.text = cnt.ToString();

            itemRoundTitle.text = "/" + _setNeedData.value2;
        }
        else
        {
            if (cnt <= 0)
                itemRoundTitle.text = String.Format("[b32304]{0}[-]", cnt.ToString());
            else
                itemRoundTitle.text = cnt.ToString();
        }
    }

    /// <summary>
    /// Returns silently unless UserArtikulsStorage has an entry that CanUse.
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

        if (_artikulData.typeID == 7)
        {
            DropManager.Get.addCommandResult(comRes);
        }

		// Reached only after a successful use, because every failure path returns earlier.
		AudioManager.Play("InterfaceAudioGetEnergy");
    }

    /// <summary>
    /// A location id of exactly 0 is replaced by any location with a contract before travelling.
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
