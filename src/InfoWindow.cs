using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using player;

public class InfoWindow : BaseWindow2
{
	public static class InfoType
	{
		public const int UNLOCK_LOCATION_FOR_REAL = (int)MONEY_TYPE.REAL;
	}

	public UITexture npcHolder;
	public UILabel npcName;
	public UITexture itemHolder;
	public UISprite itemBackground;
	public UILabel itemName;
	public UISprite itemNameBackground;

	public UILabel headerLabel;
	public UILabel descriptionLabel;
	public UIButton closeButton;
	public UIButton okButton;
	public UILabel okLabel;
	public UIButton rightButton;
	public UILabel rightBtnLabel;


	public UILabel moneyLabel;
	public UILabel coinLabel;
	public UILabel rubyLabel;

	public UILabel priceTitle;
	public UILabel priceLabel;
	public UISprite priceGoldIcon;
	public UISprite priceRubyIcon;

	public UISprite countSprite;
	public UILabel countLabel;

	public UILabel addBtnLabel;

	private InfoWindowController _controller;
	private InfoWindowParameters _parameters;

    private static Dictionary<string, InfoWindowController> _listControllers = null;

	private static InfoWindow instance;

	public static InfoWindow Get
	{
		get { return instance; }	
	} 

	/// <summary>
	/// Используется для показа простого окна с сообщением.
	/// </summary>
	/// <param name="title">Заголовок информационного сообщения.</param>
	/// <param name="description">Описание информационного сообщения.</param>
	public static void Show(string title, string description)
	{
		InfoWindowParameters.infoWindowsDefaultParameters.title = title;
		InfoWindowParameters.infoWindowsDefaultParameters.description = description;
		Show(InfoWindowParameters.infoWindowsDefaultParameters);
	}

	public static void Show(InfoWindowParameters parameters)
	{
        string window_name = string.Empty;
        switch (parameters.wndCode)
        {
            case "need_requisit":
            case "item_group_buying":
        	case "show_exp_info" :
        	case "show_live_info" :
        	case "locked_tab" :
        	case "coming_soon" :
        	case "coming_soon_pvp_shop" :
        	case "trick_info":
            case "reward_already_received":

            case "reward_expired":
            case "bad_connect":
        		window_name = "InfoWindowNpcOneBtn";
        		break;

        	case "item_info" :
        	case "equip_item_info" :
        	case "home_item_info" :
        	case "set_item_info" :
        	case "unwear_item" :
        	case "item_use" :
        	case "stars_low_for_entrance" :
        		window_name = "InfoWindowItem";
        		break;

        	case "open_item_for_real":
        	case "open_room_for_real":
        	case "item_multi_buying":
        	case "item_all_buying":
        	case "upgrade_artikul":
        	case "room_trick_buy":
        	case "upgrade_home" :
                window_name = "InfoWindowItemBuy";
                break;

            case "location_req_find_or_buy":
        	case "room_trick_buy_play":
                window_name = "InfoWindowItemBuyTwoButton";
                break;

            case "exit_from_app":
        	case "run_pause_exit" :
        	case "mana_buy_or_find":
                window_name = "InfoWindowNpcTwoBtn";
                break;
            case "buy_reroll_quest_in_location":
			window_name = "InfoWindowRerollQuestBuy";
			break;
        	case "need_power" :
                window_name = "InfoWindowPvpLock";
                break;

            default:
                window_name = "InfoWindowNpcOneBtn";
                break;
        }

        InfoWindow newWindow = LoadUI(window_name) as InfoWindow;
        newWindow.windowParams.layer = 2;

        if(instance != null)
        {
            instance.Close();
        }
        
        ((BaseWindow2)newWindow).Show(parameters);
	}	      

	#region Overrided methods    

	public override void OnShow(System.Object parameters)
	{
		base.OnShow(parameters);
		instance = this;
		_parameters = parameters as InfoWindowParameters;

		InitView();
		InitLogicControllers();

		if (_listControllers.ContainsKey(_parameters.wndCode) == false)
		{
			_controller = _listControllers["default"];
		}
		else
		{
			_controller = _listControllers[_parameters.wndCode];
		}

        _controller.SetInfoWndData(InfoWindowStorage.Get.GetInfoWindowData(_parameters.wndCode));
        _controller.SetView(this);

        updateData();

        #if UNITY_ANDROID
        if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
        {
            player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_upgrade_tv");
        }
        #endif
	}
		
	protected override void OnShowTV()
	{
		base.OnShowTV();

		if(okButton != null && StartSelectedObject == null)
		{
			UICamera.selectedObject = okButton.gameObject;
			StartSelectedObject = okButton.gameObject;
		}
	}

	private void updateData()
	{
		if (_controller == null)
		{
			return;
		}
		_controller.UpdateData();
	}

	public override void OnHide()
	{
		base.OnHide();

		if (_parameters != null && _parameters.cancelCallBack != null && _parameters.isNeedCancelCallbackOnHide)
		{
			_parameters.cancelCallBack(null);
		}

		instance = null;
		
		Release();

		EventManager.Get.RemoveListener(EngineEvent.MONEY_SET, onEvent);
	}
	#endregion

	#region Инициализация

	/// <summary>
	/// Производит оформление информационного окна.
	/// В данном методе не устанавливается тип информационного окна,
	/// а также не устанавливаются обработчики событий на игровые кнопки окна.
	/// </summary>
	private void InitView()
	{
		if (priceTitle != null)
		{
			priceTitle.text = LocalizationStorage.text("shop.price");
		}

		if (coinLabel != null)
		{
			setCoins(PlayerMoney.Get.GetGameMoney());
		}

		if (rubyLabel != null)
		{
			setDiamonds(PlayerMoney.Get.GetRealMoney());
		}

		if (coinLabel != null || rubyLabel != null)
		{
			moneyLabel.text = LocalizationStorage.text("infoWindow.YouHave");

			EventManager.Get.AddListener(EngineEvent.MONEY_SET, onEvent);
		}

		if (addBtnLabel != null)
		{
			addBtnLabel.text = LocalizationStorage.text("shop.add");
		}
	}

	/// <summary>
	/// Устанавливает уже созданные параметры инфо окна.
	/// Функция испольуется в случае когда последуюющие окна большей частью используют
	/// параметры предыдущего окна, но имеют свое оформление.
	/// </summary>
	/// <param name="parameters"> Параметры для инициализации информационного окна. </param>
	public void SetParams(InfoWindowParameters parameters)
	{
		_parameters = parameters;
	}

	/// <summary>
	/// Устанавливает контроллер для обработки событий окна.
	/// </summary>
	/// <param name="controller"> Контроллер </param>
	public void SetController(InfoWindowController controller)
	{
		_controller = controller;
	}

	/// <summary>
	/// Создает контроллеры окна для каждого кода окна (wndCode).
	/// Контроллер обрабатывает нажатия кнопок и тексты сообщений:
	/// для кнопок, для стоимости покупок и т.д. 
	/// </summary>
	private void InitLogicControllers()
	{
		if (_listControllers != null)
		{
			return;
		}

        EquipParamInfoWindowController equipParamController = new EquipParamInfoWindowController();

        Dictionary<string, InfoWindowController> dict = new Dictionary<string, InfoWindowController>();
        dict.Add("default", new InfoWindowController());
        dict.Add("item_multi_buying", new MultiBuyingWindowController());
        dict.Add("to_bank", new ToBankWindowController());
        dict.Add("open_item_for_real", new UnlockItemWindowController());
        dict.Add("unwear_item", new UnwearItemWindowController());
        dict.Add("open_room_for_real", new UnlockLocationForRealController());
        dict.Add("block_hash_user_param", new BlockHashParamsController(true));
        dict.Add("reload_game", new ReloadGameParamsController());
        dict.Add("update_message", new UpdateGameParamsController());
        dict.Add("cheater_warning", new TimeCheatsWarningWindowController());
        dict.Add("time_cheating_block", new TimeCheatsBlockWindowController());

        dict.Add("item_group_buying", new PackOfItemsBuyingController() );
		dict.Add("upgrade_artikul", new UpgradeArtikulWindowController());
		dict.Add("room_trick_buy", new RoomTrickWindowController());
        
		dict.Add("item_info", new ItemInfoWindowController());
		dict.Add("trick_info", new ItemInfoWindowController());
        dict.Add("set_item_info", new SetItemInfoWindowController());
        dict.Add("item_use", new UseItemWindowController());
        dict.Add("equip_item_info", new EquipItemInfoWindowController());

		dict.Add("location_req_find_or_buy", new LocationReqFindOrBuyWindowController());
		dict.Add("room_trick_buy_play", new LocationReqFindOrBuyWindowController());

        dict.Add("exit_from_app", new InfoWindowController());
        dict.Add("stars_low_for_entrance", new FindLocationForStar());

        dict.Add("buy_reroll_quest_in_location", new BuyQuestRollController());
		dict.Add("mana_buy_or_find", new ManaFindOrBuyWindowController());
        
        dict.Add("set_block_info", new SetNeedCollectInfoWindowController());
        dict.Add("home_item_info", new HomeItemInfoWindowController());
		dict.Add("upgrade_home", new UpgradeFloorWindowController());
		dict.Add("info_model", new InfoWindowController());
		dict.Add("item_all_buying", new BuyAllArtikulWindowController());

        dict.Add("need_power", new PvpLockedWindowController());
		dict.Add("show_health_info", equipParamController);
		dict.Add("show_defence_info", equipParamController);
		dict.Add("show_rage_per_kill_info", equipParamController);

        //Pvp beat
        dict.Add("cheater_user_exlude_pvp", new BlockHashParamsController(false));
        dict.Add("error_enter_pvp", new InfoWindowController());
        dict.Add("info_player_pvp", new InfoWindowController());
        dict.Add("rivals_home_protect", new InfoWindowController());
        dict.Add("stars_info", new InfoWindowController());
        dict.Add("authority_get_pvp", new InfoWindowController());
        dict.Add("money_get_pvp", new InfoWindowController());
        dict.Add("prey_get_pvp", new InfoWindowController());

        dict.Add("reward_already_received", new InfoWindowController());
        dict.Add("reward_expired", new InfoWindowController());
        dict.Add("bad_connect", new InfoWindowController());
        dict.Add("need_requisit", new FindRequisitInfoWindowController());

        _listControllers = dict;
	}

	public void SetNpcImage(bool visible, int npcId = -1)
	{
		if (visible == false || npcId == -1)
		{
			return;
		}

		QuestCharacterData npc = QuestCharacterStorage.Get.getCharacter(npcId);

		if (npc == null)
		{
			return;
		}

		if (npcName != null)
		{
			npcName.text = LocalizationStorage.text(npc.title);
		}

		if (npcHolder != null)
		{
			Texture2D icon = npc.GetTexture(TypeNpcImage.DIALOG);
			npcHolder.mainTexture = icon;
		}
	}

	public void SetOkText(string text)
	{
		if (okLabel != null)
		{
			okLabel.text = text;
		}
	}

	public void SetRightBtnText(string text)
	{
		if (rightBtnLabel != null)
		{
			rightBtnLabel.text = text;
		}
	}

	public void SetDescriptionText(string text)
	{
		if (descriptionLabel != null)
		{
			descriptionLabel.text = text;
		}
	}

	public void SetHeaderText(string text)
	{
		if (headerLabel != null)
		{
			headerLabel.text = text;
		}
	}

	public void SetArtikulImage(bool visible, string artikulName = null, string icon = null)
	{
		if (itemHolder != null && icon != null && icon != "")
		{
			Texture icon_tex = IconLoader.getTexture(icon);
			itemHolder.mainTexture = icon_tex;
		}

		if (itemName != null)
		{
			itemName.text = artikulName;
		}
	}

	public void SetImage(string icon)
	{
        if (itemHolder != null )
        {
            Texture icon_tex = IconLoader.getTexture(icon);
            itemHolder.mainTexture = icon_tex;
        }
    }

	public void UpdatePriceUnderDescription(int priceType, int amount)
	{
		bool isRubyIcon = priceType == 2;
		RSNGUITools.SetActive(priceRubyIcon.gameObject, isRubyIcon);
		RSNGUITools.SetActive(priceGoldIcon.gameObject, !isRubyIcon);

		priceLabel.text = amount.ToString();
	}
	
	public void UpdatePrice(int priceType, int amount)
	{
		UpdatePriceUnderDescription(priceType, amount);
		if (priceType == 2)
		{
            itemBackground.spriteName = "item_bg_green";
            itemNameBackground.spriteName = "item_title_green";
		}
		else
		{		
			itemBackground.spriteName = "item_bg";
            itemNameBackground.spriteName = "item_title_red";
		}
	}
	
	#endregion
	

	#region Обработчики событий кнопок.
    public void OnBuyButton()
	{
		if (_controller == null)
		{
			return;
		}

        AudioManager.Play("InterfaceAudioButtonClick");
        _controller.OnBuyButton();
    }

	public void OnOkButton()
	{
		if (_controller == null)
		{
			return;
		}

        AudioManager.Play("InterfaceAudioButtonClick");

        _controller.OnOkButton();
	}

	public void  OnRightButton()
	{
		if (_controller == null)
		{
			return;
		}

        AudioManager.Play("InterfaceAudioButtonClick");

        _controller.OnRightButton();
	}

	public void OnCancelButton()
	{
		Close();
		
		if (_controller == null)
		{
			return;
		}
        
        AudioManager.Play("InterfaceAudioButtonClick");

        _controller.OnCancelButton();
	}

	public void OnExitButton()
	{
		bool close = true;

		if (_controller != null)
		{
			close = _controller.OnExitButton();
		}

		if (close)
		{
            AudioManager.Play("InterfaceAudioButtonClick");
			Close();
		}
	}

    public void OnAddClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");

        int moneyType = 2;
        if (_parameters.buyCommand != null)
        {
            _parameters.buyCommand.getMoney(ref moneyType);            
        }

        BillingStorage.Get.ShowBankWindow((MoneyType)moneyType);
    }
    #endregion


	#region Управление состоянием окна.
	public void Close()
	{
		Hide();
		
		if (windowParams.isModal)
		{
			Time.timeScale = 1.0f;
		}
	}
	#endregion

    #region Устанавливаем иконки для items
    public void SetQuestImage(int questIcon)
    {
        Texture icon_tex = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.EXPERIENCE_ICON).GetTexture();
        if (itemHolder != null)
        {
            itemHolder.mainTexture = icon_tex;
        }
    }

    public void SetItemImage(Texture2D texture)
    {
        if(itemHolder != null && texture != null)
        {
            itemHolder.mainTexture = texture;
        }
    }
    #endregion

    private void onEvent(EngineEvent eventType, EventData eventParams)
	{
		if (eventType == EngineEvent.MONEY_SET)
		{
			setCoins(PlayerMoney.Get.GetGameMoney());
			setDiamonds(PlayerMoney.Get.GetRealMoney());
		}
	}

	private void setCoins(int coins)
	{
		if (coinLabel != null)
		{
			coinLabel.text = coins.ToString();
		}
	}

	private void setDiamonds(int diam)
	{
		if (rubyLabel != null)
		{
			rubyLabel.text = diam.ToString();
		}
	}

	public void SetCount(int cnt)
	{
		RSNGUITools.SetActive(countSprite.gameObject, cnt > 0);
		countLabel.text = cnt.ToString();
	}

	public InfoWindowParameters infoWindowParameters
	{
		get { return _parameters; }
	}

	public void SetModalState(bool isModal)
	{
		windowParams.isModal = isModal;
	}

    private void LateUpdate()
    {
        if (windowParams.isModal)
        {
            Time.timeScale = 0.0f;
        }
    }
}
