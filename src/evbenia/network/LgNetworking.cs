/*
 * Drives the game's server session as an event-driven state machine kept in a single lazily
 * created instance. Events are raised by request listeners, by the time action and by the public
 * trigger methods. The base class maps each (state, event) pair through the rule table built in
 * the constructor, then calls stateChanged. stateChanged runs exit actions for the old state, then
 * starts the request for the new state through the ILgNetworkClient set by init. init must
 * therefore run before start or any event. Repeated NETWORK_ERROR events are timed and escalate to
 * TOO_MANY_ERRORS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace evbenia.network
{
	public class LgNetworking : StateMachine
	{
		/// <summary>
		/// Integer values must stay in step with ILGN_STATES, which is indexed by (int)state for
		/// logging.
		/// </summary>
		public enum States
		{
			PING,
			CHECK_DEPLOY,
			CHECK_DEPLOY_UPDATE,
			NO_AUTH,
			ENTER,
			PROCESSING,
			WAITING,
			SYNC,
			DEPLOY_UPDATE,
			DEPLOY_N_SYNC,
			LANG_UPDATE,
			FB_CONNECT,
			OFFLINE_BACKUP_MAKE,
			OFFLINE_BACKUP_LIST,
			OFFLINE_BACKUP_RESTORE,
			O2O_STARTING,
			O2O_FB_CONNECTING,
			O2O_REQUEST_FB_DATA,
			O2O_REQUEST_PROFILE_LIST,
			O2O_UI_SELECT_PROFILE,
			O2O_UPLOAD_LOCAL_PROFILE,
			O2O_FBSIGN,
			O2O_COMPLETE,
			O2O_ERROR
		}

		/// <summary>
		/// Listener and trigger events; each one moves the machine only where the constructor has a
		/// rule for the current state.
		/// </summary>
		public enum Events
		{
			EVENT_ANY,
			PING_COMPLETE,  // Server pinged, have connection
			PING_FAILED,    // Need authentication
			CHECK_DEPLOY_COMPLETE, // Server checked deploy
			CHECK_DEPLOY_FAILED,   // Not check deploy
			CHECK_DEPLOY_NEED_UPDATE_DEPLOY, // Server responded that user has a new deploy
			AUTH_COMPLETE,  // Authenticated
			AUTH_FAILED,    // Authentication failed
			AUTH_VERSION_FAILED,  // Out of date versions of ammr, iggconfig, or appamount
			REAUTH_NEEDED,  // Need to authenticate again for some reason
			ENTER_COMPLETE, // Entered (maybe processing some commands in enter request)
			NETWORK_ERROR,  // Network error
			PROCESS_COMPLETE,   // Processed commands
			PROCESS_FAILED, // Processing commands failed (need a sync)
			TOO_MANY_ERRORS,  // Too many server/network errors
			SYNC_NEEDED,    // Syncing
			NEW_COMMAND,    // Command in command client not processed
			NO_COMMANDS,    // No commands left to process
			SYNC_COMPLETE,  // Sync complete
			SYNC_FAILED,    // Sync failed
			DEPLOY_NEEDED,  // Need to download a new deploy
			DEPLOY_COMPLETE,    // New deploy completed
			DEPLOY_NEXT,    // Queue the next deploy
			DEPLOY_FAILED,  // Deploy failed
			DEPLOY_FAILED_REPEAT, // Deploy failed repeat
			DEPLOY_N_SYNC_NEEDED,   // Need to download a new deploy and do a sync before processing remaining commands
			LANG_NEEDED,
			LANG_COMPLETE,
			LANG_FAILED_REPEAT,
			LANG_FAILED,
			NEW_ACCESS_TOKEN_NEEDED,
			FB_CONNECTED,
			FB_CONNECT_FAILED,
			BACKUP_MAKE,
			BACKUP_LIST,
			BACKUP_RESTORE,
			BACKUP_DONE,
			BACKUP_ERROR,
			// offline to online
			O2O_START,
			O2O_GOT_FB_ACCESS_TOKEN,
			O2O_FB_CONNECT,
			O2O_GOT_FB_DATA,
			O2O_REQUEST_FB_DATA_FAIL,
			O2O_GOT_SOCIAL_PROFILE,
			O2O_GOT_NO_SOCIAL_PROFILE,
			O2O_UI_SELECT_PROFILE_LOCAL,
			O2O_UI_SELECT_PROFILE_SOCIAL,
			O2O_UI_SELECT_PROFILE_CANCEL,
			O2O_UPLOADED_LOCAL_PROFILE,
			O2O_FBSIGNED,
			O2O_ERROR_ACCEPT,
			/// <summary>
			/// These aliases share integer values with PING_COMPLETE, PING_FAILED and AUTH_FAILED,
			/// so any rule keyed on those events also fires for OK, ERROR and TIMEOUT.
			/// </summary>
			OK = PING_COMPLETE,
			ERROR = PING_FAILED,
			TIMEOUT = AUTH_FAILED
		}

		#region private variables

		private static LgNetworking _instance = null;
		/// <summary>
		/// Human-readable labels used only in the transition log, one per States value in enum
		/// order (24 entries). Adding a state without a label here makes the log line index past
		/// the end of the array.
		/// </summary>
		private readonly string[] ILGN_STATES = { "PING", "CHECK_DEPLOY", "CHECK_DEPLOY_UPDATE", "NO AUTH", "ENTER",
		    "PROCESSING", "WAITING", "SYNC", "UPDATE DEPLOY", "DEPLOY'N'SYNC", "LANG UPDATE", "FB_CONNECT", "OFFLINE_BACKUP",
		    "LIST_BACKUP", "RESTORE_BACKUP", "O2O_STARTING", "O2O_FB_CONNECTING", "O2O_REQUEST_FB_DATA", 
		    "O2O_REQUEST_PROFILE_LIST", "O2O_UI_SELECT_PROFILE", "O2O_UPLOAD_LOCAL_PROFILE", "O2O_FBSIGN", "O2O_COMPLETE", "O2O_ERROR"};

		/// <summary>
		/// One listener per request kind, reused for every request of that kind.
		/// deployUpdateListener serves both deploy and language updates.
		/// </summary>
		private LgNPingListener pingListener = new LgNPingListener();
		private LgNCheckDeployListener checkDeployListener = new LgNCheckDeployListener();
		private LgNAuthListener authListener = new LgNAuthListener();
		private LgNLoopbackListener loopbackListener = new LgNLoopbackListener();
		private LgNSendCmdListener cmdSendListener = new LgNSendCmdListener();
		private LgNDeployListener deployUpdateListener = new LgNDeployListener();
		private LgNBackupRequestListener backupRequestListener = new LgNBackupRequestListener();

		/// <summary>
		/// Client supplied by init; every entry action calls through it, so it must be set before
		/// the first transition.
		/// </summary>
		private ILgNetworkClient _interface;
		/// <summary>
		/// Response of the running loopback request, or null when none is active. raiseLoopback
		/// starts at most one, and auth stops and clears it.
		/// </summary>
		private NetworkResponse _loopback;
		/// <summary>
		/// Time of the first NETWORK_ERROR in the current unbroken run of such errors; 0 means no
		/// run is in progress.
		/// </summary>
		double firstNetworkErrorTime = 0;
		/// <summary>
		/// Changed at runtime by reauthTime.
		/// </summary>
		double networkErrorReauthTime = 60d; //! reauth time in seconds (for outdated token)
		/// <summary>
		/// Deadline in GameInfo system time, set from outside; 0 or a past value makes
		/// networkTimeActionEvent fail the auth.
		/// </summary>
		double _authTimeout;
		string socialId = string.Empty;
		/// <summary>
		/// Set by o2oComplete when the user id changed. It is consumed on the next ENTER to
		/// PROCESSING transition, which turns into a sync.
		/// </summary>
		private bool isDefferedSyncNeeded;
		/// <summary>
		/// Static throttle for the retry log in networkTimeActionEvent: the next system time at
		/// which it may log again.
		/// </summary>
		private static double nextShowLogReauth = default( double );
		#endregion

		#region constructor methods

		/// <summary>
		/// Starts in PING, but no request is sent until start() runs the PING entry action by hand.
		/// Any (state, event) pair not listed below has no rule here.
		/// </summary>
		private LgNetworking() : base((int)States.PING)
		{
			// Ping success and failure both go on to the deploy check, so a failed ping never
			// stops startup.
			rule(States.PING, Events.PING_COMPLETE, States.CHECK_DEPLOY);
			rule(States.PING, Events.PING_FAILED, States.CHECK_DEPLOY);
			rule(States.CHECK_DEPLOY, Events.CHECK_DEPLOY_COMPLETE, States.NO_AUTH);
			rule(States.CHECK_DEPLOY, Events.CHECK_DEPLOY_FAILED, States.NO_AUTH);
			rule(States.CHECK_DEPLOY, Events.CHECK_DEPLOY_NEED_UPDATE_DEPLOY, States.CHECK_DEPLOY_UPDATE );
			// The session path is NO_AUTH, then ENTER, then PROCESSING, then WAITING, then back to
			// PROCESSING on NEW_COMMAND. Most error paths return to NO_AUTH, which re-runs auth().
			rule(States.NO_AUTH, Events.AUTH_COMPLETE, States.ENTER);
			rule(States.NO_AUTH, Events.AUTH_FAILED, States.NO_AUTH);
			rule(States.NO_AUTH, Events.REAUTH_NEEDED, States.NO_AUTH);
			rule(States.NO_AUTH, Events.AUTH_VERSION_FAILED, States.WAITING);
			rule(States.NO_AUTH, Events.BACKUP_LIST, States.OFFLINE_BACKUP_LIST);
			rule(States.NO_AUTH, Events.LANG_NEEDED, States.LANG_UPDATE);
			rule(States.NO_AUTH, Events.NEW_ACCESS_TOKEN_NEEDED, States.FB_CONNECT);
			rule(States.FB_CONNECT, Events.FB_CONNECTED, States.NO_AUTH);
			rule(States.FB_CONNECT, Events.FB_CONNECT_FAILED, States.NO_AUTH);
			// Self-transitions on NETWORK_ERROR re-run the state's entry action, which resends the
			// request. The timing block at the end of stateChanged limits how long this goes on.
			rule(States.ENTER, Events.ENTER_COMPLETE, States.PROCESSING);
			rule(States.ENTER, Events.NETWORK_ERROR, States.ENTER);
			rule(States.ENTER, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			rule(States.ENTER, Events.SYNC_NEEDED, States.SYNC);
			rule(States.ENTER, Events.DEPLOY_NEEDED, States.DEPLOY_UPDATE);
			rule(States.ENTER, Events.DEPLOY_N_SYNC_NEEDED, States.DEPLOY_N_SYNC);
			rule(States.PROCESSING, Events.NETWORK_ERROR, States.PROCESSING);
			rule(States.PROCESSING, Events.PROCESS_COMPLETE, States.PROCESSING);
			rule(States.PROCESSING, Events.PROCESS_FAILED, States.SYNC);
			rule(States.PROCESSING, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			rule(States.PROCESSING, Events.SYNC_NEEDED, States.SYNC);
			rule(States.PROCESSING, Events.NO_COMMANDS, States.WAITING);
			rule(States.PROCESSING, Events.DEPLOY_NEEDED, States.DEPLOY_UPDATE);
			rule(States.PROCESSING, Events.DEPLOY_N_SYNC_NEEDED, States.DEPLOY_N_SYNC);
			rule(States.PROCESSING, Events.BACKUP_MAKE, States.OFFLINE_BACKUP_MAKE);
			rule(States.WAITING, Events.NEW_COMMAND, States.PROCESSING);
			rule(States.WAITING, Events.NETWORK_ERROR, States.WAITING);
			rule(States.WAITING, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			rule(States.WAITING, Events.REAUTH_NEEDED, States.NO_AUTH);
			rule(States.WAITING, Events.SYNC_NEEDED, States.SYNC);
			rule(States.WAITING, Events.PROCESS_COMPLETE, States.PROCESSING);
			rule(States.WAITING, Events.PROCESS_FAILED, States.SYNC);
			rule(States.WAITING, Events.DEPLOY_NEEDED, States.DEPLOY_UPDATE);
			rule(States.WAITING, Events.DEPLOY_N_SYNC_NEEDED, States.DEPLOY_N_SYNC);
			rule(States.WAITING, Events.O2O_START, States.O2O_STARTING);
			rule(States.WAITING, Events.BACKUP_MAKE, States.OFFLINE_BACKUP_MAKE);
			rule(States.WAITING, Events.BACKUP_RESTORE, States.OFFLINE_BACKUP_RESTORE);
			rule(States.SYNC, Events.SYNC_COMPLETE, States.NO_AUTH);
			rule(States.SYNC, Events.REAUTH_NEEDED, States.NO_AUTH);
			rule(States.SYNC, Events.SYNC_FAILED, States.SYNC);
			// CHECK_DEPLOY_UPDATE differs from DEPLOY_UPDATE only in where a failure goes: here to
			// NO_AUTH, since no session exists yet, and there back to PROCESSING.
			rule(States.CHECK_DEPLOY_UPDATE, Events.DEPLOY_COMPLETE, States.NO_AUTH);            // Deploy completed, need re-authentication
			rule(States.CHECK_DEPLOY_UPDATE, Events.DEPLOY_FAILED_REPEAT, States.CHECK_DEPLOY_UPDATE);        // Deploy failed, retry the deploy
			rule(States.CHECK_DEPLOY_UPDATE, Events.DEPLOY_FAILED, States.NO_AUTH);            // Deploy failed, need to authenticate game
			rule(States.CHECK_DEPLOY_UPDATE, Events.DEPLOY_NEXT, States.CHECK_DEPLOY_UPDATE);     // Need to repeat the deploy part
			rule(States.CHECK_DEPLOY_UPDATE, Events.NETWORK_ERROR, States.CHECK_DEPLOY_UPDATE);     // Know network error while deploy
			rule(States.DEPLOY_UPDATE, Events.DEPLOY_COMPLETE, States.NO_AUTH);			// Deploy completed, need re-authentication
			rule(States.DEPLOY_UPDATE, Events.DEPLOY_FAILED_REPEAT, States.DEPLOY_UPDATE);		// Deploy failed, retry the deploy
			rule(States.DEPLOY_UPDATE, Events.DEPLOY_FAILED, States.PROCESSING);			// Deploy failed, go back to processing
			rule(States.DEPLOY_UPDATE, Events.DEPLOY_NEXT, States.DEPLOY_UPDATE);			// Queue the next deploy
			rule(States.DEPLOY_UPDATE, Events.NETWORK_ERROR, States.DEPLOY_UPDATE);			// There was a network connection problem
			rule(States.DEPLOY_N_SYNC, Events.DEPLOY_COMPLETE, States.SYNC);				// Deploy completed, need sync
			rule(States.DEPLOY_N_SYNC, Events.DEPLOY_FAILED_REPEAT, States.DEPLOY_N_SYNC);		// Deploy n sync failed, retry the deploy
			rule(States.DEPLOY_N_SYNC, Events.DEPLOY_FAILED, States.PROCESSING);			// Deploy n sync failed, go back to processing
			rule(States.DEPLOY_N_SYNC, Events.DEPLOY_NEXT, States.DEPLOY_N_SYNC);			// Queue the next deploy
			rule(States.DEPLOY_N_SYNC, Events.NETWORK_ERROR, States.DEPLOY_N_SYNC);			// There was a network connection problem
			rule(States.LANG_UPDATE, Events.LANG_COMPLETE, States.PROCESSING);
			rule(States.LANG_UPDATE, Events.LANG_FAILED_REPEAT, States.LANG_UPDATE);
			rule(States.LANG_UPDATE, Events.LANG_FAILED, States.PROCESSING);
			rule(States.LANG_UPDATE, Events.NETWORK_ERROR, States.LANG_UPDATE);
			rule(States.OFFLINE_BACKUP_MAKE, Events.BACKUP_DONE, States.PROCESSING);
			rule(States.OFFLINE_BACKUP_MAKE, Events.BACKUP_ERROR, States.PROCESSING);
			rule(States.OFFLINE_BACKUP_MAKE, Events.NETWORK_ERROR, States.OFFLINE_BACKUP_MAKE);
			rule(States.OFFLINE_BACKUP_MAKE, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			rule(States.OFFLINE_BACKUP_LIST, Events.BACKUP_DONE, States.WAITING);
			rule(States.OFFLINE_BACKUP_LIST, Events.BACKUP_ERROR, States.NO_AUTH);
			rule(States.OFFLINE_BACKUP_LIST, Events.NETWORK_ERROR, States.OFFLINE_BACKUP_LIST);
			rule(States.OFFLINE_BACKUP_LIST, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			rule(States.OFFLINE_BACKUP_RESTORE, Events.BACKUP_DONE, States.NO_AUTH);
			rule(States.OFFLINE_BACKUP_RESTORE, Events.BACKUP_ERROR, States.NO_AUTH);
			rule(States.OFFLINE_BACKUP_RESTORE, Events.NETWORK_ERROR, States.OFFLINE_BACKUP_RESTORE);
			rule(States.OFFLINE_BACKUP_RESTORE, Events.TOO_MANY_ERRORS, States.NO_AUTH);
			//
			// o2o
			//
			rule(States.O2O_STARTING, Events.O2O_GOT_FB_ACCESS_TOKEN, States.O2O_REQUEST_FB_DATA);
			// Offline-to-online migration starts only from WAITING. Every failure or cancel ends
			// in O2O_ERROR, whose entry action reports the error and returns to PROCESSING.
			rule(States.O2O_STARTING, Events.O2O_FB_CONNECT, States.O2O_FB_CONNECTING);
			rule(States.O2O_FB_CONNECTING, Events.FB_CONNECTED, States.O2O_REQUEST_FB_DATA);
			rule(States.O2O_FB_CONNECTING, Events.FB_CONNECT_FAILED, States.O2O_ERROR);
			rule(States.O2O_REQUEST_FB_DATA, Events.O2O_GOT_FB_DATA, States.O2O_REQUEST_PROFILE_LIST);
			rule(States.O2O_REQUEST_FB_DATA, Events.O2O_REQUEST_FB_DATA_FAIL, States.O2O_ERROR);
			rule(States.O2O_REQUEST_FB_DATA, Events.FB_CONNECT_FAILED, States.O2O_ERROR);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.O2O_GOT_SOCIAL_PROFILE, States.O2O_UI_SELECT_PROFILE);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.O2O_GOT_NO_SOCIAL_PROFILE, States.O2O_UPLOAD_LOCAL_PROFILE);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.NETWORK_ERROR, States.O2O_REQUEST_PROFILE_LIST);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.TOO_MANY_ERRORS, States.O2O_ERROR);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.SYNC_NEEDED, States.O2O_ERROR);
			rule(States.O2O_REQUEST_PROFILE_LIST, Events.DEPLOY_N_SYNC_NEEDED, States.O2O_ERROR);
			rule(States.O2O_UI_SELECT_PROFILE, Events.O2O_UI_SELECT_PROFILE_LOCAL, States.O2O_UPLOAD_LOCAL_PROFILE);
			rule(States.O2O_UI_SELECT_PROFILE, Events.O2O_UI_SELECT_PROFILE_SOCIAL, States.O2O_FBSIGN);
			rule(States.O2O_UI_SELECT_PROFILE, Events.O2O_UI_SELECT_PROFILE_CANCEL, States.O2O_ERROR);
			rule(States.O2O_UPLOAD_LOCAL_PROFILE, Events.O2O_UPLOADED_LOCAL_PROFILE, States.O2O_FBSIGN);
			rule(States.O2O_UPLOAD_LOCAL_PROFILE, Events.NETWORK_ERROR, States.O2O_UPLOAD_LOCAL_PROFILE);
			rule(States.O2O_UPLOAD_LOCAL_PROFILE, Events.TOO_MANY_ERRORS, States.O2O_ERROR);
			rule(States.O2O_UPLOAD_LOCAL_PROFILE, Events.SYNC_NEEDED, States.O2O_ERROR);
			rule(States.O2O_UPLOAD_LOCAL_PROFILE, Events.DEPLOY_N_SYNC_NEEDED, States.O2O_ERROR);
			rule(States.O2O_FBSIGN, Events.O2O_FBSIGNED, States.O2O_COMPLETE);
			rule(States.O2O_FBSIGN, Events.NETWORK_ERROR, States.O2O_FBSIGN);
			rule(States.O2O_FBSIGN, Events.TOO_MANY_ERRORS, States.O2O_ERROR);
			rule(States.O2O_FBSIGN, Events.SYNC_NEEDED, States.O2O_ERROR);
			rule(States.O2O_FBSIGN, Events.DEPLOY_N_SYNC_NEEDED, States.O2O_ERROR);
			// O2O_COMPLETE leaves through the event o2oComplete raises during its own entry: SYNC
			// directly, or NO_AUTH for reauth followed by a deferred sync.
			rule(States.O2O_COMPLETE, Events.SYNC_NEEDED, States.SYNC);
			rule(States.O2O_COMPLETE, Events.REAUTH_NEEDED, States.NO_AUTH);
			rule(States.O2O_ERROR, Events.O2O_ERROR_ACCEPT, States.PROCESSING);
		}
		#endregion
		#region auxilary methods
		/// <summary>
		/// Typed wrapper that casts the enums to the int form the base class stores.
		/// </summary>
		private void rule(States state, Events evnt, States toState)
		{
			rule((int)state, (int)evnt, (int)toState);
		}
		
		/// <summary>
		/// Casts the base class's integer state back to the enum.
		/// </summary>
		public States currState { get { return (States)_state; } }
		
		/// <summary>
		/// Meant to be registered as a NetworkClient time action while auth is pending; the dTime
		/// argument is not used. Once the deadline passes, or if it was never set (0), it
		/// unregisters itself and raises AUTH_FAILED, which the NO_AUTH self-rule turns into a
		/// fresh auth().
		/// </summary>
		public void networkTimeActionEvent(double dTime)
		{
			if (_authTimeout == 0 || _authTimeout < GameInfo.Get.systemTime) {
				NetworkClient.removeTimeActions(Get.networkTimeActionEvent);
				evnt(Events.AUTH_FAILED);
			} else if (nextShowLogReauth < GameInfo.Get.systemTime) {
				// Logs the seconds left at most once every 5 seconds of system time. For example,
				// with a deadline of 130 and time 100, it logs 30 and stays quiet until 105.
				Debug.LogWarning(string.Format("Time to repeat auth request {0}", (_authTimeout - GameInfo.Get.systemTime).ToString()));
				nextShowLogReauth = GameInfo.Get.systemTime + 5;
			}
		}

		#endregion
		#region private methods

		/// <summary>
		/// Does nothing while a loopback response is held, so ENTER, PROCESSING and SYNC can all
		/// call it without starting duplicates.
		/// </summary>
		private void raiseLoopback()
		{
			if (_loopback != null) {
				return;
			}
			Debug.Log("Raising loopback");
			_loopback = _interface.loopbackRequest().run(loopbackListener, 0);
		}

		/// <summary>
		/// An empty request from the client counts as an instant success, so startup still moves on
		/// to CHECK_DEPLOY.
		/// </summary>
		private void ping()
		{
			NetworkRequest request = _interface.pingRequest();
			if (request.empty()) {
				evnt(Events.PING_COMPLETE);
			} else {
				request.run(pingListener, 0);
			}
		}

		/// <summary>
		/// As with ping, an empty request skips straight to CHECK_DEPLOY_COMPLETE and on to
		/// NO_AUTH. This is the only request here run with a non-zero second argument.
		/// </summary>
		private void checkDeploy()
		{
			NetworkRequest request = _interface.checkDeployRequest();
			if (request.empty()) {
				evnt(Events.CHECK_DEPLOY_COMPLETE);
			} else {
				request.run(checkDeployListener, 10);
			}
		}

		/// <summary>
		/// Stops and forgets any running loopback before authenticating, so a later raiseLoopback
		/// in ENTER starts a new one.
		/// </summary>
		private void auth()
		{
			if (_loopback != null) {
				NetworkClient.Get.stopRequest(_loopback);
				_loopback = null;
			}
			NetworkRequest request = _interface.authRequest();
			request.run(authListener, 0);
		}

		/// <summary>
		/// Sends the enter request, then opens the loopback.
		/// </summary>
		private void enter()
		{
			_interface.enterRequest().run(cmdSendListener, 0);
			raiseLoopback();
		}

		/// <summary>
		/// Keeps the loopback open while there is anything to send or any answer is still pending.
		/// Only when both are absent does it raise NO_COMMANDS, which moves the machine to WAITING.
		/// If the request is empty but answers are pending, nothing is sent and the machine stays
		/// in PROCESSING until a listener raises the next event.
		/// </summary>
		private void process()
		{
			NetworkRequest request = _interface.processRequest();
			bool bWaitingAnswers = _interface.waitingAnswers();
			if (!request.empty() || bWaitingAnswers) {
				raiseLoopback();
			} else {
				evnt(Events.NO_COMMANDS);
			}
			if (request.empty()) {
				return;
			}
			request.run(cmdSendListener, 0);
		}

		/// <summary>
		/// Offline, no sync is attempted; REAUTH_NEEDED moves SYNC to NO_AUTH. Online, the loopback
		/// listener's progress flag is set for the whole sync and cleared in stateChanged when SYNC
		/// is left.
		/// </summary>
		private void sync()
		{
			if (_interface.isOnline()) {
				_interface.willSync();
				loopbackListener.progress = true;
				raiseLoopback();
				NetworkRequest request = _interface.syncRequest();
				request.run(cmdSendListener, 0);
			} else {
				evnt(Events.REAUTH_NEEDED);
			}
		}

		/// <summary>
		/// Used on entry to CHECK_DEPLOY_UPDATE, DEPLOY_UPDATE and DEPLOY_N_SYNC. Those states
		/// differ only in their rules for where DEPLOY_COMPLETE and DEPLOY_FAILED lead.
		/// </summary>
		private void deploy()
		{
			_interface.willUpdateDeploy();
			NetworkRequest request = _interface.updateDeployRequest();
			request.run(deployUpdateListener, 0);
		}


		/// <summary>
		/// Uses the deploy listener too, so it reports LANG_* or deploy events depending on that
		/// listener's own code.
		/// </summary>
		private void lang()
		{
			_interface.willUpdateLang();
			NetworkRequest request = _interface.updateLangRequest();
			request.run(deployUpdateListener, 0);
		}

		/// <summary>
		/// Entering FB_CONNECT immediately raises FB_CONNECT_FAILED, which the rules route back to
		/// NO_AUTH.
		/// </summary>
		private void fbConnectEnter()
		{
			evnt(Events.FB_CONNECT_FAILED);
		}

		/// <summary>
		/// Exit action for FB_CONNECT; it raises the same event again while leaving.
		/// </summary>
		private void fbConnectExit()
		{
			evnt(Events.FB_CONNECT_FAILED);
		}

		/// <summary>
		/// Returns true and shows the block window when the hash check blocks the game. Otherwise
		/// it clears the fault flag and returns false. Called only on transitions from NO_AUTH to
		/// ENTER or to NO_AUTH.
		/// </summary>
		private bool checkFraud(){
			if(global::FixFaultNetworkManager.Get.CheckBlockGame()){
				Debug.LogWarning("Your game is blocking on hash params(uid + udid + snid)!!!!");
				InfoWindow.Show( InfoWindowParameters.blockHashUserParameters );
				return true;
			}
			global::FixFaultNetworkManager.Get.SetFaultFlag( false );
			return false;
		}

		/// <summary>
		/// The three backup requests share one listener, which raises BACKUP_DONE, BACKUP_ERROR or
		/// network events; the rules pick the next state per backup state.
		/// </summary>
		private void makeBackup()
		{
			NetworkRequest request = _interface.makeBackupRequest();
			request.run(backupRequestListener, 0);
		}

		private void listBackup()
		{
			NetworkRequest request = _interface.listBackupRequest();
			request.run(backupRequestListener, 0);
		}

		private void restoreBackup()
		{
			NetworkRequest request = _interface.restoreBackupRequest();
			request.run(backupRequestListener, 0);
		}

		//
		// o2o
		//

		private void o2oStarting()
		{
		}
		private void o2oFbConnectingEnter()
		{
		}
		private void o2oFbConnectingExit()
		{
		}
		private void onFacebookEvent()
		{
		}
		private void o2oRequestFbDataEnter()
		{
		}
		private void o2oRequestFbDataExit()
		{
		}
		private void onFacebookData(string UID)
		{
		}
		private void o2oRequestProfileList()
		{
		}
		/// <summary>
		/// The dialog's callback, o2oUiSelectedProfile, supplies the next event, so the machine
		/// waits in O2O_UI_SELECT_PROFILE until the user answers.
		/// </summary>
		private void o2oUiSelectProfile()
		{
			_interface.showO2OWindowSelectProfile(o2oUiSelectedProfile);
		}
		/// <summary>
		/// Maps the dialog result to an event: LOCAL goes to O2O_UPLOAD_LOCAL_PROFILE and SOCIAL to
		/// O2O_FBSIGN.
		/// </summary>
		private void o2oUiSelectedProfile(int stateSelectProfile)
		{
			switch (stateSelectProfile) {
			case (int)O2ODialogSelectProfile.O2O_DIALOG_SELECT_PROFILE_RESULT_LOCAL:
				evnt(Events.O2O_UI_SELECT_PROFILE_LOCAL);
				break;
			case (int)O2ODialogSelectProfile.O2O_DIALOG_SELECT_PROFILE_RESULT_SOCIAL:
				evnt(Events.O2O_UI_SELECT_PROFILE_SOCIAL);
				break;
			// Any other value, including an unrecognised one, is treated as cancel and leads to
			// O2O_ERROR.
			default:
				evnt(Events.O2O_UI_SELECT_PROFILE_CANCEL);
				break;
			}
		}
		private void o2oUploadLocalProfile()
		{
		}
		private void o2oFbSign()
		{
		}
		/// <summary>
		/// Applies the social id, then switches to the selected profile. If updateUserId returns
		/// true, the session must be re-established: the deferred flag is set and REAUTH_NEEDED
		/// goes to NO_AUTH, and the sync then fires on the later ENTER to PROCESSING step.
		/// Otherwise it syncs at once.
		/// </summary>
		private void o2oComplete()
		{
			//// workaround for picked user with user id dependence from key platform
			_interface.updateSocialId( socialId );
			if ( _interface.updateUserId( _interface.getSelectedProfile(), string.Empty ) ) {
				setDefferedSyncNeeded( true );
				evnt( Events.REAUTH_NEEDED );
			} else {
				evnt( Events.SYNC_NEEDED );
			}
		}
		/// <summary>
		/// Reports the failed migration through the client, then accepts at once so the machine
		/// returns to PROCESSING without further input.
		/// </summary>
		private void o2oUiError()
		{
			_interface.errorMigrationO2O();
			evnt(Events.O2O_ERROR_ACCEPT);
		}

		#endregion

		#region public methods

		/// <summary>
		/// Created on first access; the private constructor builds the rule table once.
		/// </summary>
		public static LgNetworking Get {
			get {
				if (_instance == null) {
					_instance = new LgNetworking();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Stores the client on the single instance; it must run before start().
		/// </summary>
		public static LgNetworking init(ILgNetworkClient iface)
		{
			Get._interface = iface;
			return _instance;
		}

		public ILgNetworkClient iface {
			get { return _interface; }
		}
		
		public double authTimeout {
			get{ return _authTimeout; }
			set{ _authTimeout = value; }
		}
		
		public NetworkResponse loopback { 
			get { return _loopback; } 
			set { _loopback = value; }
		}
		
		
		/// <summary>
		/// Raise an event.
		/// </summary>
		/// <param name="evnt">Evnt.</param>
		public void evnt(Events evnt)
		{
			base.evnt((int)evnt);
		}

		/// <summary>
		/// Base-class hook, called with integer values after a rule has moved the state; it
		/// forwards to the typed overload.
		/// </summary>
		public override void stateChanged(int prevState, int stateChanged, int evnt)
		{
			this.stateChanged((LgNetworking.States)prevState, (LgNetworking.States)stateChanged, (LgNetworking.Events)evnt);
		}


		/// <summary>
		/// Runs exit work keyed on the previous state, then the entry action for the new state,
		/// then network-error timing. Self-transitions also pass through here, so entry actions
		/// re-run and resend their requests.
		/// </summary>
		private void stateChanged(States prevState, States state, Events evnt)
		{
			// The ILGN_STATES lookup fails with an index error for any state value without a
			// label.
			Debug.Log(string.Format("Networking state changed from {0} to {1} with event {2}", ILGN_STATES[(int)prevState], ILGN_STATES[(int)state], evnt));

			// Exit work. PING to CHECK_DEPLOY loads the deploy, and a deploy check that ends in
			// NO_AUTH starts the game. start() passes PING to PING, so loadDeploy is skipped on
			// that first call.
			switch (prevState) {
			case States.PING:
				if (state == States.CHECK_DEPLOY){
					iface.loadDeploy();
				}
				break;

			case States.CHECK_DEPLOY	:
				if (state == States.NO_AUTH) {
					iface.startingGame();
				}
				break;

			case States.CHECK_DEPLOY_UPDATE :
				if (state == States.NO_AUTH) {
					iface.startingGame();
				}
				break;

			case States.FB_CONNECT:
				fbConnectExit();
				break;
			case States.SYNC:
				loopbackListener.progress = false;
				break;

			case States.O2O_FB_CONNECTING:
				o2oFbConnectingExit();
				break;
			case States.O2O_REQUEST_FB_DATA:
				o2oRequestFbDataExit();
				break;
			// Deferred sync: the machine is already in PROCESSING, so SYNC_NEEDED moves it on to
			// SYNC. The return skips process() and the error timing for this transition, so no
			// commands are sent before the sync.
			case States.ENTER:
				if (state == States.PROCESSING && isDefferedSyncNeeded) {
					isDefferedSyncNeeded = false;
					base.evnt((int)Events.SYNC_NEEDED);
					return;
				}
				break;
			// A blocked game returns here before auth() or enter() runs, leaving the machine in
			// the new state with no request in flight.
			case States.NO_AUTH:
				if (state == States.ENTER || state == States.NO_AUTH) {
					if(checkFraud()){
						return;
					}
				}
				break;
			}

			// Entry actions; each starts the request for the new state or raises the follow-up
			// event itself. WAITING starts nothing and waits for an external trigger or listener
			// event.
			switch (state) {
			case States.PING:
				ping();
				break;
			case States.CHECK_DEPLOY:
				checkDeploy();
				break;
			case States.NO_AUTH:
				auth();
				break;
			case States.ENTER:
				enter();
				break;
			case States.PROCESSING:
				process();
				break;
			case States.SYNC:
				sync();
				break;
			case States.WAITING:
				break;
			case States.FB_CONNECT:
				fbConnectEnter();
				break;
			// All three deploy states run the same request.
			case States.CHECK_DEPLOY_UPDATE:
			case States.DEPLOY_UPDATE:
			case States.DEPLOY_N_SYNC:
				deploy();
				break;
			case States.LANG_UPDATE:
				lang();
				break;
			case States.OFFLINE_BACKUP_MAKE:
				makeBackup();
				break;
			case States.OFFLINE_BACKUP_LIST:
				listBackup();
				break;
			case States.OFFLINE_BACKUP_RESTORE:
				restoreBackup();
				break;
			case States.O2O_STARTING:
				o2oStarting();
				break;
			case States.O2O_FB_CONNECTING:
				o2oFbConnectingEnter();
				break;
			case States.O2O_REQUEST_FB_DATA:
				o2oRequestFbDataEnter();
				break;
			case States.O2O_REQUEST_PROFILE_LIST:
				o2oRequestProfileList();
				break;
			case States.O2O_UI_SELECT_PROFILE:
				o2oUiSelectProfile();
				break;
			case States.O2O_UPLOAD_LOCAL_PROFILE:
				o2oUploadLocalProfile();
				break;
			case States.O2O_FBSIGN:
				o2oFbSign();
				break;
			case States.O2O_COMPLETE:
				o2oComplete();
				break;
			case States.O2O_ERROR:
				o2oUiError();
				break;
			// Every States value has a case above, so this throws only for a value outside the
			// enum.
			default:
				throw new NotImplementedException(string.Format("Unknown state={0} for networking", state.ToString()));
			}

			// Escalation for repeated network errors. The first NETWORK_ERROR records the time. A
			// later one more than networkErrorReauthTime seconds after it raises TOO_MANY_ERRORS,
			// which most states map to NO_AUTH and the O2O states to O2O_ERROR. For example, with
			// the default 60, errors at 100 and 150 keep retrying, and one at 161 escalates. Any
			// other event resets the run.
			if (evnt == Events.NETWORK_ERROR) {
				if (firstNetworkErrorTime == 0) {
					firstNetworkErrorTime = GameInfo.Get.systemTime;
				} else if (GameInfo.Get.systemTime - firstNetworkErrorTime > networkErrorReauthTime) {
					Debug.Log("No network response. Send TOO_MANY_ERRORS events.");
					this.evnt(Events.TOO_MANY_ERRORS);
				}
			} else {
				firstNetworkErrorTime = 0;
			}
		}

		//
		// External to start this state machine
		//

		public void start()
		{
			// Calls the typed overload directly instead of raising an event, because no rule leads
			// into PING. This runs ping() for the initial state.
			Get.stateChanged(States.PING, States.PING, Events.EVENT_ANY);
		}

		public void newCommand()
		{
			evnt(Events.NEW_COMMAND);
		}

		public void reauthNeeded()
		{
			evnt(Events.REAUTH_NEEDED);
		}

		/// <summary>
		/// DEPLOY_N_SYNC_NEEDED downloads a deploy first; its DEPLOY_COMPLETE rule then leads into
		/// SYNC.
		/// </summary>
		public void syncNeeded(bool needDeploy)
		{
			evnt(needDeploy ? Events.DEPLOY_N_SYNC_NEEDED : Events.SYNC_NEEDED);
		}

		public void deployNeeded()
		{
			evnt(Events.DEPLOY_NEEDED);
		}

		public void offline2online()
		{
			evnt(Events.O2O_START);
		}

		public void backupNeeded()
		{
			evnt(Events.BACKUP_MAKE);
		}

		public void backupListNeeded()
		{
			evnt(Events.BACKUP_LIST);
		}

		public void backupRestoreNeeded()
		{
			evnt(Events.BACKUP_RESTORE);
		}

		/// <summary>
		/// Seconds of continuous NETWORK_ERROR events tolerated before TOO_MANY_ERRORS is raised.
		/// </summary>
		public void reauthTime( long sec )
		{
			networkErrorReauthTime = sec;
		}

		/// <summary>
		/// Gets the current access token.
		/// </summary>
		/// <returns>The current access token.</returns>
		public string getCurrentAccessToken()
		{
			return string.Empty;
		}

		/// <summary>
		/// Logouts the FB.
		/// </summary>
		public void logoutFb()
		{
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="evbenia.network.LgNetworking"/> has deffered sync needed.
		/// </summary>
		/// <value><c>true</c> if has deffered sync needed; otherwise, <c>false</c>.</value>
		public bool getDefferedSyncNeeded()
		{
			return isDefferedSyncNeeded;
		}

		/// <summary>
		/// Sets a value indicating whether this <see cref="evbenia.network.LgNetworking"/> has deffered sync needed.
		/// </summary>
		/// <value><c>true</c> if has deffered sync needed; otherwise, <c>false</c>.</value>
		public void setDefferedSyncNeeded(bool hasDefferedSyncNeeded)
		{
			isDefferedSyncNeeded = hasDefferedSyncNeeded;
		}
		#endregion
	}
}
