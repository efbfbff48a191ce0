/*
 * Drives the player's house and PvP traffic with the server through a lazily created singleton.
 * Public request methods store a one-shot callback, show a spinner for the command and run an
 * offline command. The network receiver then calls onCmdOk or onCmdError by command name. These
 * handlers parse the reply into storages or local fields, hide the spinner, and fire and clear the
 * stored callback. A counter of pending house requests decides when the house is current and when
 * USER_HOUSE_INITED fires. Init must run first so the listeners exist and floor income replies
 * have a PlayerHouseProfit to go to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Amf;
using player;
using UnityEngine;
using evbenia;
using evbenia.network;
using lgcommon;
using lglib;


public class PlayerHouseNetwork : INetworkEvent
{
    /// <summary>
    /// Set true by every successful house parse; cleared by house request errors, cancels and
    /// SetAsUninitedUserHouse.
    /// </summary>
    private bool _isHaveInitialUserHouseData;
    /// <summary>
    /// House requests sent but not yet answered, failed or cancelled. GetUserHouseData and the
    /// upgrade and unlock methods raise it; ParseUserHouseData and the error, cancel and
    /// missing-floor paths lower it.
    /// </summary>
    private int _countlUserHouseDataRequests;
    private bool _isInited;

    /// <summary>
    /// Raw reply of the last parsed house data, kept so AttackSelfHouse can build an EnemyHouse
    /// from it.
    /// </summary>
    private Amf3Array _selfHouseDataRaw;
    /// <summary>
    /// Enemy from the last get_opponent or get_enemy_floors reply; attacking and finishing do
    /// nothing while it is null.
    /// </summary>
    private EnemyHouse _selectedEnemyData;
    private TopPVP _topPVPData;
    private PlayerPVPRaiting _playerRaiting = new PlayerPVPRaiting();
    /// <summary>
    /// Purchase that FinishBuySuccess notifies on success; errors and cancels clear it without
    /// notifying it.
    /// </summary>
    public HouseBuyCommand houseBuyCommand;
    private PlayerHouseProfit _houseProfit;

    /// <summary>
    /// One-shot callbacks, each nulled after it fires or when its request fails, so a newer request
    /// of the same kind replaces an older unanswered one.
    /// </summary>
    private System.Action _callbackAfterInit;
    private System.Action _callbackGetEnymyData;
    private System.Action _callbackBattle;
    private System.Action _callbackTopData;

    private PlayerHouseNetwork()
    {
    }

    private static PlayerHouseNetwork _instance = null;

    /// <summary>
    /// Creates the single instance on first access.
    /// </summary>
    public static PlayerHouseNetwork Get
    {
        get
        {
            if (_instance == null)
                _instance = new PlayerHouseNetwork();
            return _instance;
        }
    }

    /// <summary>
    /// True only when a house reply has been parsed and no house request is pending; e.g. one
    /// GetUserHouseData moves the counter 0 to 1, its reply moves it back to 0, and this becomes
    /// true.
    /// </summary>
    public bool IsAtualUserHouse
    {
        get { return (_countlUserHouseDataRequests == 0 && _isHaveInitialUserHouseData); }
    }

    /// <summary>
    /// Returns null until Init has run, although the rating object exists from construction.
    /// </summary>
    public PlayerPVPRaiting PlayerRaiting
    {
        get { return _isInited ? _playerRaiting : null; }
    }

    /// <summary>
    /// Repeat calls return at the guard, so listeners are registered only once. _houseProfit is
    /// created before the listeners and before GetHouseProfit because collect_money_floor replies
    /// are handed to it.
    /// </summary>
    public void Init()
    {
        if (_isInited)
            return;
        _isInited = true;
        _houseProfit = new PlayerHouseProfit();
        DRNetworkClient.Get.cmdReceiver.AddListener("get_user_floors", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("pvp_battles_log", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("collect_money_floor", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("buy_floor_upgrade", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("buy_floor_card_upgrade", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("unlock_floor_card", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("get_opponent", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("get_enemy_floors", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("start_pvp", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("finish_pvp", this);
        DRNetworkClient.Get.cmdReceiver.AddListener("get_top", this);
        GetHouseProfit();
    }
    /// <summary>
    /// Gives AttackCurrentEnemy and FinishBattleWithEnemy a non-null enemy without a server
    /// opponent.
    /// </summary>
    public void FillWithFakeTutorialData()
    {
        _selectedEnemyData = new EnemyHouse();
    }

    /// <summary>
    /// Routes a successful reply by command name; each branch returns, so at most one handler runs.
    /// </summary>
    public void onCmdOk(string cmdName, Amf3Array cmdData)
    {
        if (cmdName == "get_user_floors")
        {
            // A get_user_floors reply without floor 4 is not parsed. A floor-4 upgrade purchase
            // runs instead and takes over the init callback. The request is removed from the
            // pending count here, because ParseUserHouseData, which would lower it, is skipped.
            if (IsHaveBaseFloor(cmdData))
            {
                ProcessUserHouseData(cmdData);
            }
            else
            {
                HouseBuyCommand buyCommand = HouseBuyCommand.UpgradeFloor(4, _callbackAfterInit);
                buyCommand.Run();
                _countlUserHouseDataRequests--;
                _callbackAfterInit = null;
            }
            return;
        }

        // The spinner is hidden before the log window opens.
        if (cmdName == "pvp_battles_log")
        {
            FinishCommand();
            PvPLogBattle.Get.ShowLogPvpWindow(cmdData);
            return;
        }

        if (cmdName == "collect_money_floor")
        {
            _houseProfit.GetProfitByFloorSuccess(cmdData);
            return;
        }

        // All three purchase replies carry house data, so they share one parse-and-notify path.
        if (cmdName == "buy_floor_upgrade" || cmdName == "buy_floor_card_upgrade" || cmdName == "unlock_floor_card")
        {
            ProcessModyfyHouseElement(cmdData);
            return;
        }

        if (cmdName == "get_opponent" || cmdName == "get_enemy_floors")
        {
            ParseEnemyData(cmdData);
            return;
        }

        if (cmdName == "start_pvp")
        {
            ParseStartPVPRunData(cmdData);
            return;
        }

        if (cmdName == "finish_pvp")
        {
            ParseFinishPVPRunData(cmdData);
            return;
        }

        if (cmdName == "get_top")
        {
            ParseTopData(cmdData);
            return;
        }
    }

    /// <summary>
    /// Rolls back per-command state on failure. Where a request raised the pending counter it is
    /// lowered, callbacks that must not fire are dropped, and the spinner is hidden. Then, for
    /// every command except collect_money_floor, a reply with status 1008 shows the
    /// cheater_user_exlude_pvp info window.
    /// </summary>
    public void onCmdError(string cmdName, Amf3Array cmdData)
    {
        if (cmdName == "get_user_floors")
        {
            _countlUserHouseDataRequests--;
            _isHaveInitialUserHouseData = false;
            FinishCommand();
        }
        else if (cmdName == "pvp_battles_log")
        {
            Debug.LogError("Cmd get PVP log not recived!");
            FinishCommand();
        }
        else if (cmdName == "buy_floor_upgrade" || cmdName == "buy_floor_card_upgrade" || cmdName == "unlock_floor_card")
        {
            _countlUserHouseDataRequests--;
            _isHaveInitialUserHouseData = false;
            houseBuyCommand = null;
            FinishCommand();
        }
        else if (cmdName == "get_opponent" || cmdName == "get_enemy_floors")
        {
            FinishCommand();
            EnemyHouse.TurnOffRerollPayment();
            _callbackGetEnymyData = null;
        }
        else if (cmdName == "start_pvp")
        {
            Debug.LogWarning("Can't start pvp round");
            _callbackBattle = null;
			FinishCommand();
			InfoWindow.Show(InfoWindowParameters.infoWindowsCantStartPvP);
		}
        else if (cmdName == "finish_pvp")
        {
            Debug.LogWarning("Can't finish pvp round");
            GameManager.Get.StartCoroutine(CallBattleCallback());
            FinishCommand();
        }
        else if (cmdName == "collect_money_floor")
        {
            // Only clears the busy flag, so a later timer tick may request income again.
            _houseProfit.GetProfitByFloorFail();
        }
        else if (cmdName == "get_top")
        {
            _callbackTopData = null;
            FinishCommand();
        }
        
        // Status stays 0 when the reply has no status key.
        int status = 0;
        if (cmdData.AssociativeArray.ContainsKey("status")) {
            status = (int)cmdData.AssociativeArray["status"];
        }
        if (status == 1008 && cmdName != "collect_money_floor") {
            InfoWindow.Show(new InfoWindowParameters("cheater_user_exlude_pvp"));
        }
    }

    #region NETWORK_REQUESTS

    /// <summary>
    /// Returns without a selected enemy or when stars are below the PvP cost. Stars are deducted
    /// only later, in ParseStartPVPRunData, after the server confirms the attack.
    /// </summary>
    public void AttackCurrentEnemy(System.Action callback, int battleIdForRevenge)
    {
        if (_selectedEnemyData == null)
            return;

        if (player.PlayerSettings.GetPvpCost() > player.PlayerSkills.Get.CurrentStars)
            return;

        StartPVPRun(_selectedEnemyData.EnemyId, _selectedEnemyData.TargetFloorId, callback, battleIdForRevenge);
    }

    /// <summary>
    /// Success maps to result 1 and failure to 0; eventScore fills FinishPVPRun's scoreMax
    /// parameter.
    /// </summary>
    public void FinishBattleWithEnemy(bool success = false, int gold = 0, int score = 0, int eventScore = 0, int countDeathPlayers = 0, System.Action onRequestAccepted = null)
    {
        if (_selectedEnemyData == null)
            return;

        int resultId = success ? 1 : 0;
        FinishPVPRun(_selectedEnemyData.BattleId, resultId, gold, score, eventScore, countDeathPlayers, onRequestAccepted);
    }
    /// <summary>
    /// ProcessUserHouseData runs the callback only once the pending counter is back to zero; if
    /// floor 4 is missing, the floor-4 purchase receives it instead.
    /// </summary>
    public void InitHouse(System.Action callback)
    {
        _callbackAfterInit = callback;

        GetUserHouseData();
    }

    /// <summary>
    /// Runs the income command directly, without a spinner; its reply or error goes to
    /// PlayerHouseProfit.
    /// </summary>
    public void GetHouseProfit()
    {
        OfflineCmdCollectFloorMoney cmd = new OfflineCmdCollectFloorMoney();
        cmd.run();
    }

    public void GetUserHouseData()
    {
        // Raised before sending, so IsAtualUserHouse turns false while the reply is pending.
        _countlUserHouseDataRequests++;

        OfflineCmdGetUserFloor cmd = new OfflineCmdGetUserFloor();
        StartCommand(cmd);
    }

    public void UpgradeHouseFloor(HouseFloorGradeData houseFloorGradeData, HouseBuyCommand command = null)
    {
        _countlUserHouseDataRequests++;
        // Overwrites any earlier pending purchase, so only the most recent one is notified when a
        // reply arrives.
        houseBuyCommand = command;

        OfflineCmdUpgradeFloor cmd = new OfflineCmdUpgradeFloor(houseFloorGradeData.floorId, houseFloorGradeData.grade, houseFloorGradeData.moneyType, houseFloorGradeData.moneyCount);
        StartCommand(cmd);
    }

    public void UpgradeHouseCard(HouseCardGradeData houseCardGradeData, HouseBuyCommand command = null)
    {
        _countlUserHouseDataRequests++;
        houseBuyCommand = command;

        OfflineCmdUpgradeCard cmd = new OfflineCmdUpgradeCard(houseCardGradeData.cardId, houseCardGradeData.grade, houseCardGradeData.moneyType, houseCardGradeData.moneyCount);
        StartCommand(cmd);
    }

    public void UnlockHouseCard(HouseCardData houseCardData, HouseBuyCommand command = null)
    {
        _countlUserHouseDataRequests++;
        houseBuyCommand = command;

        OfflineCmdUnlockCard cmd = new OfflineCmdUnlockCard(houseCardData.id, houseCardData.unlockPriceType, houseCardData.unlockPrice);
        StartCommand(cmd);
    }

    /// <summary>
    /// rerol is passed through unchanged; the reply becomes the selected enemy.
    /// </summary>
    public void GetOpponent(System.Action callback = null, int rerol=0)
    {
        _callbackGetEnymyData = callback;

        OfflineCmdGetOpponent cmd = new OfflineCmdGetOpponent(rerol);
        StartCommand(cmd);
    }

    public void GetEnemyFloor(int enemyId, System.Action callback = null)
    {
        _callbackGetEnymyData = callback;

        OfflineCmdGetEnemyFloor cmd = new OfflineCmdGetEnemyFloor(enemyId);
        StartCommand(cmd);
    }

    public void GetTopData(System.Action callback = null)
    {
        _callbackTopData = callback;

        OfflineCmdGetTop cmd = new OfflineCmdGetTop();
        StartCommand(cmd);
    }

    /// <summary>
    /// A run id of zero or less sends nothing and invokes the callback at once, synchronously. On
    /// the server path the callback fires one frame after the reply.
    /// </summary>
    public void FinishPVPRun(int pvpRunId, int result = 0, int goldCollected = 0, int score = 0, int scoreMax = 1, int countDeath = 0, System.Action callback = null)
    {
        if (pvpRunId <= 0)
        {
            if (callback != null)
                callback();
            return;
        }
        _callbackBattle = callback;

        OfflineCmdFinishPvp cmd = new OfflineCmdFinishPvp(pvpRunId, result, goldCollected, score, scoreMax, countDeath);
        StartCommand(cmd);
    }

    private void StartPVPRun(int enemyId, int floorId, System.Action callback = null, int battleId = 0)
    {
        _callbackBattle = callback;
        
        // A floor id of 0 is sent as 4.
        OfflineCmdStartPvp cmd = new OfflineCmdStartPvp(enemyId, floorId == 0 ? 4 : floorId, battleId );
        StartCommand(cmd);
    }
    #endregion

    /// <summary>
    /// Shows the spinner for the command and then sends it; reply handlers hide it through
    /// FinishCommand.
    /// </summary>
    private void StartCommand(LgAmfOfflineNetworkCancellableCmd cmd)
    {
        SpinnerWindow.ShowWindow(cmd);
        cmd.run();
    }

    /// <summary>
    /// Does nothing when no spinner instance exists, so handlers may call it unconditionally.
    /// </summary>
    private void FinishCommand()
    {
        if (SpinnerWindow.Get != null)
        {
            SpinnerWindow.Get.Hide();
        }
    }

    /// <summary>
    /// The init callback waits for the counter to reach zero; with two overlapping house requests
    /// it fires only after the second reply.
    /// </summary>
    private void ProcessUserHouseData(Amf3Array data)
    {
        ParseUserHouseData(data);
        FinishCommand();
        if (_callbackAfterInit != null && _countlUserHouseDataRequests == 0)
        {
            _callbackAfterInit();
            _callbackAfterInit = null;
        }
    }

    private void ParseEnemyData(Amf3Array data)
    {
        // Each reply replaces the selected enemy, including any BattleId that an earlier start_pvp
        // stored.
        _selectedEnemyData = new EnemyHouse(data, false);
        FinishCommand();

        if (_callbackGetEnymyData != null)
        {
            _callbackGetEnymyData();
            _callbackGetEnymyData = null;
        }
    }

    private void ProcessModyfyHouseElement(Amf3Array data)
    {
        ParseUserHouseData(data);
        FinishBuySuccess();
    }

    /// <summary>
    /// The purchase is notified after the spinner hides and is then dropped, so it is notified at
    /// most once per reply.
    /// </summary>
    private void FinishBuySuccess()
    {
        FinishCommand();

        if (houseBuyCommand != null)
            houseBuyCommand.OperationFinishSuccess();
        houseBuyCommand = null;
    }

    /// <summary>
    /// battle_id is stored on the selected enemy for FinishBattleWithEnemy. attack_successful
    /// counts as true when absent.
    /// </summary>
    private void ParseStartPVPRunData(Amf3Array data)
    {
        FinishCommand();

        if (data.AssociativeArray.ContainsKey("battle_id"))
        {
            _selectedEnemyData.BattleId = (int) data.AssociativeArray["battle_id"];
        }

        bool isAttackSuccess = true;
        if (data.AssociativeArray.ContainsKey("attack_successful"))
        {
            isAttackSuccess = ((int) data.AssociativeArray["attack_successful"] > 0);
        }
        
        // With a value of 0 or less, the shield message and enemy window are shown, and the method
        // returns before stars are spent, the level starts or the battle callback runs.
        if(!isAttackSuccess)
        {
            InfoWindow.Show(LocalizationStorage.text("main_map_screen.pvp"), LocalizationStorage.text("pvp.shiled_is_active"));
            EnemyHouse.StartShowEnemyHomeWindow(0, 0);
            return;
        }
        
        player.PlayerSkills.Get.CurrentStars -= player.PlayerSettings.GetPvpCost();
        StartEnemyLevel(_selectedEnemyData);

        // The battle callback runs one frame later, in a coroutine on GameManager.
        GameManager.Get.StartCoroutine(CallBattleCallback());
    }

    private void ParseFinishPVPRunData(Amf3Array data)
    {
        FinishCommand();

        UpdateUserScore(data);
        GameManager.Get.StartCoroutine(CallBattleCallback());

    }

    private void ParseTopData(Amf3Array data)
    {
        FinishCommand();

        _topPVPData = new TopPVP(data);

        if (_callbackTopData != null)
        {
            _callbackTopData();
            _callbackTopData = null;
        }

        if (_topPVPData.PlayerRewardForCupData != null)
        {
            PvPRewardCupWindow.ShowWindow(_topPVPData.PlayerRewardForCupData);
        }
    }

    /// <summary>
    /// Rewards apply only when both reward keys exist. Otherwise ModifyPlayerStat still runs, with
    /// 0 and 0.
    /// </summary>
    private void UpdateUserScore(Amf3Array data)
    {
        int honorDiff = 0;
        int scoreDiff = 0;

        var associativeArray = data.AssociativeArray;

        if (associativeArray.ContainsKey("battle_info"))
        {
            var battleInfo = associativeArray["battle_info"] as Amf3Array;
            if (battleInfo != null)
            {
                var battleInfoData = battleInfo.AssociativeArray;
                if (battleInfoData.ContainsKey("reward_honor") && battleInfoData.ContainsKey("reward_score"))
                {
                    honorDiff = (int) battleInfoData["reward_honor"];
                    scoreDiff = (int) battleInfoData["reward_score"];
                }
            }
        }

        _playerRaiting.ModifyPlayerStat(honorDiff, scoreDiff);
    }

    /// <summary>
    /// Waits one frame, then invokes and clears the battle callback. The field is read after the
    /// wait, so a callback stored during that frame is the one that runs.
    /// </summary>
    private IEnumerator CallBattleCallback()
    {
        yield return null;

        if (_callbackBattle != null)
        {
            _callbackBattle();
            _callbackBattle = null;
        }
    }

    #region PARSING

    /// <summary>
    /// Each section updates only when its key is present, so replies that lack a section leave the
    /// stored data for it untouched. Cached honor is also written to user settings. The method ends
    /// by marking the data present and lowering the pending counter. It then checks transactions,
    /// and when the counter reaches zero it fires USER_HOUSE_INITED.
    /// </summary>
    private void ParseUserHouseData(Amf3Array data)
    {
        _selfHouseDataRaw = data;

        var userObject = data.AssociativeArray;

        if (userObject.ContainsKey("floors"))
        {
            UserHouseFloorStorage.Get.UpdateUserFloors(userObject["floors"] as Amf3Array);
        }

        if (userObject.ContainsKey("cards"))
        {
            UserHouseCardStorage.Get.UpdateUserCards(userObject["cards"] as Amf3Array);
        }

        if (userObject.ContainsKey("unlock_cards"))
        {
            UserHouseCardUnlockStorage.Get.UpdateUserCardUnlocks(userObject["unlock_cards"] as Amf3Array);
        }

        if (userObject.ContainsKey("user_pvp_rating"))
        {
            var statData = (userObject["user_pvp_rating"] as Amf3Array).AssociativeArray;
            
            if (statData.ContainsKey("honor"))
            {
                _playerRaiting.honor = ((int)statData["honor"]);
                UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_CACHED_HONOR, _playerRaiting.honor);
            }

            if (statData.ContainsKey("honor_week"))
            {
                _playerRaiting.honorWeek = ((int)statData["honor_week"]);
            }
				
            if (statData.ContainsKey("scores"))
            {
                _playerRaiting.score = ((int)statData["scores"]);
            }

            if (statData.ContainsKey("scores_week"))
            {
                _playerRaiting.scoreWeek = ((int) statData["scores_week"]);
            }
        }
        
        _isHaveInitialUserHouseData = true;
        _countlUserHouseDataRequests--;

        player.PlayerTransactions.CheckTransactions();

        if (_countlUserHouseDataRequests == 0)
        {
            EventManager.Get.FireEvent((EngineEvent)EventId.USER_HOUSE_INITED);
        }
    }

    /// <summary>
    /// Fake tutorial loads use a fixed level id. Otherwise the PVP_RUNNER_LEVEL skill picks the id,
    /// with 973 when that skill is absent.
    /// </summary>
    int GetLevelIdForPvP(PvPLoadInfo loadInfo)
    {
        if (loadInfo.isTutorFake)
        {
            return 1231;
        }

        return loadInfo.pvpSkills.ContainsKey("PVP_RUNNER_LEVEL") ? loadInfo.pvpSkills["PVP_RUNNER_LEVEL"] : 973;
    }

    /// <summary>
    /// Looks up the quest level for the PvP level id, then sets the current location and quest and
    /// gathers room abilities for the player's level. A self attack opens the load window; an enemy
    /// attack resets the player position and builds the maze directly.
    /// </summary>
    public void StartEnemyLevel(EnemyHouse enemyHouse, bool isAttackSelf = false)
    {
        if (enemyHouse == null)
            return;

        PvPLoadInfo loadInfo = enemyHouse.GetLevelData();

        if (loadInfo == null)
        {
            Debug.LogWarning("Can't get PvPLoadInfo");
            return;
        }

        int levelId = GetLevelIdForPvP(loadInfo);
        QuestLevelData levelData = LocationsStorage.Get.GetQuestLevelDataByLevelId(levelId);
        int locationId = levelData.locationId;
        PlayerLevelInfo.Get.CurrentLocationId = locationId;
        player.PlayerQuest.Instance.SetLocationQuestData(locationId, new Pair<int, int>(levelData.runLvlId, levelData.questId));
        List<RoomAbilitiesData> roomAbilitiesIds = RoomAbilitiesStorage.Get.GetRoomAbilities(locationId, Player.Get.GetUserLevel());

        if (isAttackSelf)
        {
            LoadLevelWindowInfo info = new LoadLevelWindowInfo
            {
                levelId = levelId,
                questId = levelData.questId,
                roomAbilities = roomAbilitiesIds,
                pvpInfo = loadInfo
            };
            LoadLevelWindow.ShowWindow(info);
        }
        else
        {
            MazeGenerator.Get.ResetPlayerPosition();
            MazeGenerator.Get.StartCoroutine(MazeGenerator.Get.MakeMazeFromDeploy(levelId, roomAbilitiesIds, 0, loadInfo));
        }
    }

    /// <summary>
    /// True only when the floors map has key "4". The keys are strings, hence 4.ToString().
    /// </summary>
    private bool IsHaveBaseFloor(Amf3Array data)
    {
        var userObject = data.AssociativeArray;

        if (userObject.ContainsKey("floors"))
        {
            var floorKeys = ((Amf3Array)userObject["floors"]).AssociativeArray.Keys;
            if (floorKeys.Contains(4.ToString()))
            {
                return true;                
            }
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Makes IsAtualUserHouse false without touching the pending counter.
    /// </summary>
    public void SetAsUninitedUserHouse()
    {
        _isHaveInitialUserHouseData = false;
    }

    /// <summary>
    /// Without cached house data, loads it first and retries through the init callback. The retry
    /// finds _selfHouseDataRaw set, because ParseUserHouseData stores it before the callback runs.
    /// </summary>
    public void AttackSelfHouse()
    {
        if (_selfHouseDataRaw == null)
        {
            InitHouse(() => AttackSelfHouse());
            return;
        }
        EnemyHouse house = new EnemyHouse( _selfHouseDataRaw, true);
        StartEnemyLevel(house, true);
    }

    #region GETTERS

    public EnemyHouse GetEnemyHouseData()
    {
        return _selectedEnemyData;
    }

    public TopPVP GetTopPVPData()
    {
        return _topPVPData;
    }

    #endregion

    /// <summary>
    /// Records the command's sequence number in the client's cancelled set. A repeat cancel for the
    /// same number returns early, so state is not rolled back twice.
    /// </summary>
    public void CancelCommand(LgAmfOfflineNetworkCancellableCmd cmd)
    {
        var cancellingCmds = DRNetworkClient.Get.CancelledCmdSequenceNum;
        if (cancellingCmds.Contains(cmd.CmdSequenceNum)) return;
        
        cancellingCmds.Add(cmd.CmdSequenceNum);
        ProcessCancellingCommand(cmd.CmdName);
    }

    /// <summary>
    /// Same rollback as onCmdError, but it shows no windows, and pvp_battles_log is the only
    /// command that hides the spinner here.
    /// </summary>
    private void ProcessCancellingCommand(string cmdName)
    {
        if (cmdName == "get_user_floors")
        {
            _countlUserHouseDataRequests--;
            _isHaveInitialUserHouseData = false;
        }
        else if (cmdName == "pvp_battles_log")
        {
            FinishCommand();
        }
        else if (cmdName == "buy_floor_upgrade" || cmdName == "buy_floor_card_upgrade" || cmdName == "unlock_floor_card")
        {
            _countlUserHouseDataRequests--;
            _isHaveInitialUserHouseData = false;
            houseBuyCommand = null;
        }
        else if (cmdName == "get_opponent" || cmdName == "get_enemy_floors")
        {
            EnemyHouse.TurnOffRerollPayment();
            _callbackGetEnymyData = null;
        }
        else if (cmdName == "start_pvp")
        {
            _callbackBattle = null;
        }
        else if (cmdName == "finish_pvp")
        {
            GameManager.Get.StartCoroutine(CallBattleCallback());
        }
        else if (cmdName == "collect_money_floor")
        {
            _houseProfit.GetProfitByFloorFail();
        }
        else if (cmdName == "get_top")
        {
            _callbackTopData = null;
        }
    }

    public void GetInfoPVPLog()
    {
       LgAmfOfflineNetworkCancellableCmd cmd = new OfflineCmdGetPvpLog();
        StartCommand(cmd);
    }
}

/// <summary>
/// Collects hourly floor income. A timer event polls and requests income when more than an hour has
/// passed and no request or unshown reply is pending. A reply is held until the preloader is done
/// and the global map is showing.
/// </summary>
public sealed class PlayerHouseProfit
{
    /// <summary>
    /// Interval in the same units as GameInfo.systemTime.
    /// </summary>
    private const int HOUR = 3600;

    /// <summary>
    /// Time of the last successful income reply, persisted as a string. A missing or unparsable
    /// value becomes 0, so the hour check passes once systemTime exceeds HOUR.
    /// </summary>
    private long _lastGetProfitTime;
    /// <summary>
    /// True while an income request is in flight; blocks further requests until success or failure
    /// clears it.
    /// </summary>
    private bool _processNetwork;
    /// <summary>
    /// True while a received income reply waits to be shown; it also blocks new requests.
    /// </summary>
    private bool _haveNotAddedProfit;
    private Amf3Array _savedData;

    public PlayerHouseProfit()
    {
        long.TryParse(UserSettingsStorage.Get.getString(USER_SETTING.LAST_GET_HOUSE_PROFIT), out _lastGetProfitTime);
        EventManager.Get.AddListener((EngineEvent)EventId.HOUSE_GADGET_UPDATED, OnEvent);
        // Starts a 4-second timer for HOUSE_GADGET_UPDATED, which OnEvent handles.
        EventManager.Get.AddTimerEvent(4.0f, (EngineEvent)EventId.HOUSE_GADGET_UPDATED);
    }

    /// <summary>
    /// Applies the income now when not loading and on the global map; otherwise saves it for
    /// OnEvent. Either way the time is stored and persisted, and the busy flag is cleared.
    /// </summary>
    public void GetProfitByFloorSuccess(Amf3Array data)
    {
        if (!Preloader.isLoading && ScreenManager.Get.isGlobalMapMode)
        {
            ShowProfit(data);
        }
        else
        {
            _haveNotAddedProfit = true;
            _savedData = data;
        }
        _lastGetProfitTime = GameInfo.Get.systemTime;
        UserSettingsStorage.Get.setString(USER_SETTING.LAST_GET_HOUSE_PROFIT, _lastGetProfitTime.ToString());
        _processNetwork = false;
    }

    public void GetProfitByFloorFail()
    {
        _processNetwork = false;
    }

    private void OnEvent(EngineEvent eventType, EventData eventData)
    {
        switch (eventType)
        {
            case (EngineEvent)EventId.HOUSE_GADGET_UPDATED:
            {
                // Example: with the last collection at 10000, a new request goes out only once
                // systemTime passes 13600.
                if ((GameInfo.Get.systemTime > _lastGetProfitTime + HOUR) && !_processNetwork && !_haveNotAddedProfit)
                {
                    PlayerHouseNetwork.Get.GetHouseProfit();
                    _processNetwork = true;
                }

                if (_haveNotAddedProfit && !Preloader.isLoading && ScreenManager.Get.isGlobalMapMode)
                {
                    ShowProfit(_savedData);
                }
            }
                break;
        }
    }

    /// <summary>
    /// money takes priority: when both money and money_stolen are non-zero, only money is shown and
    /// added. Pending state is cleared even when both are zero.
    /// </summary>
    private void ShowProfit(Amf3Array data)
    {
        if (data == null) return;

        var userObject = data.AssociativeArray;
        var money = 0;
        var moneyStolen = 0;

        if (userObject.ContainsKey("money"))
        {
            money = (int)userObject["money"];
        }

        if (userObject.ContainsKey("money_stolen"))
        {
            moneyStolen = (int)userObject["money_stolen"];
        }

        if (money != 0)
        {
            HouseProfitNotifyPanel.Show(money);
            player.PlayerMoney.Get.AddGameMoney(money, false);
        }
        else if (moneyStolen != 0)
        {
            RobberyNotifyPanel.Show(moneyStolen);
            player.PlayerMoney.Get.AddGameMoney(moneyStolen, false);
        }
        _haveNotAddedProfit = false;
        _savedData = null;
    }
}
