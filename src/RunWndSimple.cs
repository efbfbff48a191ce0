/*
 * Shows a modal window, with only one open at a time, after a failed mission or at a resurrection
 * point. Show loads it and passes the window type as user data. OnShow registers the instance,
 * listens for common game events, stores the time spent in the level, and calls SetWindowType to
 * fill labels and choose button callbacks. Retry spends stars in PvP or energy elsewhere and then
 * resurrects, resurrect revives directly, and exit leaves the level or returns home. An ENERGY
 * event runs SetWindowType again so the cost labels refresh, and OnHide undoes the registration.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using player;

public class RunWndSimple : BaseWindow2
{
    public UIRect  buttonRetry;
    public UILabel btnRetryLabel;
    public UILabel btnExitLabel;

    public UISprite iconMan;
    public UISprite iconHeart;
    public UITexture iconStars;
    public UILabel heartLabel;
    public UILabel starsLabel;
    public UILabel message;
    public UISprite btnRessurect;
    public UILabel btnRessurectLabel;
    public UILabel btnRessurectCountLabel;
    
    public enum WindowType
    {
        MissionFailed,
        Ressurection
    }

    /// <summary>
    /// Button callbacks chosen by SetWindowType; MissionFailed sets _onRetry to null and does not
    /// assign _onRessurect.
    /// </summary>
    private EventDelegate.Callback _onRessurect;
    private EventDelegate.Callback _onRetry;
    private EventDelegate.Callback _onExit;

    private GameManager _gameManager;
    private MazeGenerator _mazeGenerator;
    /// <summary>
    /// Time spent in the level, taken when the window opens and passed to ExitLocationHUD on exit.
    /// </summary>
    private long _levelTime;

    private WindowType _windowType;

    private static RunWndSimple _instance;
    public static RunWndSimple Get { get { return _instance; } }

    /// <summary>
    /// Returns early while a window exists. The window type travels as user data, and OnShow casts
    /// it back, so it must be a WindowType.
    /// </summary>
    public static void Show(WindowType windowType)
    {
        if (_instance != null)
        {
            return;
        }
        RunWndSimple window = LoadUI("RunWndSimple") as RunWndSimple;
        window.windowParams.layer = 2;
        window.windowParams.isModal = true;
        ((BaseWindow2)window).Show(windowType);
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);

        _instance = this;
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.COMMON_GAME_EVENT, OnEvent);
        _gameManager = GameManager.Get;
        _mazeGenerator = _gameManager.gameObject.GetComponent<MazeGenerator>();
        _levelTime = evbenia.GameInfo.Get.systemTime - MazeGenerator.LevelStartTime;

        WindowType windowType = (WindowType)userData;
        SetWindowType(windowType);

        // The retry tutorial starts only after the house tutorial is complete and the player has
        // at least the PvP star cost.
        if (UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) > 0 && player.PlayerSkills.Get.CurrentStars >= player.PlayerSettings.GetPvpCost()) 
        {
            StartCoroutine(CheckStartTutorialRetry());
        }

    }

    IEnumerator CheckStartTutorialRetry()
    {
        // Waits one frame before checking, and the check is skipped on Android TV.
        yield return null;
        if(!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
        {
            player.PlayerTutorials.Instance.CheckStartTutorialMetaGame(player.TutorialNumber.FIRST_DEATH_MAIN_HERO);
        }
    }

    void ExitForSelfHome()
    {
        LoadLevelWindow.ShowWindow(new LoadLevelWindowInfo{questId = MissionsManager.instance.GetCurrentQuestId()});
    }

    private void SetWindowType(WindowType runWndSimpleType)
    {
        btnExitLabel.text = LocalizationStorage.text("escape_mission");

        _windowType = runWndSimpleType;

        switch (runWndSimpleType)
        {
            case WindowType.MissionFailed:
                _onRetry = null;
                // Exit leaves the level, and the heart label shows the location's energy cost over
                // the ENERGY skill with no colour tag.
                _onExit = ExitFromLevel;
                btnRetryLabel.text = LocalizationStorage.text("ResurrectionText");
                RSNGUITools.SetActive(iconMan.gameObject, false);
                RSNGUITools.SetActive(iconStars.gameObject, false);
                RSNGUITools.SetActive(iconHeart.gameObject, true);
                heartLabel.text = string.Format("{0}/{1}", EnergyHelper.Get.GetValueForEnterLocation(player.PlayerLevelInfo.Get.CurrentLocationId), player.PlayerSkills.Get.getSkill("ENERGY"));
                RSNGUITools.SetActive(btnRessurect.gameObject, false);
                message.text = LocalizationStorage.text("RevivalText");
                break;
            case WindowType.Ressurection:
                _onRessurect = RessurectPlayer;
                _onRetry = RestartLevel;
				// In the player's own house, exit opens the home load window instead of leaving
				// the level.
				if (player.PlayerHouse.IsRunningOnSelfHouse())
				{
					_onExit = ExitForSelfHome;
				}
				else
				{
                	_onExit = ExitFromLevel;
				}
                btnRetryLabel.text = LocalizationStorage.text("ResurrectionText");
                PvPLoadInfo pvpInfo = MazeGenerator.Get.PvPLoadInfo;
                RSNGUITools.SetActive(iconMan.gameObject, false);
                RSNGUITools.SetActive(iconStars.gameObject, pvpInfo != null);
                RSNGUITools.SetActive(iconHeart.gameObject, pvpInfo == null);
                string color = string.Empty;
                int cost = EnergyHelper.Get.GetValueForEnterLocation(player.PlayerLevelInfo.Get.CurrentLocationId);
                int maxenergy = (int)player.PlayerSkills.Get.getSkill("ENERGY");
                // Picks one of two colour codes depending on whether the cost exceeds the player's
                // energy; the label uses a [colour]text[-] tag, for example "[fe6500]5/3[-]" for
                // cost 5 and energy 3.
                color = cost > maxenergy ? "fe6500" : "f9d28f";
                heartLabel.text = string.Format("[{0}]{1}/{2}[-]", color, cost, maxenergy);
                iconStars.mainTexture = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.STARS).GetTexture();
                // PvP cost is 0 in the player's own house, so the label reads 0/x and the retry
                // check always passes.
                int pvpCost = player.PlayerHouse.IsRunningOnSelfHouse() ? 0 : player.PlayerSettings.GetPvpCost();
                int maxStars = player.PlayerSkills.Get.CurrentStars;
                color = pvpCost > maxStars ? "fe6500" : "f9d28f";
                starsLabel.text = string.Format("[{0}]{1}/{2}[-]", color, pvpCost, maxStars);
                // In PvP, retry is shown only when the stars cover the cost. Otherwise retry
                // always shows, and RestartLevel handles an energy shortfall through MiniShop.
                if(pvpInfo != null)
                {
                    RSNGUITools.SetActive(buttonRetry.gameObject, pvpCost <= maxStars);
                }
                else
                {
                    RSNGUITools.SetActive(buttonRetry.gameObject, true);
                }
                RSNGUITools.SetActive(btnRessurect.gameObject, false);
                btnRessurectLabel.text = LocalizationStorage.text("ressurection_window.ruby_ressurect");
                int currentMoney = player.PlayerMoney.Get.GetRealMoney();
                int resCost = PlayerMotor.GetMotor.GetResurrectionCost().Second;
                color = resCost > currentMoney ? "fe6500" : "f9d28f";
                // This label puts the money held first and the ruby cost second, the reverse order
                // of the labels above.
                btnRessurectCountLabel.text = string.Format("[{0}]{1}/{2}[-]", color, currentMoney, resCost);
                message.text = LocalizationStorage.text("RevivalText");
                break;
        }

        UpdateMessageTextWidth();
    }

    /// <summary>
    /// Skipped for Korean and Japanese. Otherwise the message is centred on half its measured
    /// width, rounded: a width of 301 gives 150.5 + 0.5 = 151, so the anchors become -151 and 151.
    /// </summary>
    void UpdateMessageTextWidth()
    {
        if ((evbenia.plugins.DeviceInfo.Get.lang == "ko") || (evbenia.plugins.DeviceInfo.Get.lang == "ja"))
            return;

        int width = (int)(NGUIHelper.CalculateNeedWidth(message, 10000) * 0.5f + 0.5f);

        message.leftAnchor.absolute = -width;
        message.rightAnchor.absolute = width;
    }

    public override void OnHide()
    {
        base.OnHide();

        _instance = null;
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.COMMON_GAME_EVENT, OnEvent);
        Release();
    }

    public void OnBtnRessurectClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_retry_button");
        // Only the MissionFailed type hides the window here; a Ressurection window stays open
        // while the callback runs.
        if (_windowType != WindowType.Ressurection)
        {
            Hide();
        }
        _onRessurect();
    }

    public void OnBtnRetryClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_retry_button");
        if (_windowType != WindowType.Ressurection)
        {
            Hide();
        }
        _onRetry();
    }

    public void OnBtnExitClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        // Exit always hides the window before its callback runs; ExitFromLevel calls Hide again.
        Hide();
        _onExit();
    }

    /// <summary>
    /// Does nothing when there is no player object; otherwise passes the cost pair's Second as the
    /// first argument and First as the second.
    /// </summary>
    private void RessurectPlayer()
    {
        GameObject goPlayer = PlayerMotor.Get;
        if (goPlayer != null)
        {
            PlayerMotor pm = goPlayer.GetComponent<PlayerMotor>();
            Pair<int, int> cost = pm.GetResurrectionCost();
            int ressurectionCost = cost.Second;
            int ressurectionRealMoneyCost = cost.First;
            goPlayer.GetComponent<PlayerMotor>().Resurrection(ressurectionCost, ressurectionRealMoneyCost);
        }
    }
    /// <summary>
    /// MiniShop callback that retries the restart after an item is applied, checking the energy
    /// again.
    /// </summary>
    void OnRestartArtikulApply(ArtikulData ad)
    {
        RestartLevel();
    }
    void RestartLevel()
    {
        // PvP: returns silently when stars are short; otherwise deducts the stars and resurrects.
        if (MazeGenerator.Get.PvPLoadInfo != null)
        {
            int maxstars = player.PlayerSkills.Get.CurrentStars;
            int pvpCost = player.PlayerHouse.IsRunningOnSelfHouse() ? 0 : player.PlayerSettings.GetPvpCost();
            if (pvpCost > maxstars)
            {
                return;
            }
            player.PlayerSkills.Get.CurrentStars -= pvpCost;
            RessurectPlayer();
        }
        else
        {
            int maxenergy = player.PlayerSkills.Get.Energy;
            int cost = EnergyHelper.Get.GetValueForEnterLocation(player.PlayerLevelInfo.Get.CurrentLocationId);
            // Not enough energy opens MiniShop and returns. With 10 energy and a cost of 4, energy
            // becomes 6 and EnergyInsideLevel grows by 4 before the resurrection.
            if (maxenergy < cost)
            {
                MiniShop.Show(2, OnRestartArtikulApply);
                return;
            }

            player.PlayerSkills.Get.Energy -= cost;
            player.LevelState.Get.EnergyInsideLevel += cost;
            RessurectPlayer();
        }
    }

    void ExitFromLevel()
    {
        // Hides the window, clears the maze, deactivates the level holder, reads the quest,
        // location and last level ids, shows the exit screen marked as a failure, and then cancels
        // the location.
        Hide();
        _mazeGenerator.ClearLevel();
        _gameManager.levelHolder.SetActive(false);
        int questId = MissionsManager.instance.GetCurrentQuestId();
        int currentLocationId = player.PlayerLevelInfo.Get.CurrentLocationId;
        int lastLevelId = MazeGenerator.MazeGen.GetLastLevelId;
        ExitLocationHUD.Show(questId, currentLocationId, lastLevelId, _levelTime, isFail: true);
        player.PlayerLocation.instance.CancelLocation();
    }

    private void OnEvent(evbenia.EngineEvent eventType, evbenia.EventData eventData)
    {
        // Only the ENERGY event refreshes the window, and it keeps the current window type.
        if (eventType == evbenia.EngineEvent.COMMON_GAME_EVENT && (string)eventData.Data == "ENERGY")
        {
            SetWindowType(_windowType);
        }
    }
    
    /// <summary>
    /// Does nothing when no window is open.
    /// </summary>
    public static void TryToHide()
    {
        if (_instance != null)
        {
            _instance.Hide();
        }
    }
}
