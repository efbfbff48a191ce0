/*
 * Adapts the generic fat network client to this game. It supplies the endpoint URLs and deploy
 * folders to the base constructor, and it persists the request counter and backup time in user
 * settings. It applies server auth data to the player and settings, and it drives the backup-list
 * and restore flow. It also stops play when the version is bad or the user is banned. The base
 * client calls these overrides as hooks, and Get hands out the single instance.
 */
using UnityEngine;
using Amf;
using player;
using evbenia.network;
using evbenia;

public class DRNetworkClient : LgAmfFatClient
{
    /// <summary>
    /// Host arguments go in this order: deploy check, auth, FB sign, backup, crash, secret. Then
    /// come the deploy folder inside the application and the writable one under persistentDataPath.
    /// </summary>
    public DRNetworkClient() : base(new AppData(URL_CHECK_DEPLOY_HOST, URL_AUTH_HOST, URL_FB_SIGN_HOST, URL_BACKUP_HOST, URL_CRASH_HOST, APP_SECRET,
        LgAmfDeployManager.getPathInApplication + "Deploy/", Application.persistentDataPath + "/Deploy/")) {
    }

    //Core
	public 	static string URL_DOMAIN = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-server.example/";
	public static string APP_SECRET = "APP_SECRET_PLACEHOLDER";
	/// <summary>
	/// These URLs are built from URL_DOMAIN when the static fields initialize, which happens in
	/// textual order. Reassigning URL_DOMAIN afterwards leaves them unchanged.
	/// </summary>
	public static string URL_AUTH_HOST = URL_DOMAIN + "auth.php";
	public static string URL_CHECK_DEPLOY_HOST = URL_DOMAIN + "deploy_check.php";
	public static string URL_BACKUP_HOST = URL_DOMAIN + "backup.php";
    public static string URL_CRASH_HOST = URL_DOMAIN + "crash_report.php";
    public static string URL_FB_SIGN_HOST = URL_DOMAIN + "fb_sign.php";
	
	/// <summary>
	/// This is the key of the settings array read in onAuthComplete.
	/// </summary>
	public static string AUTH_SETTINGS = "settings";

	/// <summary>
	/// Creates the client on first access and keeps it in the base's _instance. If _instance
	/// already holds another client type, the as cast yields null.
	/// </summary>
	public static new DRNetworkClient Get {
		get {
			if (_instance == null) {
                _instance = new DRNetworkClient();
			}

			return _instance as DRNetworkClient;
		}
	}

    public float updateDeployCurrentProgress { get; set; }
    public override void willSync() {
        Debug.Log("will sync");
    }

    public override void willUpdateDeploy() {
        Debug.Log("will update deploy");
    }

    public override void willUpdateLang() {
        Debug.Log("will update lang");
    }

    /// <summary>
    /// Keeps the highest progress seen so the value never moves backwards, and wraps to 0 once it
    /// reaches 1 so the next deploy starts over. Example: at 0.4, a report of 0.3 stays 0.4, and a
    /// report of 1.0 becomes 1 then 0.
    /// </summary>
    public override void updateDeployProgress(float p) {
        float _p = _deployMan.updateProgress(p);
        updateDeployCurrentProgress = updateDeployCurrentProgress > _p ? updateDeployCurrentProgress : _p;
        if(updateDeployCurrentProgress >=1) updateDeployCurrentProgress = 0;
        Debug.Log(string.Format("update deploy progress {0}", updateDeployCurrentProgress));
    }

    public override void updateLangProgress(float p) {
        Debug.Log(string.Format("update lang progress {0}", p));
    }

    public override void syncProgress(float p) {
        Debug.Log(string.Format("sync progress {0}", p));
    }

    public override void setRequestId( int requestId ) {
        UserSettingsStorage.Get.setInt(USER_SETTING.REQUEST_ID, requestId);
    }

    /// <summary>
    /// With isInc the counter is pre-incremented and stored, and the new value is returned.
    /// Example: stored 5 gives 6 (now stored), while without isInc it returns 5.
    /// </summary>
    public override int getRequestId( bool isInc ) {
        int requestId = UserSettingsStorage.Get.getInt(USER_SETTING.REQUEST_ID);
        if (isInc) {
            setRequestId(++requestId);
        }
        return requestId;
    }


    /// <summary>
    /// Sends the fix-fault request when that manager produces one, otherwise an empty request.
    /// </summary>
    public override NetworkRequest pingRequest() {
        NetworkRequest request = FixFaultNetworkManager.Get.checkNeedFixFault();
        request = (request != null) ? request : emptyRequest();
        return request;
    }

    /// <summary>
    /// A non-ok response is logged and yields false. Otherwise the fix-fault manager decides the
    /// result.
    /// </summary>
    public override bool processPing(NetworkResponse response) {
        AmfNetworkResponse amfResponse = new AmfNetworkResponse(response, false);
        if (!amfResponse.ok()) {
            Debug.LogWarning(string.Format("Error ping request!!! {0}", amfResponse.status));
            DebugNetworkInfo.debugInfo(amfResponse.result, "PING REQUEST");
            return false;
        }
        return FixFaultNetworkManager.Get.ProcessNeedFixFault(amfResponse);
    }

    public override bool canUpdateDeploy()
    {
        return true;
    }

    public override void initStorages() {
        StorageManager.Get.LoadStorages();
    }


    /// <summary>
    /// This order matters: the cheat check runs before tickets are enabled and the house network
    /// starts.
    /// </summary>
    public override void ready() {
        UserBanManager.Get.ProcessCheckCheats();
        TicketManager.Get.state = true;
        PlayerHouseNetwork.Get.Init();
    }

    /// <summary>
    /// The reload dialog appears only in global map mode. In other modes nothing happens.
    /// </summary>
    public override void gameNeedsReinit() {
        if (ScreenManager.Get.isGlobalMapMode) {
            InfoWindow.Show(InfoWindowParameters.reloadGameParameters);
        }
    }

    /// <summary>
    /// A missing "flags" reads as -1 and leaves the player's flags as they are. The save interval
    /// is applied only when positive, and a missing SN_REG_GEMS sets the connect reward to 0. The
    /// auth event is sent even when no settings arrived.
    /// </summary>
    public override void onAuthComplete(Amf3Array data) {
        int flags = AmfNetworkResponse.getValue<int>(data, "flags", -1);
        if (flags != -1) {
            Player.Get.SetUserFlags(flags);
        }
        Amf3Array settings = AmfNetworkResponse.getValue<Amf3Array>(data, AUTH_SETTINGS, null);
        if (settings != null) {
            int profileSaveInterval = AmfNetworkResponse.getValue<int>(settings, "MOBILE_PROFILE_SAVE_TIMEOUT", OfflineNetworkEventManager.DEFAULT_SEND_STATE_INTERVAL);
            if (profileSaveInterval > 0) {
                OfflineNetworkEventManager.Get.sendInterval = profileSaveInterval;
            }
            SocialRewardManager.Get.priceConnected = AmfNetworkResponse.getValue<int>(settings, "SN_REG_GEMS", 0);
        }

        UserData userData = Player.Get.playerData;
        IntegrationEventGameAuth.Get.setData(userData.Id, userData.supportId);
        IntegrationsManager.Get.SendEvent(IntegrationEventGameAuth.Get);
    }

    public override int getAuthUid() {
        int uid = Player.Get.playerData.userID;
        return uid;
    }

    /// <summary>
    /// Each changed field triggers its own save, so changing both saves twice. A new uid also
    /// recomputes the user data hash, and a new support id is mirrored into shared settings. The
    /// preloader is refreshed whenever one exists, and the result is true in every case.
    /// </summary>
    public override bool updateUserId( int uId, string supportId ) {
        UserData userData = Player.Get.playerData;
        if (userData.userID != uId) {
            userData.userID = uId;
            Player.Get.save(null);
            Player.Get.getHashUserData(true);
        }
        if (userData.supportId != supportId) {
            userData.supportId = supportId;
            Player.Get.save(null);
            SharedSettings.Get.setValue<string>("support_id", supportId, true);
        }
        if (Preloader.Get != null) {
            Preloader.Get.UpdateSupportId(supportId);
        }
        return true;
    }

    public override void onAuthError( int status, string error ) {

    }

    public override string getSocialId() {
        return string.Empty;
    }

    public override void updateSocialId( string socialId ) {
    }

    public override void setProfileForSelect( int newUid ) {
    }

    public override int getSelectedProfile() {
        return 0;
    }

    public override void showO2OWindowSelectProfile( System.Action<int> handler ) {
    }

    public override void errorMigrationO2O() {
    }

    /// <summary>
    /// Reports offline regardless of connectivity.
    /// </summary>
    public override bool isOnline() {
        return false;
    }

    /// <summary>
    /// Commands are allowed when no player motor exists, when it is inactive, or when an open
    /// window requires the network.
    /// </summary>
    public override bool isAllCommandsEnable() {
        return (PlayerMotor.Get == null || !PlayerMotor.Get.activeSelf || WindowManager.IsNetworkRequiredInWindow());
    }

    /// <summary>
    /// An already open backup window short-circuits with true, and only a non-ok response yields
    /// false. Missing or empty results also return true without showing anything. Only the "list"
    /// of the first result entry is displayed.
    /// </summary>
    public override bool setListBackupData(NetworkResponse response) {
        if (BackupListWindow.Get != null) {
            return true;
        }
        AmfNetworkResponse amfResponse = new AmfNetworkResponse(response, false);
        if (!amfResponse.ok()) {
            return false;
        }
        Amf3Array arrayResult = amfResponse.getValue<Amf3Array>("responce", null);
        if (arrayResult == null || arrayResult.DenseArray.Count == 0) {
            return true;
        }
        Amf3Array array = AmfNetworkResponse.getValue<Amf3Array>((Amf3Array)arrayResult.DenseArray[0], "list", null);
        if (array == null) {
            return true;
        }
        BackupListWindow.Show(array);
        return true;
    }

    public override int getSelectedBackup() {
        return BackupListWindow.needRestoreBackupId;
    }

    /// <summary>
    /// Joins level, experience, real money, game money, version and version code with commas, in
    /// that order.
    /// </summary>
    public override string getMetaDataForBackup() {
        return string.Format("{0},{1},{2},{3},{4},{5}", Player.Get.playerData.userLevel, PlayerSkills.Get.Exp, PlayerMoney.Get.GetRealMoney(),
            PlayerMoney.Get.GetGameMoney(), GameInfo.Get.version, GameInfo.Get.vercode);
    }

    /// <summary>
    /// Consumes the pending restore id: the first call after a selection returns true and clears
    /// it, so later calls return false.
    /// </summary>
    public override bool hasBackupRestored() {
        if (BackupListWindow.needRestoreBackupId != 0) {
            BackupListWindow.needRestoreBackupId = 0;
            return true;
        }
        return false;
    }

    public override void backupRestored() {
        GameManager.Get.RestartGame(false);
    }

    public override bool isNeedSaveBackup {
        get { return true; }
    }

    public override long lastSaveBackupTime {
        get { return UserSettingsStorage.Get.getLong(USER_SETTING.TIME_INTERVAL_SAVE_BACKUP); }
        set { UserSettingsStorage.Get.setLong(USER_SETTING.TIME_INTERVAL_SAVE_BACKUP, value); }
    }

    /// <summary>
    /// Stops cutscenes and the location before showing the update dialog.
    /// </summary>
    public override void BlockGameVersionBad() {
        Debug.LogWarning(string.Format("Block game is version bad! version: {0}", GameInfo.Get.version));
        CutScenesManager.Get.ForcedStop();
        PlayerLocation.instance.ForcedStop();
        InfoWindow.Show(InfoWindowParameters.updateGameParameters);
    }

    /// <summary>
    /// Marks the player fully blocked with the cheat event, then stops cutscenes and shows the
    /// block dialog.
    /// </summary>
    public override void BlockGameUserBanned() {
        Debug.LogWarning("Block game is user banned!");
        Player.Get.SetFullBlock(NETWORK_CHEAT_EVENTS.USER_CHEAT_NOT_SEND);
        CutScenesManager.Get.ForcedStop();
        InfoWindow.Show(InfoWindowParameters.blockHashUserParameters);
    }

    /// <summary>
    /// A value of -1 means the server sent no time. Any difference from the stored time
    /// reinitializes content groups, then runs the override-list command.
    /// </summary>
    public override void processContentGroupOverrideTime(double lastUpdateTimeFromServer) {
        if (lastUpdateTimeFromServer == -1) return;
        long currentSettingTime = UserSettingsStorage.Get.getLong(USER_SETTING.CONTENT_GROUP_OVERRIDE_TIME);
        if (lastUpdateTimeFromServer != currentSettingTime) {
            ContentGroups.Get.Init();
            (new OfflineCmdContentGroupsOverride()).run();
        }
    }
}
