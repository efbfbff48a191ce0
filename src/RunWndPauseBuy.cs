/*
 * Runs the in-level pause screen, which can also act as a pre-run shop of four buff items, then
 * counts down back into play. The static Show stores the options on a freshly loaded window, and
 * OnShow reads them to pause the game and fill in the shop. Money events keep the balances and
 * each item's auto-buy state up to date while the window is open. Continue either plays the
 * shutter animation or goes straight to the 3-2-1 countdown, and both paths end in Hide. OnHide
 * undoes the pause and, in shop mode, buys or uses every item flagged for automatic use.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using evbenia;
using PlayerLevelInfo = player.PlayerLevelInfo;
using PlayerMoney = player.PlayerMoney;
using DeviceInfo = evbenia.plugins.DeviceInfo;

public class RunWndPauseBuy : BaseWindow2
{
    #region Private Static Fields.

    /// <summary>
    /// Set in OnShow and cleared in OnHide, so Get returns null whenever no pause window is open.
    /// </summary>
    private static RunWndPauseBuy _instance = null;

    #endregion

    #region Public Fields.

    public UIPlayTween shuttersAnimation;

    public GameObject btnExit;

    public UILabel btnExitLabel;

    public UILabel btnContinueLabel;

    public UILabel btnAddLabel;
    

    public UILabel topTitle;

    public UILabel topGold;

    public UILabel topDiamonds;

    public UIWidget diamondsContainer;

    public UIGrid itemsGrid;

    public UIWidget pauseWindow;

    public UIWidget pauseShop;

    public UIWidget pauseShutters;

    public UILabel pauseMessage;

    public GameObject shopItems;

    public UILabel shopMessage;

    public UIWidget prepareToStart;

    public UILabel startCounter;

    public List<RunWndPauseBuyItem> items;

    #endregion

    #region Private Fields.

    private GameManager _gameManager;

    private MazeGenerator _mazeGenerator;

    /// <summary>
    /// Milliseconds or seconds as GameInfo.systemTime counts them, measured from level start to the
    /// moment the window opened; it is passed to ExitLocationHUD on exit.
    /// </summary>
    private long _levelTime;

    private bool _repeatCounterAnimation;

    private string _runMessage;

    private bool _showBtnExit;

    private bool _showShopItems;

    private bool _showStartCounter;

    /// <summary>
    /// Chooses between the two continue-button labels ("start" or plain continue).
    /// </summary>
    private bool _isContinueStart;

    /// <summary>
    /// The shop flag as requested by the caller; _showShopItems is the same flag after the level
    /// check in OnShow. OnHide goes by this requested value when it undoes the pause.
    /// </summary>
    private bool _isShowShopItems;

    #endregion

    /// <summary>
    /// True from the moment the shutters start closing ahead of a countdown, and reset to false on
    /// the next OnShow.
    /// </summary>
    public bool IsHiding { get; private set; }

    #region Public Static Properties.

    public static RunWndPauseBuy Get
    {
        get { return _instance; }
    }

    #endregion

    #region Public Static Methods.

    /// <summary>
    /// Opens the window unless a RunWndSimple or a Dialog3D is the active window, in which case the
    /// call does nothing.
    /// </summary>
    public static void Show(
        bool isShowShopItems = false,
        bool showBtnExit = true, 
        bool showStartCounter = true,
        bool isContinueStart = false
        )
    {
        if (WindowManager.Get.activeWindow is RunWndSimple)
        {
            return;
        }

        if (WindowManager.Get.activeWindow is Dialog3D)
        {
            return;
        }

        // The options are written onto the window before window.Show(null) because OnShow reads
        // them and does not take them as arguments.
        var window = LoadUI("RunWndPauseBuy") as RunWndPauseBuy;
        window.windowParams.layer = 2;
        RSNGUITools.SetActive(window.pauseWindow.gameObject, true);
        RSNGUITools.SetActive(window.prepareToStart.gameObject, false);
        window._showBtnExit = showBtnExit;
        window._showStartCounter = showStartCounter;
        window._isContinueStart = isContinueStart;
        window._isShowShopItems = isShowShopItems;
        window.Show(null);
    }

    #endregion

    #region Public Methods.

    /// <summary>
    /// Pauses in one of two ways. Shop mode disables the player on the level and leaves time
    /// running, so the shutter tweens can animate. Plain pause sets timeScale to 0 instead. Input
    /// checking is switched off in both modes.
    /// </summary>
    public override void OnShow(object userData)
    {
        base.OnShow(userData);
        _instance = this;
        PlayerInput.isCheckInputs = false;
        if (_isShowShopItems)
        {
            MazeGenerator.Get.SetEnabledPlayerOnLevel(false);
        }
        else
        {
            Time.timeScale = 0.0f;
        }
        _gameManager = GameManager.Get;
        _mazeGenerator = _gameManager.GetComponent<MazeGenerator>();
        // Captured once at open time, so the value reflects play time up to the pause.
        _levelTime = GameInfo.Get.systemTime - MazeGenerator.LevelStartTime;
        var forbidShowShop = false;
        if (_mazeGenerator != null)
        {
            // On levels 401 and 408 both the exit button and the shop are suppressed, whatever the
            // caller asked for.
            forbidShowShop = _mazeGenerator.GetLastLevelId == 401 || _mazeGenerator.GetLastLevelId == 408;
        }
        _showBtnExit = _showBtnExit && !forbidShowShop;
        _showShopItems = _isShowShopItems && !forbidShowShop;
        RSNGUITools.SetActive(btnExit, _showBtnExit);
        RSNGUITools.SetActive(pauseShop.gameObject, _showShopItems);
        RSNGUITools.SetActive(pauseShutters.gameObject, _showShopItems);
        RSNGUITools.SetActive(pauseMessage.gameObject, !_showShopItems);
        RSNGUITools.SetActive(shopItems, _showShopItems);
        // Both calls must run after the activation flags above. SetDataItemsForShop may deactivate
        // items, and setItemsPosition counts the items that are still active.
        SetDataItemsForShop();
        setItemsPosition();

        btnExitLabel.text = LocalizationStorage.text("pause_buy_window.btn_exit.label");
        btnContinueLabel.text = LocalizationStorage.text(_isContinueStart ? "pause_buy_window.btn_continue.label_start" : "pause_buy_window.btn_continue.label");
        btnAddLabel.text = LocalizationStorage.text("pause_buy_window.btn_add.label");
        pauseMessage.text = LocalizationStorage.text("pause_buy_window.pause_message");
        shopMessage.text = LocalizationStorage.text("pause_buy_window.shop_message");
        topTitle.text = LocalizationStorage.text("pause_buy_window.top_title");
        _runMessage = LocalizationStorage.text("pause_buy_window.run_msg");

        EventManager.Get.AddListener(EngineEvent.MONEY_EVENT_UPDATED, OnMoneyUpdate);
        // Called by hand once so the balances and item states are filled in right away, without
        // waiting for the first money event.
        OnMoneyUpdate(EngineEvent.MONEY_EVENT_UPDATED, null);

        AudioManager.Play("InterfaceAudioEnterLocationWindowOpen");
        IsHiding = false;

        // Unity's integer Random.Range excludes its upper bound, so this opens the description of
        // item 1, 2 or 3 and never item 0.
        ShowDescription(items[UnityEngine.Random.Range(1, 4)]);
    }

    /// <summary>
    /// Assumes items holds at least four entries. Each SetArtikulId call may hide its item if the
    /// player's level is too low.
    /// </summary>
    void SetDataItemsForShop()
    {
        if (!_showShopItems)
        {
            return;
        }

        items[0].SetArtikulId(20);
        items[1].SetArtikulId(21);
        items[2].SetArtikulId(533);

        // The first time the shop fills, artikul 534 is switched to auto-buy once. After that the
        // player's own setting is kept.
        if (!player.PlayerSettings.isFirstApplyAutoBuyHelpEnemyAttack)
        {
            player.PlayerSettings.isFirstApplyAutoBuyHelpEnemyAttack = true;
            player.PlayerSettings.SetModeAutoBuyComplexBuff(534, true);
        }

        items[3].SetArtikulId(534);
    }

    /// <summary>
    /// Rechecks each item against the current balance, since an auto-buy flag can be dropped when
    /// money runs short.
    /// </summary>
    void UpdateStateAutoBuyOrApplyBuffs()
    {
        foreach (var item in items)
        {
            item.CheckStateAutoBuyOrApplyBuff(item.ArtikulId);
        }
    }

    /// <summary>
    /// Shifts the grid so that the active items sit centred in the space of four cells.
    /// </summary>
    void setItemsPosition()
    {
        int count = 0;
        int cellsInGrid = 4;
        
        for (var i = 0; i < items.Count; i++)
        {
            if (items[i].gameObject.activeSelf)
            {
                count++;
            }
        }
        int emptyCells = cellsInGrid - count;
        // Example with cellWidth 100: 4 active items gives -(200-50) - 0 = -150, and 2 active
        // items gives -(100-50) - 2*100 = -250.
        float positionX = -1 * (itemsGrid.cellWidth * count * 0.5f - itemsGrid.cellWidth * 0.5f) - (emptyCells * itemsGrid.cellWidth);
        itemsGrid.transform.localPosition = new Vector3(positionX, itemsGrid.transform.localPosition.y, itemsGrid.transform.localPosition.z);
    }

    /// <summary>
    /// Mirrors OnShow. It unsubscribes from money events, restores input, and either re-enables the
    /// player or sets timeScale back to 1.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        _instance = null;
        EventManager.Get.RemoveListener(EngineEvent.MONEY_EVENT_UPDATED, OnMoneyUpdate);
        
        PlayerInput.isCheckInputs = true;
        // In shop mode the auto-buy and auto-use purchases are applied here, when the run resumes,
        // after the player is re-enabled.
        if (_isShowShopItems)
        {
            MazeGenerator.Get.SetEnabledPlayerOnLevel(true);
            CheckAutoBuyOrUserBuff();
        }
        else
        {
            Time.timeScale = 1.0f;
        }
        Release();
        PlayerLevelInfo.Get.CheckRageReady();
    }

    /// <summary>
    /// Handler for MONEY_EVENT_UPDATED; it also runs once directly from OnShow.
    /// </summary>
    void OnMoneyUpdate(EngineEvent eventType, EventData eventParams)
    {
        topDiamonds.text = PlayerMoney.Get.GetRealMoney().ToString();
        topGold.text = PlayerMoney.Get.GetGameMoney().ToString();
        UpdateStateAutoBuyOrApplyBuffs();
    }

    void ExitForSelfHome()
    {
        LoadLevelWindow.ShowWindow(new LoadLevelWindowInfo
        {
            questId = MissionsManager.instance.GetCurrentQuestId()
        });
    }

    /// <summary>
    /// Hide runs first so that input and time are restored before the level is torn down.
    /// </summary>
    public void OnExitClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        // On the player's own house the exit goes to the load-level window, and none of the level
        // clearing below runs.
        Hide();

        if (player.PlayerHouse.IsRunningOnSelfHouse())
        {
            ExitForSelfHome();
            return;
        }

        // Clears the maze and hides the level holder before the exit HUD opens. The run is then
        // reported with isFail true, and the location is cancelled last.
        _mazeGenerator.ClearLevel();
        _gameManager.levelHolder.SetActive(false);
        var currentQuest = MissionsManager.instance.GetCurrentQuestId();

        var currentLocation = PlayerLevelInfo.Get.CurrentLocationId;
        var currentLevel = MazeGenerator.MazeGen.GetLastLevelId;

        ExitLocationHUD.Show(
            currentQuest, currentLocation, currentLevel, _levelTime, isFail: true);

        player.PlayerLocation.instance.CancelLocation();
    }

    /// <summary>
    /// Items flagged for auto-buy are bought and then used. A failed purchase switches that item's
    /// auto-buy setting off. Items flagged for auto-use take the buff from stock without buying.
    /// </summary>
    void CheckAutoBuyOrUserBuff()
    {
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (item.IsAutoBuy)
            {
                bool isBuy = player.PlayerInventory.Get.TryBuyArtikul(item.ArtikulId);
                if (isBuy)
                {
                    player.PlayerInventory.Get.useArtikul(item.ArtikulId, true);
                    PlayerBuffsContainer.get.AddComplexBuffByArtikulId(item.ArtikulId);
                }
                else
                {
                    player.PlayerSettings.SetModeAutoBuyComplexBuff(item.ArtikulId,false);
                }
            }
            else if(item.IsAutoUse)
            {
                player.PlayerInventory.Get.useArtikul(item.ArtikulId, true);
                PlayerBuffsContainer.get.AddComplexBuffByArtikulId(item.ArtikulId);
            }
        }
        // Runs once after the loop, after all buffs have been added.
        player.PlayerInventory.Get.CheckApplyModifier();
    }

    /// <summary>
    /// In shop mode the shutters close first and their finish callback continues the flow.
    /// Otherwise the flow continues right away through OnHideShutters.
    /// </summary>
    public void OnContinueClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        if (_showShopItems)
        {
            HideShutters();
        }
        else
        {
            OnHideShutters();
        }
    }

    public void OnBtnAddClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        BillingStorage.Get.ShowBankWindow(MoneyType.Gems);
    }

    public void ShowDescription(RunWndPauseBuyItem item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == item)
            {
                items[i].SetDescriptionVisible(true);
            }
            else
            {
                items[i].SetDescriptionVisible(false);
            }
        }
    }

    /// <summary>
    /// Shared end step for both continue paths: start the countdown if one was requested, otherwise
    /// close at once.
    /// </summary>
    public void OnHideShutters()
    {
        if (_showStartCounter)
        {
            StartCoroutine(ShowPrepareToRun());
        }
        else
        {
            Hide();
        }
    }

    List<int> GetPowerupList() {
        var artikuls = ArtikulsStorage.Get.artikulsByType(28);

        var powerups = new List<int>();

        for (int i = 0; i < artikuls.Count; i++) {
            var artikul = artikuls[i];

            if (!artikul.isBlockedGroupContent &&
                Need.CheckNeed(Need.NeedsType.NeedLevel, artikul.id, artikul.levelMin) &&
                !powerups.Contains(artikul.id)) {
                powerups.Add(artikul.id);
            }
        }
        return powerups;
    }

    /// <summary>
    /// IsHiding is set only when a countdown will follow the shutters.
    /// </summary>
    void HideShutters()
    {
        if (_showStartCounter)
        {
            IsHiding = true;
        }
        // Clearing onFinished first keeps repeated clicks from stacking several OnHideShutters
        // callbacks on one animation.
        shuttersAnimation.onFinished.Clear();
        shuttersAnimation.onFinished.Add(new EventDelegate(OnHideShutters));
        shuttersAnimation.Play(false);
    }

    /// <summary>
    /// Swaps the pause panel for the countdown panel and shows 3, 2, 1 and then the run message,
    /// half a second each (about 2 s in total), before closing the window.
    /// </summary>
    IEnumerator ShowPrepareToRun()
    {
        RSNGUITools.SetActive(pauseWindow.gameObject, false);
        RSNGUITools.SetActive(prepareToStart.gameObject, true);
        _repeatCounterAnimation = true;
        StartCoroutine(ShowStartCounter());
        var counterValue = 3;
        // Real time since startup is used because timeScale may be 0 during a plain pause, and
        // scaled time would then never advance.
        var time = Time.realtimeSinceStartup;
        do
        {
            if (counterValue == 0)
            {
                startCounter.text = _runMessage;
                AudioManager.Play("InterfaceAudioPauseCounterRun");
            }
            else
            {
                startCounter.text = counterValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                AudioManager.Play("InterfaceAudioPauseCounter" + counterValue);
            }
            // Each value stays on screen until 0.5 s of real time has passed, checked once per
            // frame.
            while (Time.realtimeSinceStartup - time < 0.5f)
            {
                yield return null;
            }
            time = Time.realtimeSinceStartup;
            counterValue--;
        }
        while (counterValue >= 0);
        _repeatCounterAnimation = false;
        Hide();
    }

    /// <summary>
    /// One pulse of the counter label: 0.1 s fade-in and scale-up, 0.3 s fade-out, then a 0.1 s
    /// gap. The 0.5 s cycle matches one countdown step.
    /// </summary>
    IEnumerator ShowStartCounter()
    {
        startCounter.GetComponent<TweenAlpha>().duration = 0.1f;
        startCounter.GetComponent<TweenAlpha>().Play(true);
        startCounter.GetComponent<TweenScale>().duration = 0.1f;
        startCounter.GetComponent<TweenScale>().Play(true);
        var time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < 0.1f)
        {
            yield return null;
        }
        startCounter.GetComponent<TweenAlpha>().duration = 0.3f;
        startCounter.GetComponent<TweenAlpha>().Play(false);
        startCounter.GetComponent<TweenScale>().duration = 0.3f;
        startCounter.GetComponent<TweenScale>().Play(false);
        time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < 0.3f)
        {
            yield return null;
        }
        time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < 0.1f)
        {
            yield return null;
        }
        // Starts the next pulse until ShowPrepareToRun clears the flag after the last step.
        if (_repeatCounterAnimation)
        {
            StartCoroutine(ShowStartCounter());
        }
    }

    #endregion
}
