using System;
using System.Collections.Generic;
using UnityEngine;
using Amf;

using evbenia.network;

namespace evbenia.network {
  /// <summary>
  /// Abstract (base) fat client
  /// </summary>
  public abstract class LgAmfFatClient : ILgNetworkClient, INetworkEvent {
    /// <summary>
    /// StatusCode for bad deploy error amf data
    /// </summary>
    public const int DATA_BAD_DEPLOY_ERROR    = 1122;

    /// <summary>
    /// Status code for facebook auth error amf data
    /// </summary>
    public const int DATA_ERROR_FB_AUTH       = 2011;

    /// <summary>
    /// Status code for migration error amf data
    /// </summary>
    public const int DATA_ERROR_BAD_MIGRATION = 2015;

    /// <summary>
    /// StatusCode for auth error in loopback amf data
    /// </summary>
    public const int DATA_NEED_REAUTH         = 1005;  // Client auth error

    /// <summary>
    /// StatusCode for user banned in loopback amf data
    /// </summary>
    public const int DATA_USER_BANNED         = 1007;  // User banned

    /// <summary>
    /// StatusCode for client banned in loopback amf data
    /// </summary>
    public const int DATA_USER_SOCIAL_BANNED  = 1008;  // Banned Social

    /// <summary>
    /// StatusCode for request error in loopback amf data
    /// </summary>
    public const int DATA_IN_LOGIC_ERROR      = 1102;

    /// <summary>
    /// StatusCode for server offline in loopback amf data
    /// </summary>
    public const int DATA_SERVER_OFFLINE      = 2017;

    /// <summary>
    /// StatusCode for client bad version in loopback amf data
    /// </summary>
    public const int DATA_VERSION_TOO_OLD     = 2016;

    /// <summary>
    /// StatusCode for server dead
    /// </summary>
    public const int DATA_SERVER_DEAD         = 2002;

    /// <summary>
    /// Fat amf clinet instance
    /// </summary>
    protected static LgAmfFatClient _instance = null;

    private LgNetworking _network;            // Wrapper to network activity
    private LgAmfSession _session = new LgAmfSession();            // Session data

    /// <summary>
    /// Sets the request id.
    /// </summary>
    /// <param name="requestId">Request identifier.</param>
    public abstract void setRequestId(int requestId);

    /// <summary>
    /// Gets the request identifier.
    /// </summary>
    /// <returns>The request identifier.</returns>
    /// <param name="isInc">If set to <c>true</c> is inc.</param>
    public abstract int getRequestId(bool isInc);

    /// <summary>
    /// Gets the authentication uid.
    /// </summary>
    /// <returns>The authentication uid.</returns>
    public abstract int getAuthUid();

    /// <summary>
    /// Gets the social identifier.
    /// </summary>
    /// <returns>The social identifier.</returns>
    public abstract string getSocialId();

    /// <summary>
    /// Raises the authentication error event.
    /// </summary>
    public abstract void onAuthError(int status, string error);

    private string updateDeployVersion = string.Empty;
    /// <summary>
    /// Determines whether this instance can update deploy.
    /// </summary>
    /// <returns><c>true</c> if this instance can update deploy; otherwise, <c>false</c>.</returns>
    public abstract bool canUpdateDeploy();

    /// <summary>
    /// Initializes the storages. This method must be call when game is ready to start offline play
    /// </summary>
    public abstract void initStorages();

    /// <summary>
    /// This method calls when game is ready to start offline play
    /// </summary>
    public abstract void ready();

    // Network command receiver
    private LgAmfNetworkCmdReceiver _cmdReceiver = new LgAmfNetworkCmdReceiver();

    // Number of auth tries
    private int _authTry = 0;
    protected int authTries = 3;
    double updateDeployTime = 0d;      // time for update deploy on server (see check_deploy)

    // Game has bin started!!!
    bool _gameStarted = false;

    /// <summary>
    /// Authentication timeout in offline mode (sec.)
    /// </summary>
    protected long OFFLINE_AUTH_TIMEOUT   = 20L;
    /// <summary>
    /// Response wait timeout in offline mode (sec.)
    /// </summary>
    protected long OFFLINE_WAIT_RESPONSE = 60L;        // Offline wait server response

    // save time
    protected int UPDATE_DEPLOY_SAFE_TIME = 30 * 60;

    // Deploy manager
    protected LgAmfDeployManager _deployMan;

    /// <summary>
    /// Collection of offline network commands
    /// </summary>
    protected List<ILgNetworkCommand> offlineCommands = new List<ILgNetworkCommand>();

    // Offline request send time
    double offlineSendTime = 0d;

    /// <summary>
    /// On content group override time.
    /// </summary>
    public double contentGroupOverrideTime = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="evbenia.network.LgAmfFatClient"/> class.
    /// </summary>
    /// <param name="appData">App data.</param>
    public LgAmfFatClient(AppData appData) {
      if (_instance != null) {
        throw new System.Exception("LgAmfFatClient already create!!!");
      }
      _instance = this;

      _network = LgNetworking.init(this);

      _authTry = 0;
      updateDeployTime = 0;
      offlineSendTime = 0;
      _deployMan = new LgAmfDeployManager(appData.gameDeployPathInApp, appData.gameDeployPathExt);
      _gameStarted = false;

      _session.appData = appData;
      _session.appSecret = appData.appSecret;
      _session.srvTs = 0;
      _session.lastRequestId = 1;

      _cmdReceiver.AddListener("enter", this);
      _cmdReceiver.AddListener("devices_update_info", this);
    }

    /// <summary> AMF data fields </summary>
    public static string F_CMD  = "cmd";
    public static string F_TS   = "ts";
    public static string F_RI   = "request_id";
    public static string F_LAST_RI  = "last_request_id";
    public static string F_ERROR    = "error";
    public static string F_STATUS   = "status";
    public static string F_HAS_INV      = "has_open_invites";
    public static string F_HAS_TICK     = "has_open_tickets";
    public static string F_CONTENT_GROUP_OVERRIDE_TIME = "content_group_override_time";

    public static string F_DEPLOY           = "deploy_version";
    public static string F_AUTH_RESPONSE    = "responce";
    public static string F_LOOP_RESPONSE    = "total";          // used in loopback request (may be changed)
    public static string F_MIGRATE_UID      = "migrate_uid";
    public static string F_MIGRATE_SN_UID   = "migrate_sn_uid";
    public static string F_DEPLOY_VERION_EXP   = "deploy_version_expired";
    public static string F_DEPLOY_URL = "deploy_url";
    public static string F_DEPLOY_LAST_VERSION = "last_version";
    public static string F_BANK_VERSION = "bank_version";
    public static string F_SHIELD = "shield";
    public static string F_SEQ = "seq";
    public List<int> CancelledCmdSequenceNum = new List<int>();

    /// <summary>
    /// Processes the loopback part.
    /// </summary>
    /// <returns>The loopback part status.</returns>
    /// <param name="data">Data.</param>
    protected StatusPart processLoopbackPart(Amf3Array data) {
      // Tracks the outcome of one loopback batch. minRequestIdOnError stays 0 while every entry
      // succeeds; any non-zero value means the client must resync from that request id.
      HashSet<int> processedRequests = new HashSet<int>();
      int lastProcessedId = -1;
      int minRequestIdOnError = 0;
      int maxSuccessedId = 0;
      bool banReceived = false;
      // Entries are handled in order, so maxSuccessedId only covers successes seen before a later
      // error. That order changes the rewind point picked for errors that carry no request id.
      foreach (Amf3Array ans in data.DenseArray) {
        // Carries the last seen last_request_id forward. An entry without the field keeps the
        // earlier value, and -1 means no entry has given it yet.
        lastProcessedId = AmfNetworkResponse.getValue<int>(ans, F_LAST_RI, lastProcessedId);
        int requestId = AmfNetworkResponse.getValue<int>(ans, F_RI, 0);
        // A missing status reads as -1 and so counts as an error, not a success.
        int status = AmfNetworkResponse.getValue<int>(ans, F_STATUS, -1);
        Debug.Log(string.Format("Processing request {0} with status {1}", requestId, status));
        if (status != 0) {  // Error
          // A bad-deploy status is passed to syncNeeded below, so the resync also fetches a new
          // deploy.
          if (status == DATA_BAD_DEPLOY_ERROR) {  // Deploy error
            banReceived = true;
          }
          string error = AmfNetworkResponse.getValue<string>(ans, F_ERROR, string.Empty);
          string cmd = AmfNetworkResponse.getValue<string>(ans, F_CMD, string.Empty);
          Debug.Log(string.Format("Request process error {0}: {1}: {2}: {3}. Sync needed.", cmd, requestId, status, error));
          onRequestError(ans);
          // The base rewind point is set only by the first error in the batch. Later errors can
          // only lower it through the Math.Min calls below.
          if (minRequestIdOnError == 0) {
            int maxRequestId = 0;
            // The oldest stored request wins. If storage holds none, it falls back to one below
            // the server's last processed id, or below the session's last id when the server sent
            // none.
            LgAmfNetworkStorage.Get.minMaxRequests(ref minRequestIdOnError, ref maxRequestId);
            if (minRequestIdOnError == 0) {
              // Example: lastProcessedId = 42 gives 41. With no last_request_id in the batch and
              // _session.lastRequestId = 10, it gives 9.
              minRequestIdOnError = (lastProcessedId == -1 ? _session.lastRequestId : lastProcessedId) - 1;
            }
          }
          if (requestId != 0) {
            // Example: a base of 50 and a failing request 17 give min(50, 18) = 18.
            minRequestIdOnError = Math.Min(minRequestIdOnError, requestId + 1);
          } else if (maxSuccessedId != 0) {
            // An error with no request id rewinds to just after the highest success so far.
            // Example: successes up to 30 and a base of 50 give 31.
            minRequestIdOnError = Math.Min(maxSuccessedId + 1, minRequestIdOnError);
          }
        } else {  // Ok
          onProcessRequest(ans);
          processedRequests.Add(requestId);
          maxSuccessedId = Math.Max(maxSuccessedId, requestId);
        }
        // deploy_version_expired is read from every entry, success or error, so the last entry
        // that has it sets updateDeployTime.
        long updateDeploySec = AmfNetworkResponse.getValue<long>(ans, F_DEPLOY_VERION_EXP, 0);
        if (updateDeploySec != 0) {
          // When the expiry is more than UPDATE_DEPLOY_SAFE_TIME (30 min) away, the update is
          // scheduled at a random time inside the safe window. Example: now = 1000 and expiry =
          // 5000 give 1000 + Random.Range(0, 2200), so the update falls before 3200. A nearer
          // expiry schedules it for now.
          if (GameInfo.Get.systemTime + UPDATE_DEPLOY_SAFE_TIME < updateDeploySec) {
            updateDeployTime = GameInfo.Get.systemTime + UnityEngine.Random.Range(0, (int)(updateDeploySec - UPDATE_DEPLOY_SAFE_TIME - GameInfo.Get.systemTime));
          } else {
            updateDeployTime = GameInfo.Get.systemTime;
          }
        }
      }
      // clientOk is true only when no entry in the batch failed.
      bool clientOk = minRequestIdOnError == 0;
      if (isOnline()) {
        // Online, even an error-free batch needs the storage to accept the processed ids. If it
        // refuses, this falls through to the same resync path as an error.
        if (clientOk && LgAmfNetworkStorage.Get.processCommands(processedRequests)) {
          return StatusPart.STATUS_OK;
        }
        Debug.Log(string.Format("Sync on error. reqId = {0}", minRequestIdOnError));
        // Queued commands are dropped and the request counter is moved back, so the sync restarts
        // from the first request that failed.
        _session.lastRequestId = minRequestIdOnError;
        LgAmfNetworkStorage.Get.Clear();
        _network.syncNeeded(banReceived);
        return StatusPart.STATUS_ERROR;
      } else {
        // Offline, an error-free batch returns OK without touching storage. Only errors reset the
        // counter, and the derived class is told through setRequestId.
        if (!clientOk) {
          Debug.Log(string.Format("Reauth on error. RequestId = {0}, needDeploy = {1}", minRequestIdOnError, (banReceived ? "Yes" : "No")));
          _session.lastRequestId = minRequestIdOnError;
          setRequestId(_session.lastRequestId);
          _network.syncNeeded(banReceived);
          return StatusPart.STATUS_ERROR;
        }
      }
      return StatusPart.STATUS_OK;
    }

    /// <summary>
    /// Gets the singleton class instance.
    /// </summary>
    /// <value>The single instance of the class.</value>
    public static LgAmfFatClient Get {
      get { return _instance; }
    }

    /// <summary>
    /// Gets the command receiver.
    /// </summary>
    /// <value>The command receiver.</value>
    public LgAmfNetworkCmdReceiver cmdReceiver {
      get { return _cmdReceiver; }
    }

    /// <summary>
    /// Gets the session instance.
    /// </summary>
    /// <value>The session instance.</value>
    public LgAmfSession session {
      get { return _session; }
    }

    /// <summary>
    /// Start fat amf client
    /// </summary>
    public void start() {
      GameInfo.Get.Initialize();
      _network.start();
    }

    /// <summary>
    /// Gets next request id (and icrease the counter).
    /// </summary>
    /// <returns>Next request identifier.</returns>
    public int nextRequestId() {
      // The derived class owns the counter. getRequestId(true) advances it, and the session keeps
      // a copy of the result.
      _session.lastRequestId = getRequestId(true);
      return _session.lastRequestId;
    }

    /// <summary>
    /// Gets the deploy manager.
    /// </summary>
    /// <value>The deploy manager.</value>
    public LgAmfDeployManager deployManager {
      get { return _deployMan; }
    }

    /// <summary>
    /// Synchronize the deploy.
    /// </summary>
    /// <param name="updateDeploy">If set to <c>true</c> update deploy.</param>
    /// <param name="sync">If set to <c>true</c> sync.</param>
    public void syncDeploy(bool updateDeploy = true, bool sync = false) {
      if (sync) {
        // A sync resumes from the oldest unsent stored request, if there is one, and then drops
        // the queue. Otherwise the session id stays as it is.
        int minRequestId = 0;
        int maxRequestId = 0;
        LgAmfNetworkStorage.Get.minMaxRequests(ref minRequestId, ref maxRequestId);
        if (minRequestId != 0) {
          _session.lastRequestId = minRequestId;
        }
        LgAmfNetworkStorage.Get.Clear();  // dont store unsended cmds
        // A deploy fetch rides along with the sync only if a target version is already known.
        _network.syncNeeded(updateDeploy && !string.IsNullOrEmpty(updateDeployVersion));
      } else {
        if (updateDeploy) {
          // The deploy is requested only when a known target version differs from the installed
          // one.
          if (!string.IsNullOrEmpty(updateDeployVersion) && !deployManager.version.Equals(updateDeployVersion)) {
            Debug.Log(string.Format("Updating to deploy {0}", updateDeployVersion));
            _network.deployNeeded();
          } else {
            Debug.LogWarning("No deploy version to update");
          }
        }
      }
    }

    // for deploy support
    public override void loadDeploy() {
      _deployMan.init();
    }

    public override void startingGame() {
      initStorages();
      // Offline, ready() runs at most once per game start. Online, it runs from processAuth
      // instead.
      if (!isOnline() && !_gameStarted) {
        ready();
        _gameStarted = true;
      }
    }

    /// <summary>
    /// Adds the offline command.
    /// </summary>
    /// <param name="cmd">Cmd.</param>
    public void addOfflineCommand(ILgNetworkCommand cmd) {
      offlineCommands.Add(cmd);
    }

    /// <summary>
    /// Reauthes needed.
    /// </summary>
    public void reauthNeeded() {
      _network.reauthNeeded();
    }

    /// <summary>
    /// Backups the needed.
    /// </summary>
    public void backupNeeded() {
      _network.backupNeeded();
    }

    /// <summary>
    /// Lists the backup needed.
    /// </summary>
    public void listBackupNeeded() {
      _network.backupListNeeded();
    }

    /// <summary>
    /// Restores the backup needed.
    /// </summary>
    public void restoreBackupNeeded() {
      _network.backupRestoreNeeded();
    }

    /// <summary>
    /// Goes the online.
    /// </summary>
    public void goOnline() {
      _network.offline2online();
    }

    /// <summary>
    /// Empty request
    /// </summary>
    /// <returns>NetworkRequest</returns>
    public NetworkRequest emptyRequest() {
      return new NetworkRequest(string.Empty, NetworkRequest.ContentType.URLENCODED, NetworkRequest.Type.EMPTY, false);
    }

    /// <summary>
    /// Make auth request.
    /// </summary>
    /// <returns>auth NetworkRequest</returns>
    public override NetworkRequest authRequest() {
      // Offline commands not yet sent are dropped each time a new auth request is built.
      offlineCommands.Clear();
      _session.uid = getAuthUid();
      _session.socialId = getSocialId();
      return new LgAmfAuthRequest(_session, hasBackupRestored());
    }

    /// <summary>
    /// Make enter request.
    /// </summary>
    /// <returns>enter NetworkRequest</returns>
    public override NetworkRequest enterRequest() {
      return new LgAmfEnterRequest(_session);
    }

    /// <summary>
    /// Makes the loopback request.
    /// </summary>
    /// <returns>loopback NetworkRequest</returns>
    public override NetworkRequest loopbackRequest() {
      AmfNetworkRequest request = new AmfNetworkRequest(_session.srvUrl);
      request.SetAmf3UndefinedData();
      return request;
    }

    /// <summary>
    /// Processes the request.
    /// </summary>
    /// <returns>process NetworkRequest</returns>
    public override NetworkRequest processRequest() {
      if (!isOnline()) {
        List<ILgNetworkCommand> commands = GetEnabledCommands();
        // Offline sending needs a valid session and at least one command that can go now.
        // Otherwise an empty request is returned, and the taken commands are not put back.
        if (!_session.isValid || commands.Count < 1) {
          return emptyRequest();
        }
        // Starts the OFFLINE_WAIT_RESPONSE window that waitingAnswers checks.
        offlineSendTime = GameInfo.Get.systemTime;
        NetworkRequest offlineRequest = new LgAmfMultiRequest(_session, commands);
        // Only the local list is emptied here. Commands that can wait stay in offlineCommands.
        commands.Clear();
        return offlineRequest;
      }
      List<ILgNetworkCommand> cmds = LgAmfNetworkStorage.Get.getCommands();
      if (!_session.isValid || cmds.Count == 0) {
        return emptyRequest();
      }
      return new LgAmfMultiRequest(_session, cmds);
    }

    /// <summary>
    /// Makes the sync request.
    /// </summary>
    /// <returns>The sync request.</returns>
    public override NetworkRequest syncRequest() {
      return new LgAmfSyncRequest(_session, _deployMan.version);
    }

    /// <summary>
    /// Makes the update deploy request.
    /// </summary>
    /// <returns>The update deploy request.</returns>
    public override NetworkRequest updateDeployRequest() {
      return new NetworkRequest(_session.deployUrl + _deployMan.updateDeployFile(updateDeployVersion), NetworkRequest.ContentType.URLENCODED, NetworkRequest.Type.GET, true);
    }

    /// <summary>
    /// Updates the lang request.
    /// </summary>
    /// <returns>The lang request.</returns>
    public override NetworkRequest updateLangRequest() {
      return new NetworkRequest(_session.deployUrl + _deployMan.langUpdateFile, NetworkRequest.ContentType.URLENCODED, NetworkRequest.Type.GET, true);
    }

    /// <summary>
    /// Makes the profile get request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    /// <param name="currentFbId">Current facebook identifier.</param>
    /// <param name="currentFbAccessToken">Current facebook access token.</param>
    public override NetworkRequest getSocialProfileRequest(string currentFbId, string currentFbAccessToken) {
      return new LgGetProfileRequest(_session, currentFbId, currentFbAccessToken);
    }

    /// <summary>
    /// Makes the facebook sign request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    /// <param name="selected_uid">Selected user identifier.</param>
    /// <param name="currentFbId">Current facebook identifier.</param>
    /// <param name="currentFbAccessToken">Current facebook access token.</param>
    public override NetworkRequest fbsignRequest(int selected_uid, string currentFbId, string currentFbAccessToken) {
      return new LgSignRequest(_session, selected_uid, currentFbId, currentFbAccessToken);
    }

    /// <summary>
    /// Makes the upload local profile request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    public override NetworkRequest uploadLocalProfileRequest() {
      Amf3Array dump = new Amf3Array();
      StorageManager.Get.MakeDump(dump, true);
      LgAmfProfileSaveCommand cmd = new LgAmfProfileSaveCommand(dump);
      // This takes a fresh request id, so the save command is counted like any other request.
      LgAmfMultiRequest multi = new LgAmfMultiRequest(_session, cmd, nextRequestId());
      return multi;
    }

    /// <summary>
    /// Makes the backup request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    public override NetworkRequest makeBackupRequest() {
      byte[] data;
      StorageManager.Get.MakeDump(out data, false);
      return new LgMakeBackupRequest(_session, "backup.amf3.gz", data, getMetaDataForBackup());
    }

    /// <summary>
    /// Processes the make backup request.
    /// </summary>
    /// <returns><c>true</c> on success.</returns>
    /// <param name="response">Response.</param>
    public override bool processMakeBackupRequest(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, false);
      if (answer.ok()) {
        lastSaveBackupTime = GameInfo.Get.systemTime;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Makes the list backup request.
    /// </summary>
    public override NetworkRequest listBackupRequest() {
      return new LgListBackupRequest(_session);
    }

    /// <summary>
    /// Processes the list backup request.
    /// </summary>
    public override bool processListBackupRequest(NetworkResponse response) {
      return setListBackupData(response);
    }

    /// <summary>
    /// Makes the restore backup request.
    /// </summary>
    public override NetworkRequest restoreBackupRequest() {
      int backupId = getSelectedBackup();
      return new LgRestoreBackupRequest(_session, backupId);
    }

    // Process restore backup data response
    /// <summary>
    /// Processes the restore backup request.
    /// </summary>
    /// <returns><c>true</c>, if restore backup request was processed, <c>false</c> otherwise.</returns>
    /// <param name="response">Response.</param>
    public override bool processRestoreBackupRequest(NetworkResponse response) {
      if (!string.IsNullOrEmpty(response.error)) {
        Debug.Log(string.Format("Bad network restore response {0}", response.error));
        return false;
      }
      StorageManager.Get.SyncData(response.data);
      backupRestored();
      return true;
    }

    /// <summary>
    /// Tries to process authentication response.
    /// </summary>
    /// <returns>Program status code: OK or ERROR.</returns>
    /// <param name="response">Auth response</param>
    public override int processAuth(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, false);
      // Transport-level errors are checked first. The status-based checks below assume a response
      // was received.
      if (!string.IsNullOrEmpty(answer.error)) {
        Debug.LogWarning("Error auth! Error: " + answer.error);
        return NetworkRequestStatus.REQUEST_AUTH_ERROR;
      }
      if (answer.status == DATA_USER_BANNED) {
        Debug.LogWarning(string.Format("User banned! {0}:{1}", answer.status, answer.error));
        BlockGameUserBanned();
        return NetworkRequestStatus.REQUEST_ERROR;
      }
      if (answer.status == DATA_VERSION_TOO_OLD) {
        Debug.LogWarning(string.Format("Version is off! Needs update game from store. status: {0}, error: {1}", answer.status, answer.error));
        BlockGameVersionBad();
        return NetworkRequestStatus.REQUEST_ERROR;
      }
      if (answer.status == DATA_ERROR_FB_AUTH) {
        Debug.LogWarning("Error check FB auth!!!!");
        return NetworkRequestStatus.REQUEST_FACEBOOK_ERROR;
      }

      Debug.Log("Processing auth response");
      Amf3Array data = answer.getValue<Amf3Array>(F_AUTH_RESPONSE, null);
      // The auth payload is the first element of responce. The unwrap is skipped when the array is
      // missing or empty.
      if (data != null && data.DenseArray.Count != 0) {
        data = (Amf3Array)data.DenseArray[0];
      }
      if (answer.status == DATA_ERROR_BAD_MIGRATION) {
        Debug.LogWarning(string.Format("Auth migrate off-on error logic. status: {0}, error:{1}", answer.status, answer.error));
        int migrateUid = AmfNetworkResponse.getValue<int>(data, F_MIGRATE_UID, 0);
        string migrateSocialUid = AmfNetworkResponse.getValue<string>(data, F_MIGRATE_SN_UID, string.Empty);
        // The ids are updated only when the migration gives a uid without a social uid. A sync is
        // always deferred so that the next auth resynchronises.
        if (migrateUid != 0 && string.IsNullOrEmpty(migrateSocialUid)) {
          updateUserId(migrateUid, string.Empty);  // 2015
          updateSocialId(migrateSocialUid);  // 2015
        }
        _network.setDefferedSyncNeeded(true);
        return NetworkRequestStatus.REQUEST_AUTH_ERROR;
      }
      // Check time
      double serverTime = answer.getValue<double>(F_TS, 0);
      // Server time is applied before the session fields, so later logic on this path uses server
      // time. A ts of 0 leaves the clock as it is.
      if (serverTime != 0) {
        _session.srvTs = serverTime;
        GameInfo.Get.setSystemTime(serverTime);
      }
      string error = string.Empty;
      // This branch reads data.AssociativeArray, so it expects the responce array to be present.
      if (answer.ok() && data.AssociativeArray.Count != 0) {
        Debug.Log("authed");
        _session.sId = AmfNetworkResponse.getValue<string>(data, "sid", string.Empty);
        _session.clientKey = AmfNetworkResponse.getValue<string>(data, "client_key", string.Empty);
        _session.authKey = AmfNetworkResponse.getValue<string>(data, "key", string.Empty);
        _session.deployUrl = AmfNetworkResponse.getValue<string>(data, F_DEPLOY_URL, string.Empty);
        // The server URL is the srv_url base with the session id appended.
        _session.srvUrl = AmfNetworkResponse.getValue<string>(data, "srv_url", string.Empty) + _session.sId;
        _session.env = AmfNetworkResponse.getValue<int>(data, "env", 0);
        _session.socialId = AmfNetworkResponse.getValue<string>(data, "sn_uid", string.Empty);
        string supportId = AmfNetworkResponse.getValue<string>(data, "support_id", string.Empty);
        _session.uid = AmfNetworkResponse.getValue<int>(data, "uid", 0);

        int requestId = AmfNetworkResponse.getValue<int>(data, F_LAST_RI, 0);
        bool processingOnline = isOnline();
        // Only an offline client takes the server's last_request_id as its counter. An online
        // client keeps its own and checks it against the server below.
        if (!processingOnline) {  // If was offline
          if (AmfNetworkResponse.getValue<int>(data, "udid_change", 0) != 0) {  // UDID was changed
            Debug.LogWarning(string.Format("UDID changed on: {0}", player.Player.Get.getHashUserData(true)));
          }
          if (AmfNetworkResponse.getValue<int>(data, "backup_restore", 0) != 0) {  // UDID was changed and we need to restore backup
            Debug.Log("Auth backup restore logic");
            // Returns before the ids and storage are updated, so the restore flow runs on the old
            // identity.
            return NetworkRequestStatus.REQUEST_RESTORE_BACKUP;
          }
          setRequestId(requestId);
        }
        updateUserId(_session.uid, supportId);
        updateSocialId(_session.socialId);
        onAuthComplete(data);
        _session.lastRequestId = getRequestId(false);
        // Storage is cleared and reloaded after the counter is read, so minMaxRequests sees what
        // is persisted.
        LgAmfNetworkStorage.Get.Clear(false);
        LgAmfNetworkStorage.Get.Init(null, null);
        int minRequestId = 0;
        int maxRequestId = 0;
        LgAmfNetworkStorage.Get.minMaxRequests(ref minRequestId, ref maxRequestId);
        if (processingOnline) {
          // Online, a counter or an oldest stored request that does not match the server's last id
          // means client and server have drifted apart. The queue is dropped and a sync is
          // deferred.
          if ((minRequestId != 0 && minRequestId != requestId) || _session.lastRequestId != requestId) {  // Wrong request id!!!
            LgAmfNetworkStorage.Get.Clear();
            _network.setDefferedSyncNeeded(true);
            return NetworkRequestStatus.REQUEST_SKIP;
          }
        }
        if (maxRequestId != 0) {
          // Pending stored requests move the counter past the highest one, so new requests never
          // reuse an id already queued.
          _session.lastRequestId = maxRequestId + 1;
        }
        // A pending language update runs first. ready() waits until the game is reinitialised
        // after that update.
        if (!string.IsNullOrEmpty(_deployMan.langUpdateFile)) {  // If need update lang
          return NetworkRequestStatus.REQUEST_LANG;
        } else {
          if (!_gameStarted) {
            ready();
            _gameStarted = true;
          }
        }
        return NetworkRequestStatus.REQUEST_SKIP;
      } else {
        error = answer.error;
        // An error inside the payload replaces the top-level error text.
        if (data != null && data.AssociativeArray.Count != 0 && data.AssociativeArray.ContainsKey(F_ERROR)) {
          error = (string)data.AssociativeArray[F_ERROR];
          Debug.LogWarning(string.Format("Error auth: {0}", error));
        }
      }
      // onAuthError fires once every authTries failed attempts (3 by default), then the count
      // starts again. Successful paths return before this and do not reset it.
      _authTry++;
      if (_authTry >= authTries) {
        onAuthError(answer.status, error);
        _authTry = 0;
      }
      return NetworkRequestStatus.REQUEST_AUTH_ERROR;
    }

    /// <summary>
    /// Tries to process loopback response.
    /// </summary>
    /// <returns>Loopback processing status</returns>
    /// <param name="response">Loopback response.</param>
    public override StatusPart processLoopback(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, true);
      // An in-logic error status is let through so the per-command entries can still be handled.
      // Every other failure ends here.
      if (!answer.ok() && answer.status != DATA_IN_LOGIC_ERROR) {
        switch (answer.status) {
          case DATA_NEED_REAUTH:         
            return StatusPart.STATUS_AUTH_ERROR;
          case DATA_SERVER_OFFLINE: case DATA_SERVER_DEAD:
            return StatusPart.STATUS_SERVER_OFFLINE;
          case DATA_VERSION_TOO_OLD:     
            return StatusPart.STATUS_CLIENT_VERSION_BAD;
          case DATA_USER_BANNED:         
            return StatusPart.STATUS_CLIENT_USER_BANNED;
          default:
            return StatusPart.STATUS_ERROR;
        }
      }

      bool hasInvites = false;
      bool hasTickets = false;
      // -1 means no entry carried an override time. It is passed to
      // processContentGroupOverrideTime as it is.
      contentGroupOverrideTime = -1;
      double maxTime = 0;

      foreach (Amf3Array ans in answer.result.DenseArray) {
        // A missing ts defaults to the current maximum, so it can never raise maxTime.
        double srvTs = AmfNetworkResponse.getValue<double>(ans, F_TS, maxTime);
        hasInvites |= AmfNetworkResponse.getValue<bool>(ans, F_HAS_INV, false);
        hasTickets |= AmfNetworkResponse.getValue<bool>(ans, F_HAS_TICK, false);
        contentGroupOverrideTime = AmfNetworkResponse.getValue<double>(ans, F_CONTENT_GROUP_OVERRIDE_TIME, contentGroupOverrideTime);

        // Each entry overwrites these values, with 0 when missing, so the last entry decides them.
        bankVersion = AmfNetworkResponse.getValue<int>(ans, F_BANK_VERSION, 0);
        double playerShield = AmfNetworkResponse.getValue<double>(ans, F_SHIELD, 0);
        UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_SHIELD_END, (int)playerShield);
        if (srvTs != 0) {
          // The deploy version is taken only from the entry with the newest server time.
          if (maxTime == 0 || srvTs > maxTime) {
            maxTime = srvTs;
            _session.srvTs = maxTime;
            updateDeployVersion = AmfNetworkResponse.getValue<string>(ans, F_DEPLOY, updateDeployVersion);
          }
        }
        Amf3Array resp = AmfNetworkResponse.getValue<Amf3Array>(ans, F_LOOP_RESPONSE, null);
        if (resp != null) {
          StatusPart result = processLoopbackPart(resp);
          if (result != StatusPart.STATUS_OK) {
            // On early failure the clock is still moved to the newest server time seen so far.
            if (maxTime != 0) {
              GameInfo.Get.setSystemTime(maxTime);
            }
            return result;
          }
        } else if (answer.ok()) {
          onProcessRequest(ans);
        } else {
          onRequestError(ans);
        }
      }
      if (maxTime != 0) {
        GameInfo.Get.setSystemTime(maxTime);
      }
      // The scheduled deploy update runs only after its time has passed and the derived class
      // allows it. updateDeployTime is not reset here.
      if (updateDeployTime != 0 && updateDeployTime < GameInfo.Get.systemTime && canUpdateDeploy()) {
				syncDeploy(true, false);
      }
      // Any response ends the offline wait that waitingAnswers checks.
      offlineSendTime = 0;

      processContentGroupOverrideTime(contentGroupOverrideTime);

      if (hasTickets) {
        processTickets();
      }

      return StatusPart.STATUS_OK;
    }

    /// <summary>
    /// Is offline wait answer have over.
    /// </summary>
    /// <returns><c>true</c>, if offline not wait, <c>false</c> otherwise.</returns>
    public override bool waitingAnswers() {
      if (!isOnline()) {
        // Offline, the client keeps waiting until OFFLINE_WAIT_RESPONSE seconds (60) after the
        // last send.
        return GameInfo.Get.systemTime < offlineSendTime + OFFLINE_WAIT_RESPONSE;
      }
      return LgAmfNetworkStorage.Get.hasSended();
    }

    /// <summary>
    /// Sets the commands sended flag.
    /// </summary>
    /// <param name="sended">If set to <c>true</c> sended.</param>
    public override void cmdsSended(bool sended) {
      if (!isOnline()) {
        return;
      }
      LgAmfNetworkStorage.Get.cmdsSended(sended);
    }

    /// <summary>
    /// Tries to process sync response.
    /// </summary>
    /// <returns><c>true</c> if sync processed without errors</returns>
    /// <param name="response">Sync response.</param>
    public override bool processSync(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, true);
      if (!answer.ok() || answer.result.AssociativeArray.Count == 0) {
        Debug.Log("Bad sync data");
        return false;
      }
      // Only the first key of the result is used as the sync payload.
      string _uniqueID = ((List<string>)answer.result.AssociativeArray.Keys)[0];
      Amf3Array data = (Amf3Array)answer.result.AssociativeArray[_uniqueID];
      // A missing last_request_id resets the counter to 0.
      _session.lastRequestId = AmfNetworkResponse.getValue<int>(data, F_LAST_RI, 0);
      setRequestId(_session.lastRequestId);
      updateDeployVersion = AmfNetworkResponse.getValue<string>(data, F_DEPLOY, updateDeployVersion);
      long ts = AmfNetworkResponse.getValue<long>(data, F_TS, 0);
      if (ts != 0) {
        _session.srvTs = ts;
        GameInfo.Get.setSystemTime(ts);
      }
      Debug.Log("Sync received");
      StorageManager.Get.SyncData(data);
      return true;
    }

    /// <summary>
    /// Tries to process deploy ack.
    /// </summary>
    /// <returns>Process event.</returns>
    /// <param name="response">Deploy ack.</param>
    public override LgNetworking.Events processDeploy(NetworkResponse response) {
      LgAmfDeployManager.UpdateStatus status = _deployMan.deployFileUpdated(response);
      if (status == LgAmfDeployManager.UpdateStatus.UPDATE_COMPLETE) {
        Debug.Log(string.Format("Deploy updated to {0}", _deployMan.version));
        gameNeedsReinit();
        return LgNetworking.Events.DEPLOY_COMPLETE;
      } else if (status == LgAmfDeployManager.UpdateStatus.UPDATE_PROCESS) {
        return LgNetworking.Events.DEPLOY_NEXT;
      } else if (status == LgAmfDeployManager.UpdateStatus.UPDATE_ERROR_REPEAT) {
        return LgNetworking.Events.DEPLOY_FAILED_REPEAT;
      }
      return LgNetworking.Events.DEPLOY_FAILED;
    }

    /// <summary>
    /// Tries to process lang ack.
    /// </summary>
    /// <returns>Process event</returns>
    /// <param name="resp">Lang ack</param>
    public override LgNetworking.Events processLang(NetworkResponse resp) {
      LgAmfDeployManager.UpdateStatus status = _deployMan.updateLang(resp);
      if (status == LgAmfDeployManager.UpdateStatus.LANG_UPDATE_COMPLETE) {
        Debug.Log("Deploy lang updated!!!");
        gameNeedsReinit();
        return LgNetworking.Events.LANG_COMPLETE;
      } else if (status == LgAmfDeployManager.UpdateStatus.LANG_UPDATE_ERROR_REPEAT) {
        return LgNetworking.Events.LANG_FAILED_REPEAT;
      }
      return LgNetworking.Events.LANG_FAILED;
    }

    /// <summary>
    /// Tries to process fbsign request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    /// <param name="response">Response.</param>
    public override bool processFbsignRequest(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, false);
      return 0 == answer.status;
    }

    /// <summary>
    /// Tries to process social profile request.
    /// </summary>
    /// <returns><c>true</c> on success</returns>
    /// <param name="response">Response.</param>
    public override int processSocialProfileRequest(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, false);
      if (!answer.ok()) {
         return -1;
      }
      // Throws when the profile map is empty. The first key's profile replaces resp.
      Amf3Array resp = (Amf3Array)answer.getField("responce");
      if (resp.AssociativeArray.Count != 0) {
        List<string> keys = (List<string>)resp.AssociativeArray.Keys;
        IDictionary<string, object> infoUser = (IDictionary<string, object>)resp.AssociativeArray[keys[0]];
        resp = (Amf3Array)infoUser["profile"];
      } else {
        throw new System.ArgumentException("processSocialProfileRequest error!");
      }
      int newUid = Convert.ToInt32(AmfNetworkResponse.getField(resp, "uid"));
      if (newUid > 0) {
        setProfileForSelect(newUid);
      }
      // Returns -1 for a bad response and 0 when no profile uid is given.
      return newUid > 0 ? NetworkRequestStatus.REQUEST_OK : 0;
    }

    /// <summary>
    /// Authentication timeout.
    /// </summary>
    /// <returns>Time timeout in seconds</returns>
    public override long authTimeout() {
      return isOnline() ? 0 : OFFLINE_AUTH_TIMEOUT;
    }

    /// <summary>
    /// Event on going to sync.
    /// </summary>
    public override void willSync() {
      Debug.Log("will sync");
    }

    /// <summary>
    /// Event on going to update deploy.
    /// </summary>
    public override void willUpdateDeploy() {
      Debug.Log("will update deploy");
    }

    /// <summary>
    /// Event on going to update langs.
    /// </summary>
    public override void willUpdateLang() {
      Debug.Log("will update lang");
    }

    /// <summary>
    /// Sync progress event.
    /// </summary>
    /// <param name="p">Progress value</param>
    public override void syncProgress(float p) {
      Debug.Log(string.Format("sync progress {0}", p));
    }

    /// <summary>
    /// Deploy update progress event.
    /// </summary>
    /// <param name="p">Progress value</param>
    public override void updateDeployProgress(float p) {
      Debug.Log(string.Format("update deploy progress {0}", _deployMan.updateProgress(p)));
    }

    /// <summary>
    /// Lang update progress event.
    /// </summary>
    /// <param name="p">Progress value</param>
    public override void updateLangProgress(float p) {
      Debug.Log(string.Format("update lang progress {0}", p));
    }

    /// <summary>
    /// Sets profile for select o2o event.
    /// </summary>
    /// <param name="newUid">New uid.</param>
    public virtual void setProfileForSelect(int newUid) {
    }

    /// <summary>
    /// Gets the selected profile o2o event.
    /// </summary>
    /// <returns>Selected profile.</returns>
    public override int getSelectedProfile() {
      return 0;
    }

    /// <summary>
    /// Shows o2o window select profile event.
    /// </summary>
    /// <param name="handler">Handler.</param>
    public override void showO2OWindowSelectProfile(Action<int> handler) {
    }

    /// <summary>
    /// Error migration o2o event.
    /// </summary>
    public override void errorMigrationO2O() {
    }

    /// (for derived classes) On auth complete event
    public virtual void onAuthComplete(Amf3Array data) {  }

    /// <summary>
    /// Tries to process network command.
    /// </summary>
    public virtual void onProcessRequest(Amf3Array cmdData) {
      string cmd = AmfNetworkResponse.getValue<string>(cmdData, F_CMD, string.Empty);
      int seq = AmfNetworkResponse.getValue<int>(cmdData, F_SEQ, -1);
      // A cancelled sequence number swallows exactly one reply, success or error, and is then
      // removed.
      if (seq != -1 && CancelledCmdSequenceNum.Contains(seq)) {
        CancelledCmdSequenceNum.Remove(seq);
        return;
      }
      _cmdReceiver.ProcessCmdOk(cmd, cmdData);
    }

    /// <summary>
    /// Tries to process network command error.
    /// </summary>
    public virtual void onRequestError(Amf3Array cmdData) {
      string cmd = AmfNetworkResponse.getValue<string>(cmdData, F_CMD, string.Empty);
      int seq = AmfNetworkResponse.getValue<int>(cmdData, F_SEQ, -1);
      if (seq != -1 && CancelledCmdSequenceNum.Contains(seq)) {
        CancelledCmdSequenceNum.Remove(seq);
        return;
      }
      _cmdReceiver.ProcessCmdError(cmd, cmdData);
    }

    /// <summary>
    /// Makes ping request.
    /// </summary>
    public override NetworkRequest pingRequest() {
      return emptyRequest();
    }

    /// <summary>
    /// Tries to process ping response.
    /// </summary>
    /// <returns><c>true</c>, if ping processed without errors, <c>false</c> otherwise.</returns>
    /// <param name="response">Response.</param>
    public override bool processPing(NetworkResponse response) {
      return true;
    }

    /// <summary>
    /// Makes check deploy request.
    /// </summary>
    public override NetworkRequest checkDeployRequest() {
      return new LgAmfCheckDeployRequest(_session, deployManager.version);
    }

    /// <summary>
    /// Tries to process check deploy request.
    /// </summary>
    public override LgNetworking.Events processCheckDeploy(NetworkResponse response) {
      AmfNetworkResponse answer = new AmfNetworkResponse(response, false);
      if (!answer.ok()) {
        Debug.Log(string.Format("Bad amf responce check deploy data. {0}", answer.error));
        return LgNetworking.Events.CHECK_DEPLOY_FAILED;
      }
      // The first element of responce holds the check-deploy data.
      Amf3Array resp = ((IList<object>)answer.getValue<Amf3Array>("responce", null).DenseArray)[0] as Amf3Array;
      if (resp == null) {
        Debug.Log(string.Format("Bad amf responce check deploy data. {0}", answer.error));
      }
      string url = AmfNetworkResponse.getValue<string>(resp, F_DEPLOY_URL, string.Empty);
      if (!string.IsNullOrEmpty(url)) {
        _session.deployUrl = url;
      }
      updateDeployVersion = AmfNetworkResponse.getValue<string>(resp, F_DEPLOY_LAST_VERSION, string.Empty);
      int dtime = AmfNetworkResponse.getValue<int>(resp, "dtime", 0);
      // A dtime of -1 forces a deploy update before server time is read.
      if (dtime == -1) {
        return LgNetworking.Events.CHECK_DEPLOY_NEED_UPDATE_DEPLOY;
      }
      double srvTs = answer.getValue<double>("ts", 0);
      _session.srvTs = srvTs;
      double dtimeD = AmfNetworkResponse.getValue<double>(resp, "dtime", 0);
      // An update is needed only with a full URL, version and server time and a dtime no more than
      // 600 s past the server time. Example: ts 1000 and dtime 1500 need an update, while dtime
      // 1700 does not.
      if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(updateDeployVersion) || srvTs == 0 || dtimeD == 0 || dtimeD - srvTs > 600) {
        return LgNetworking.Events.CHECK_DEPLOY_COMPLETE;
      }
      return LgNetworking.Events.CHECK_DEPLOY_NEED_UPDATE_DEPLOY;
    }

    /// <summary>
    /// Gets the meta data for backup.
    /// </summary>
    /// <returns>The meta data for backup.</returns>
    public virtual string getMetaDataForBackup() {
      return "not meta";
    }

    /// <summary>
    /// Sets the list backup data.
    /// </summary>
    /// <returns><c>true</c>, if list backup data was set, <c>false</c> otherwise.</returns>
    public virtual bool setListBackupData(NetworkResponse response) {
      return true;
    }

    /// <summary>
    /// Gets the selected backup.
    /// </summary>
    /// <returns>The selected backup.</returns>
    public virtual int getSelectedBackup() {
      return 0;
    }

    /// <summary>
    /// Determines whether this instance has backup restored.
    /// </summary>
    /// <returns><c>true</c> if this instance has backup restored; otherwise, <c>false</c>.</returns>
    public virtual bool hasBackupRestored() {
      return true;
    }

    /// <summary>
    /// Notifies about restoring the backup.
    /// </summary>
    public virtual void backupRestored() {
    }

    /// <summary>
    /// Sets flag about deploy's reinitialization need. 
    /// We need new deploy after getting errors related to deploy version. 
    /// We will get new deploy after next authorization.
    /// </summary>
    public override void gameNeedsReinit() {
      // Lets ready() run again on the next start or auth.
      _gameStarted = false;
    }

    /// <summary>
    /// Blocks the game, current version is bad.
    /// </summary>
    public override void BlockGameVersionBad() {
      Debug.LogWarning(string.Format("Block game is version bad! version: {0}", GameInfo.Get.version));
    }

    /// <summary>
    /// Blocks the game, user is banned.
    /// </summary>
    public override void BlockGameUserBanned() {
      Debug.LogWarning("Block game is user banned!");
    }

    // INetworkEvent implementation
    /// <summary>
    /// Pair (cmd-name, cmd-data) command successed event
    /// </summary>
    public void onCmdOk(string cmdName, Amf3Array cmdData) {
      switch (cmdName) {
        // enter triggers devices_update_info. Its success then starts backups and the ping loop,
        // so both wait until after entering.
        case "enter": {  // Send update_device_info message
           LgAmfDeviceUpdateInfoCmd cmd = new LgAmfDeviceUpdateInfoCmd();
           cmd.run();
        } break;
        case "devices_update_info": {
          NetworkBackupManager.Get.Init();  // Backup
          PingLoopbackManager.Get.Init();  // Network
        } break;
      }
    }

    /// <summary> Pair (cmd-name, cmd-data) command error event </summary>
    public void onCmdError(string cmdName, Amf3Array cmdData) { }

    /// <summary>
    /// On content group override time virtualization method.
    /// </summary>
    /// <param name="lastUpdateTime">Last update time.</param>
    public virtual void processContentGroupOverrideTime(double lastUpdateTime) { }

    /// <summary>
    /// On tickets virtualization method.
    /// </summary>
    public virtual void processTickets() {
      new OfflineCmdTicketList().run();
    }

    /// <summary>
    /// Gets a value indicating whether this instance is need save backup.
    /// </summary>
    /// <value><c>true</c> if this instance is need save backup; otherwise, <c>false</c>.</value>
    public virtual bool isNeedSaveBackup {
      get { return false; }
    }

    /// <summary>
    /// Gets or sets the last save backup time.
    /// </summary>
    /// <value>The last save backup time.</value>
    public virtual long lastSaveBackupTime { get; set; }

    /// <summary>
    /// Gets the bank version.
    /// </summary>
    /// <value>The bank version.</value>
    public int bankVersion { get; private set; }

    // Gets available now commands and leaves nondestroyable
    private List<ILgNetworkCommand> GetEnabledCommands() {
      List<ILgNetworkCommand> cmdList;
      // When all commands are enabled, the whole queue is taken. Otherwise only the commands that
      // cannot wait are taken.
      if (isAllCommandsEnable()) {
        cmdList = new List<ILgNetworkCommand>(offlineCommands);
        offlineCommands.Clear();
        return cmdList;
      }
      cmdList = new List<ILgNetworkCommand>();
      for (int i = 0; i < offlineCommands.Count; i++) {
        if (!offlineCommands[i].canWait()) {
          cmdList.Add(offlineCommands[i]);
          offlineCommands.RemoveAt(i);
          // Resets to -1 so the loop restarts at 0 after removal, keeping queue order and skipping
          // none. This is quadratic in queue length.
          i = -1;
        }
      }
      return cmdList;
    }
  }
}
