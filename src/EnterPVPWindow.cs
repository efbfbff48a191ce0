/*
 * Shows the screen before an attack on an enemy house: enemy name, level, honor level, defence
 * percent, star cost and possible rewards, plus buttons to start, reroll, search or close. One
 * open window is tracked in `_instance`, which `OnShow` sets and `OnHide` clears, and `ShowWindow`
 * does nothing while it is set. `OnShow` reads the enemy data, builds every widget in `Setup` and
 * subscribes to star and skill events so the recommendation stays current. The start button either
 * launches the tutorial fake level or asks the network to attack, and `StartLoad` then swaps the
 * screen to its loading state. `SetLoadingLevelState` later closes everything once the level has
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using evbenia.plugins;

public class EnterPVPWindow : BaseWindow2
{
    /// <summary>
    /// Fallback splash entry, used when the target floor is unknown or has no splash id of its own.
    /// </summary>
    private const int BACKGROUND_SPLASH_ID = 8;

    public EnterLocationShutters shutters;
    public NPCEnterLocation platform;

    public UIWidget enemyAttackContainer; 

    public UIWidget backgroundImage;

    public GameObject scrollElement;
    public UIWidget rewardScrollWidget;
    public UILabel rewardLabel;
    public UIScrollView rewardScroll;
    public UIGrid rewardGrid;
    public UIWidget needScrollWidget;
    public UILabel needLabel;
    public UIScrollView needScroll;
    public UIGrid needGrid;

    public UILabel header;
    public UILabel defenceLabel;
    public UILabel defencePercentValue;
    public UISprite defenceProgress;

    public UILabel enemyName;
    public UILabel enemyLevelValue;
    public UILabel enemyHonorValue;

    public UILabel changeBtnLabel;
    public UILabel changeBtnPriceValue;


    public UISprite arrowLeft;
    public UISprite arrowRight;
    public UILabel btnStartLabel;
    public EquipmentHeroRT equipEnemyRT;
    public EnterLocationRecommend recommended;
	
    public EnterLocationProgressBar enterLocationProgressBar;
    public UIWidget progressLoadingWidget;

    public UIWidget startButtonWidget;
    public UISprite startButton;
    public UIWidget closeButtonWidget;
    public UISprite closeButton;
    public UILabel closeButtonLabel;
    public UIWidget findButtonWidget;

	private EnemyHouse _enemyHouse;
    private PvPLoadInfo _enemyHouseLoadInfo;
    private int _battleIdForRevenge;
    private bool _isPvPStart;

    private static EnterPVPWindow _instance;
    public static EnterPVPWindow Get
    {
        get { return _instance; }
    }

   
    /// <summary>
    /// A revenge id of 0 means a normal attack; the id reaches `OnShow` as userData, and any
    /// nonzero value hides the find button.
    /// </summary>
    public static void ShowWindow(int battleIdForRevenge = 0)
    {
        if(_instance != null) return;

        EnterPVPWindow window = (EnterPVPWindow)LoadUI("EnterPVP");
        window.windowParams.layer = 2;
        window.windowParams.wholeScreen = true;

        window.Show(battleIdForRevenge);
    }


    public override void OnShow(object userData)
    {
        base.OnShow(userData);
        _instance = this;

        // Missing userData is read as 0, the non-revenge case.
        _battleIdForRevenge = userData != null ? (int)userData : 0;

    	_enemyHouse = PlayerHouseNetwork.Get.GetEnemyHouseData();
		// An empty `EnemyHouse` stands in for missing network data, so `Setup` and `GetRewards`
		// can still read it without null checks.
		if (_enemyHouse == null)
        {
			_enemyHouse = new EnemyHouse();
		}

        _enemyHouseLoadInfo = _enemyHouse.GetLevelData();
        _isPvPStart = false;

        Setup();


        EventManager.Get.AddListener(EngineEvent.BUY_SKILL, OnEvent);
        EventManager.Get.AddListener(EngineEvent.STARS_COUNT_CHANGED, OnEvent);

        // Waits one frame before the tutorial check; TV devices use their own tutorial code and
        // skip the forced step.
        StartCoroutine(ShowTutorialBattlePvP());
    }

    private IEnumerator ShowTutorialBattlePvP()
    {
        yield return null;
        if(!DeviceInfo.Get.IsAndroidTV)
        {
            player.PlayerTutorials.Instance.ForceStepForTutorial("pvp_robbery", "point_on_pvp_start");
            player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_robbery");
        }
        else
        {
            player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_robbery_tv");
        }
    }

    public override void OnBecameActive()
    {
        base.OnBecameActive();
        equipEnemyRT.Setup();
    }

    public void OnStartButton()
    {
        // Set before any branch, so `IsLoadingState` returns true even when the name window opens
        // instead of a battle.
        _isPvPStart = true;

        TutorialData tutorData = ScreenManager.Get.tutorial.CurrentShownTutorial();

        if ( (tutorData != null) && ( (tutorData.Code == "pvp_robbery") || (tutorData.Code == "pvp_robbery_tv") ) )
        {
            // The tutorial path loads at once and starts a level built from a new empty
            // `EnemyHouse`, not from the enemy shown on screen.
            StartLoad();

            PlayerHouseNetwork.Get.StartEnemyLevel(new EnemyHouse(), false);
        }
        else
        {
            if(!player.Player.Get.IsNamePlayerChangeForPvP())
            {
                EnterPvPNameWindow.ShowWindow();
                // This early return skips the tutorial updates and the focus reset below.
                return;
            }
            else
            {
                PlayerHouseNetwork.Get.AttackCurrentEnemy
                (
                    () => { 
                        // In the normal path, loading only begins once the network call invokes
                        // this callback.
                        StartLoad(); 
                    },
                    _battleIdForRevenge
                );
            }
        }
        
        // Both tutorial points are advanced whatever the platform is.
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp_start");
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp_start_tv");
        UICamera.selectedObject = null;
    }

    public void OnChangeBtn()
    {
        // The same setting is shown as the price in `Setup`; when the player lacks that many gems,
        // the mini bank opens asking for exactly that cost.
        int costGems = SettingsStorage.Get.getInt(SETTING.PVP_REROLL_COST);
        if (player.PlayerMoney.Get.GetRealMoney() >= costGems)
		  EnemyHouse.RerollEnemy();
        else
            BillingStorage.Get.ShowMiniBankWindow(new MiniBankParams(MoneyType.Gems, costGems ));
    }

    public void OnCloseBtn()
    {
        // Closing is blocked while any tutorial is on screen.
        if(ScreenManager.Get.tutorial.IsShow())
        {
            return;
        }

        Hide();
    }

    public override void OnHide()
    {
        base.OnHide();

        // Clearing the instance lets `ShowWindow` open a new window later; the listeners removed
        // here are the ones added in `OnShow`.
        _instance = null;

        EventManager.Get.RemoveListener(EngineEvent.BUY_SKILL, OnEvent);
        EventManager.Get.RemoveListener(EngineEvent.STARS_COUNT_CHANGED, OnEvent);

        if(EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode)!=null)
        {
            EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).RemoveEnemyGears();
        }

        Release();
    }

    public void SetLoadingLevelState()
    {
        HideLoadingProgress();
        StartCoroutine(CloseAfterLoad());
    }

    /// <summary>
    /// Waits three frames and then shows the map interface. For any level other than 401 or 408 it
    /// opens the pause-buy window, waits two frames for it to register, then waits until
    /// `RunWndPauseBuy.Get` becomes null. It then waits 0.3 seconds more before hiding all windows.
    /// </summary>
    private IEnumerator CloseAfterLoad()
    {
        yield return null;

        yield return null;
        yield return null;
		
		MazeGenerator mg = MazeGenerator.Get;
		mg.ShowInterface();

        if (mg.GetLastLevelId != 401 && mg.GetLastLevelId != 408)
        {
			RunWndPauseBuy.Show(true, false, false, true);
			yield return null; 
			yield return null; 
            while (RunWndPauseBuy.Get != null)
			{	
				yield return null;
			}
        }

        yield return new WaitForSeconds(0.3f);

        WindowManager.Get.HideAllWindow();

        // Runs on `GameManager` rather than on this window, so the unload is not tied to the
        // lifetime of the windows that were just hidden.
        GameManager.Get.StartCoroutine(UnloadUnusedAssets());
    }

    static IEnumerator UnloadUnusedAssets()
    {
        yield return null;
        Resources.UnloadUnusedAssets();
    }

    private void HideLoadingProgress()
    {
        enterLocationProgressBar.Visible = false; 
    }

    /// <summary>
    /// Started by `StartLoad`: after 0.4 seconds it lets the progress bar wait for the end of
    /// loading, hides the active screen, then unloads unused assets two frames later.
    /// </summary>
    public IEnumerator SetLoadLevelState()
    {
        yield return new WaitForSeconds(0.4f);
        enterLocationProgressBar.StartWaitingLoadingEnd(); 
		
		ScreenManager.Get.HideActiveScreen();

        yield return null;
        yield return null;
        Resources.UnloadUnusedAssets();
        yield return null;
    }


    private void Setup()
    {

        header.text = LocalizationStorage.text("enter_pvp.header");
        defenceLabel.text = LocalizationStorage.text("enter_pvp.enemy_defence");

        btnStartLabel.text = LocalizationStorage.text("enter_pvp.start");
        rewardLabel.text = LocalizationStorage.text("enter_pvp.reward");
        needLabel.text = LocalizationStorage.text("enter_pvp.need");

        changeBtnLabel.text = LocalizationStorage.text("enter_pvp.reroll_enemy");
        changeBtnPriceValue.text = SettingsStorage.Get.getInt(SETTING.PVP_REROLL_COST).ToString();

        // The recommendation panel is hidden for the tutorial fake enemy and on TV, and is only
        // filled while it is visible.
        recommended.Visible = !_enemyHouseLoadInfo.isTutorFake && !DeviceInfo.Get.IsAndroidTV;
        if (recommended.Visible)
            recommended.UpdateContent();

        enemyName.text = _enemyHouseLoadInfo.isTutorFake ? player.Player.Get.GetRandomNameForPvPBot() : _enemyHouse.GetName();
        enemyLevelValue.text = _enemyHouse.GetLevel().ToString();
        int honorLevel = AuthorityLevelStorage.Get.levelForAuthority(_enemyHouse.GetHonor());
        enemyHonorValue.text = honorLevel.ToString();

        // The start button exists only when current stars cover the PvP cost; on TV, focus goes to
        // start, or to close when stars are short.
        bool isEnoughStars = player.PlayerSettings.GetPvpCost() <= player.PlayerSkills.Get.CurrentStars;
        RSNGUITools.SetActive(startButtonWidget.gameObject, isEnoughStars);
        if(DeviceInfo.Get.IsAndroidTV)
        {
            closeButtonLabel.text = LocalizationStorage.text("main_map_screen.exit");
            if(!isEnoughStars)
            {
                UICamera.selectedObject = closeButton.gameObject;
            }
            else
            {
                UICamera.selectedObject = startButton.gameObject;
            }
        }

        int safety = _enemyHouse.GetHouseSafety();
        int maxSafety = HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_SAFETY"];

        // For example, safety 30 of max 120 gives 0.25, shown as "25%" and a quarter fill; safety
        // above the max is clamped to 100%.
        float progress = Mathf.Clamp01((float)safety / maxSafety);
        defencePercentValue.text = ((int)(progress * 100)).ToString() + "%";
        defenceProgress.fillAmount = progress;

        equipEnemyRT.Setup();
		EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipEnemyItems(_enemyHouse.GetEnemyEquipedGearsList());
        
        
        int splashId = BACKGROUND_SPLASH_ID;
        HouseFloorData floorData = HouseFloorStorage.Get.GetFloorById(_enemyHouseLoadInfo.TargetFloor);
        // A floor with a splashEnterId of 0 keeps the default splash.
        if(floorData != null && floorData.splashEnterId != 0) splashId = floorData.splashEnterId;

        SplashScreenData part = SplashScreenStorage.Get.getPartById(splashId);
        backgroundImage.mainTexture = part.GetSprite();
        // Keeps the splash aspect: a 1920x1080 part gives a ratio of about 1.78, so an anchor
        // height of 720 gives a width of 1280.
        float ratio = part.width / (float)part.height;
        int height = backgroundImage.bottomAnchor.target.GetComponent<UIWidget>().height;
        backgroundImage.width = (int)(height * ratio);

        bool showPVPButton = _battleIdForRevenge != 0;  //Если показываем реванш то нет кнопки с поиском игрока.
        NGUITools.SetActive(findButtonWidget.gameObject, !showPVPButton);

        FillNeeds();
        FillRewards();

    }

    /// <summary>
    /// Rebuilds the need list from scratch on every `Setup`.
    /// </summary>
    void FillNeeds()
    {
        // очищаем
        while (needGrid.transform.childCount > 0)
        {
            Transform t = needGrid.transform.GetChild(0);
            // Detaching first drops `childCount` at once; `Destroy` is deferred to the end of the
            // frame, so without this the loop would never finish.
            t.parent = null;
            GameObject.Destroy(t.gameObject);
        }

        GameObject element = null;
        List<NeedElement> needs = GetNeeds();
        for (int i = 0; i < needs.Count; ++i)
        {
            NeedElement data = needs[i];
            element = NGUITools.AddChild(needGrid.gameObject, scrollElement);
            
            EnterPVPScrollElement script = element.GetComponent<EnterPVPScrollElement>();
            RSNGUITools.SetActive(script.gameObject, true);
			script.type = EnterPVPScrollElement.Type.NEED;

            script.typeSlot = data.typeSlot;

            script.SetNeedContent(data.haveCount, data.needCount, data.icon);
        }

        // After the children are repositioned, the clip offset and positions are reset so the list
        // starts scrolled to its beginning.
        needGrid.Reposition();
        needScroll.panel.clipOffset = Vector2.zero;
        needScroll.transform.localPosition = Vector3.zero;
        needGrid.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Same clear-and-rebuild as `FillNeeds`; only SPECIAL rewards get content, and `GetRewards`
    /// creates nothing else.
    /// </summary>
    void FillRewards()
    {
        while (rewardGrid.transform.childCount > 0)
        {
            Transform t = rewardGrid.transform.GetChild(0);
            t.parent = null;
            GameObject.Destroy(t.gameObject);
        }

        GameObject element = null;
        List<RewardElement> rewards = GetRewards();
        for (int i = 0; i < rewards.Count; ++i)
        {
            RewardElement data = rewards[i];
            element = NGUITools.AddChild(rewardGrid.gameObject, scrollElement);

            EnterPVPScrollElement script = element.GetComponent<EnterPVPScrollElement>();
            RSNGUITools.SetActive(script.gameObject, true);
			script.type = EnterPVPScrollElement.Type.REWARD;

            script.typeSlot = data.typeSlot;

            switch (data.type)
            {
                case RewardType.SPECIAL:
                    script.SetRewardContent(data.labelText, data.spriteName);
                    break;
            }
        }

        rewardGrid.Reposition();
        rewardScroll.panel.clipOffset = Vector2.zero;
        rewardScroll.transform.localPosition = Vector3.zero;
        rewardGrid.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Always returns exactly one need: current stars against the PvP star cost.
    /// </summary>
    List<NeedElement> GetNeeds()
    {
        List<NeedElement> list = new List<NeedElement>();
        NeedElement element = new NeedElement();
        element.haveCount = player.PlayerSkills.Get.CurrentStars;
        element.needCount = player.PlayerSettings.GetPvpCost();

        element.icon = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.STARS).GetTexture();
        element.typeSlot = SlotPvPType.NEED_STAR;
        list.Add(element);

        return list;
    }

    List<RewardElement> GetRewards()
    {
        List<RewardElement> list = new List<RewardElement>();

        // The money reward appears only when the load info has a house-safety skill; its label is
        // a range, for example "0 - 150".
        if(_enemyHouseLoadInfo != null && _enemyHouseLoadInfo.pvpSkills.ContainsKey("PVP_INFO_HOUSE_SAFETY"))
        {
            RewardElement element = new RewardElement();

            int moneyFormSafety = GoldDropManager.GetPVPGoldRewardBySafety(_enemyHouseLoadInfo.pvpSkills["PVP_INFO_HOUSE_SAFETY"]);

            element.type = RewardType.SPECIAL;
            element.labelText = string.Format("0 - {0}", moneyFormSafety);
            element.spriteName = "money_icon";
            element.typeSlot = SlotPvPType.REWARD_MONEY;
            list.Add(element);
        }

        int playerScore = PlayerHouseNetwork.Get.PlayerRaiting.score;
        int enemyScore = _enemyHouse.Rating.score;
        // The mastery range uses the honor icon with REWARD_SCORE, and the rating below uses
        // REWARD_HONOR, so clicks open the matching info windows listed in
        // `EnterPVPScrollElement`.
        int possibleMastery = PvPStatCalc.GetPossibleMastery(playerScore, enemyScore);
        if(possibleMastery > 0)
        {
            RewardElement element = new RewardElement();
            element.type = RewardType.SPECIAL;
            element.labelText = string.Format("0 - {0}", possibleMastery);
            element.spriteName = "honor_icon";
            element.typeSlot = SlotPvPType.REWARD_SCORE;
            list.Add(element);
        }
        int rating = PvPStatCalc.GetRating(playerScore, enemyScore, _enemyHouse.GetHouseSafety());
        // Mastery and rating entries are skipped when their computed value is 0 or less.
        if(rating > 0)
        {
            RewardElement element = new RewardElement();
            element.type = RewardType.SPECIAL;
            element.labelText = rating.ToString();
            element.spriteName = "rating_icon";
            element.typeSlot = SlotPvPType.REWARD_HONOR;
            list.Add(element);
        }

        return list;
    }

    private class NeedElement
    {
        public int haveCount; 
        public int needCount; 
        public Texture2D icon;
        public SlotPvPType typeSlot;
    }

    private class RewardElement
    {
        public RewardType type;
        public string labelText;
        public string spriteName;
        public SlotPvPType typeSlot;
    }

    enum RewardType
    {
        NONE, SPECIAL
    }

	/// <summary>
	/// Nothing shown resets this guard, so the progress bar, the `EquipmentHero` reference deletion
	/// and the load coroutine happen once per window instance.
	/// </summary>
	private bool _loadingStarted = false;
	void StartLoad()
	{
		if (!_loadingStarted)
		{
			_loadingStarted = true;
                 
		    enterLocationProgressBar.Visible = true; 
			
            EquipmentHero.DeleteReference();
            StartCoroutine(SetLoadLevelState());
		}
        // Runs on every call, so a repeated call just reapplies the loading layout: controls
        // hidden and the progress widget shown.
        shutters.Visible = !_loadingStarted;
        platform.Visible = !_loadingStarted;

        RSNGUITools.SetActive(enemyAttackContainer.gameObject, !_loadingStarted);

        RSNGUITools.SetActive(startButtonWidget.gameObject, !_loadingStarted);
        RSNGUITools.SetActive(closeButtonWidget.gameObject, !_loadingStarted);
        RSNGUITools.SetActive(findButtonWidget.gameObject, !_loadingStarted);

        recommended.Visible = !_loadingStarted;

        RSNGUITools.SetActive(progressLoadingWidget.gameObject, _loadingStarted);
	}

    /// <summary>
    /// Both subscribed events can change what is recommended, so either one triggers a refresh.
    /// </summary>
    void OnEvent(EngineEvent eventType, EventData eventParams)
    {
        if(eventType == EngineEvent.BUY_SKILL || eventType == EngineEvent.STARS_COUNT_CHANGED)
        {
            UpdateRecommend();
        }
    }

    void UpdateRecommend()
    {
        // The tutorial fake enemy never shows the recommendation, so there is nothing to refresh.
        if (_enemyHouseLoadInfo.isTutorFake)
            return;
        
        recommended.UpdateContent();
    }

    /// <summary>
    /// An id of -1 means no location was found; all windows are hidden in every case, and the move
    /// runs on `GameManager` three frames later.
    /// </summary>
    public void GoToNeedLocation(int locationId)
	{
		if ((GameManager.Get != null) && (locationId != -1))
		{
			GameManager.Get.StartCoroutine(GoToCorutine(locationId));
		}
		WindowManager.Get.HideAllWindow();
    }

    IEnumerator GoToCorutine(int locationId)
    {
		yield return null; 
		yield return null;
		yield return null;

		GlobalMap.Get.MoveToLocation(locationId);
    }

    /// <summary>
    /// Reports that the start button was pressed, not that loading has actually begun.
    /// </summary>
    public bool IsLoadingState()
    {
        return _isPvPStart;
    }

    public void OnInfoPlayerContainerClick()
    {
        InfoWindow.Show(InfoWindowParameters.infoWindowsPlayerPvP);
    }

    public void OnInfoSafetyHomeClick()
    {
        InfoWindow.Show(InfoWindowParameters.infoWindowsHomeSafety);
    }
}
