/*
 * Abstract contract that LgNetworking drives through its iface member. For each phase (loopback,
 * ping, auth, enter, sync, deploy check and update, language update, backups, social sign-in), a
 * client builds the outgoing NetworkRequest and then interprets the NetworkResponse. The listeners
 * in this namespace turn those interpretations into LgNetworking events. processPing maps to OK or
 * ERROR, processCheckDeploy returns the next event directly, and processAuth returns an integer
 * status. A TIMEOUT status is combined with authTimeout to schedule a retry instead of firing an
 * event. The process methods therefore decide the state machine's next transition, and must return
 * values that its rules accept.
 */
using System;
using UnityEngine;

namespace evbenia.network
{
	public abstract class ILgNetworkClient
	{
		/// <summary>
		/// Builds the request for queued commands, or whatever the next step needs.
		/// </summary>
		public abstract NetworkRequest processRequest();	// Return request for next step
		public abstract bool waitingAnswers();	// Have commands waiting for answers
		/// <summary>
		/// Called after a send attempt. The storage's matching method either stamps the selected
		/// commands with the send time or returns them to the new state.
		/// </summary>
		public abstract void cmdsSended(bool sended);	// Mark that commands from last query was sent or not(need logout from account, etc.)
		
		public abstract NetworkRequest loopbackRequest();
		public abstract StatusPart processLoopback(NetworkResponse resp);	// Check if "loopback" server exists
		
		public abstract NetworkRequest pingRequest(); 
		/// <summary>
		/// The auth listener passes true on as Events.OK and false as Events.ERROR.
		/// </summary>
		public abstract bool processPing(NetworkResponse resp);	// Check if "main" native server exists
		
		public abstract NetworkRequest authRequest();
		/// <summary>
		/// Returns an event code as an int. Returning (int)Events.TIMEOUT while authTimeout is
		/// nonzero makes the listener schedule a retry rather than raise the event.
		/// </summary>
		public abstract int processAuth(NetworkResponse resp);	// Auth request return
		/// <summary>
		/// Retry delay in the units of GameInfo.systemTime. Zero disables the retry, so TIMEOUT is
		/// then raised as a normal event.
		/// </summary>
		public abstract long authTimeout();		// Wait and try to auth again, but LgNetworking.authTimeout must be set
		
		public abstract NetworkRequest enterRequest();
		public abstract NetworkRequest syncRequest();
		public abstract void willSync();
		public abstract void syncProgress(float progress);
		public abstract bool processSync(NetworkResponse resp);	// Sync request return
		
		public abstract NetworkRequest checkDeployRequest();
		/// <summary>
		/// The listener passes the returned event straight to LgNetworking.evnt, but only when the
		/// response has no error. A response with an error becomes CHECK_DEPLOY_FAILED without this
		/// method being called.
		/// </summary>
		public abstract LgNetworking.Events processCheckDeploy(NetworkResponse resp);	// Check deploy request return, return next game state
		public abstract void loadDeploy();		// Start load game from client
		
		public abstract NetworkRequest updateDeployRequest();
		public abstract void willUpdateDeploy();				// This method called when game deploy changed
		public abstract void updateDeployProgress(float p);		// Optional, progress of update deploy
		public abstract LgNetworking.Events processDeploy(NetworkResponse resp);
		
		public abstract NetworkRequest updateLangRequest();
		public abstract void willUpdateLang();				// This method called when game language changed
		public abstract void updateLangProgress(float p);		// Optional, progress of update language
		public abstract LgNetworking.Events processLang(NetworkResponse resp);
		
		public abstract void gameNeedsReinit();					// Game need exit and reenter with other country or language
		public abstract void startingGame();					// Network request used to start game with givven deploy (can be overrided by client)
		
		public abstract NetworkRequest makeBackupRequest();
		public abstract bool processMakeBackupRequest(NetworkResponse resp);
		
		public abstract NetworkRequest listBackupRequest();
		public abstract bool processListBackupRequest(NetworkResponse resp);
		
		public abstract NetworkRequest restoreBackupRequest();
		public abstract bool processRestoreBackupRequest(NetworkResponse resp);

		public abstract bool isOnline();

		public abstract NetworkRequest getSocialProfileRequest(string currentFbId, string currentFbAccessToken);
		public abstract int processSocialProfileRequest(NetworkResponse resp);
		public abstract NetworkRequest uploadLocalProfileRequest();
		
		public abstract NetworkRequest fbsignRequest(int selected_uid, string currentFbId, string currentFbAccessToken);
		public abstract bool processFbsignRequest(NetworkResponse resp);
		
		public abstract int getSelectedProfile();

		public abstract bool updateUserId(int uId, string supportId);
		
		public abstract void updateSocialId(string socialId);
		public abstract void errorMigrationO2O();	// Block UI
		public abstract void showO2OWindowSelectProfile(Action<int> handler);	// Block UI & set profile type for logging in
		
		public abstract void BlockGameVersionBad();	// Show window of bad version apk (and logout player immediately)
		public abstract void BlockGameUserBanned();	// Show window of user banned error and logout player immediately
		public abstract bool isAllCommandsEnable();

	}
}
