/*
 * Connects the integration event system to Google Play Games through the Prime31 plugin.
 * Achievement and leaderboard events arrive at OnEvent, are checked with isOk, and become plugin
 * calls; each of those calls returns silently when the player is not signed in. Init subscribes
 * private handlers to GPGManager events. Those handlers fill the shared singleton event objects
 * (auth, achievement, leaderboard) with the outcome and pass them back through SendCallback.
 * Connected only starts sign-in and does not wait, so the sign-in result arrives later through the
 * authentication handlers.
 */
using System.Collections.Generic;
using evbenia.integrations;
using Prime31;

public class GooglePlayGameServices : ISocialNetwork
{
	/// <summary>
	/// Set by the constructor to the most recently created instance; Get returns null until one has
	/// been constructed.
	/// </summary>
	private static GooglePlayGameServices _instance;
	/// <summary>
	/// Event types this integration reports from ProcessingEvents, filled once in the constructor
	/// with the achievement and leaderboard types.
	/// </summary>
	private HashSet<IntegrationEventType> _listEventProcessing;

	public GooglePlayGameServices ()
	{
		HashSet<IntegrationEventType> listAction = new HashSet<IntegrationEventType>();
		listAction.Add(IntegrationEventType.ACHIVEMENT);
		listAction.Add(IntegrationEventType.LEADEARBOARD);
		_listEventProcessing = listAction;
		_instance = this;	
	}

	#region proc event manager

	public static GooglePlayGameServices Get
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Dispatches on typeEvent and downcasts with as. If an object's class does not match its type
	/// tag, the cast yields null and the processing method returns without doing anything. Any
	/// other event type is ignored.
	/// </summary>
	public override void OnEvent(IntegrationEvent evnt)
	{
		if(evnt.typeEvent == IntegrationEventType.ACHIVEMENT)
		{
			AchivementProcessing(evnt as IntegrationEventAchivement);
		}
		else if(evnt.typeEvent == IntegrationEventType.LEADEARBOARD)
		{
			LeaderboardProcessing(evnt as IntegrationEventLeaderboard);
		}
	}

	/// <summary>
	/// Forwards the stored leaderboard id and score to SubmitScore only when isOk holds, meaning
	/// the leaderboard id is not empty.
	/// </summary>
	public void LeaderboardProcessing(IntegrationEventLeaderboard evnt)
	{
		if(evnt == null || !evnt.isOk)return;
		SubmitScore(evnt.leaderboardId, evnt.score);
	}

	/// <summary>
	/// Chooses the plugin call from processType. REVEAL and UNLOCK pass only the id, and
	/// INCREMENTAL also passes numStep. Unlock uses the default, so the completion notification is
	/// shown. Any other process type does nothing.
	/// </summary>
	public void AchivementProcessing(IntegrationEventAchivement evnt)
	{
		if(evnt == null || !evnt.isOk)return;
		if(evnt.processType == ACHIVEMENT_PROCESS_TYPE.REVEAL)
		{
			RevealAchievement(evnt.achivmentId);
		}
		else if(evnt.processType == ACHIVEMENT_PROCESS_TYPE.INCREMENTAL)
		{
			IncrementAchievement(evnt.achivmentId, evnt.numStep);
		}
		else if(evnt.processType == ACHIVEMENT_PROCESS_TYPE.UNLOCK)
		{
			UnlockAchievement(evnt.achivmentId);
		}
	}
	#endregion

	#region implement abstract methods 

    // === OVERRIDE === //
    public override bool Init()
    {
        // Init always reports success. Each call adds another set of subscriptions, so calling it
        // twice makes every handler run twice per plugin event.
        InitListeners();
        return true;
    }
	
	/// <summary>
	/// Pairs each failure and success plugin event with a handler. The load-scores pair only logs;
	/// every other pair sends a result through SendCallback.
	/// </summary>
	private void InitListeners()
	{
		GPGManager.authenticationSucceededEvent += AuthenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += AuthenticationFailedEvent;

		GPGManager.unlockAchievementFailedEvent += UnlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += UnlockAchievementSucceededEvent;

		GPGManager.incrementAchievementFailedEvent += IncrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent += IncrementAchievementSucceededEvent;

		GPGManager.revealAchievementFailedEvent += RevealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent += RevealAchievementSucceededEvent;

		GPGManager.submitScoreFailedEvent += SubmitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += SubmitScoreSucceededEvent;

		GPGManager.loadScoresFailedEvent += LoadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += LoadScoresSucceededEvent;
	}

    // === OVERRIDE === //
	public override HashSet<IntegrationEventType> ProcessingEvents()
    {
        return (_listEventProcessing);
    }

    // === OVERRIDE === //
    public override bool IsConnected()
    {
		// Signed-in state is read from the plugin at call time, so each action method below checks
		// it fresh rather than relying on cached state.
		return (PlayGameServices.isSignedIn());
    }

    // === OVERRIDE === //
    public override bool Connected()
    {
        // Returns true only when the player is already signed in. Otherwise it starts plugin
        // authentication and returns false right away; the result comes later through
        // AuthenticationSucceededEvent or AuthenticationFailedEvent.
        if (IsConnected()) // If already connected.
            return (true);

        UnityEngine.Debug.Log ("GooglePlayGameServices:Connected");
        PlayGameServices.authenticate();
        
        return (false);
    }

    public void Disconnected()
    {
        // Sign-out is requested only while signed in; otherwise the call does nothing.
        if (!IsConnected()) return;

		UnityEngine.Debug.Log ("GooglePlayGameServices:Disconnected");
		PlayGameServices.signOut();
    }

    /// <summary>
    /// Reuses the shared auth event singleton, setting the result to true and the network name to
    /// the gplus constant before sending it back. The IAP manager is restarted before listeners are
    /// notified.
    /// </summary>
    private void AuthenticationSucceededEvent(string param)
    {
        UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:AuthenticationSucceededEvent:{0}", param));
        IAPManager.RestartManager();
        IntegrationEventAuth.Get.resultEvent = true;
        IntegrationEventAuth.Get.snName = IntegrationEventAuth.SN_GPLUS;
        SendCallback(IntegrationEventAuth.Get);
    }
    
    /// <summary>
    /// Works like the success handler but sets the result to false; the error text is only written
    /// to the log.
    /// </summary>
    private void AuthenticationFailedEvent(string error)
    {
        UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:AuthenticationFailedEvent:{0}", error));
        IntegrationEventAuth.Get.resultEvent = false;
        IntegrationEventAuth.Get.snName = IntegrationEventAuth.SN_GPLUS;
        SendCallback(IntegrationEventAuth.Get);
    }
	#endregion

	#region Achivements methods


	/// <summary>
	/// Opens the plugin's achievements screen, or does nothing when the player is not signed in.
	/// </summary>
	public void ShowAchievements()
	{
		if (!IsConnected()) return;
		UnityEngine.Debug.Log ("GooglePlayGameServices:ShowAchievements");
		PlayGameServices.showAchievements();
	}
	

	public void RevealAchievement(string achievementId)
	{
		if (!IsConnected()) return;
		
		UnityEngine.Debug.Log ("GooglePlayGameServices:RevealAchievement");
		PlayGameServices.revealAchievement(achievementId);
	}
	
	public void IncrementAchievement(string achievementId, int numSteps)
	{
		if (!IsConnected()) return;
		
		UnityEngine.Debug.Log ("GooglePlayGameServices:IncrementAchievement");
		PlayGameServices.incrementAchievement(achievementId, numSteps);
	}
	
	/// <summary>
	/// showsCompletionNotification defaults to true, and AchivementProcessing relies on that
	/// default.
	/// </summary>
	public void UnlockAchievement(string achievementId, bool showsCompletionNotification = true)
	{
		if (!IsConnected()) return;
		
		UnityEngine.Debug.Log ("GooglePlayGameServices:UnlockAchievement");
		PlayGameServices.unlockAchievement(achievementId, showsCompletionNotification);
	}

	/// <summary>
	/// All six achievement handlers below follow one pattern. Each overwrites processType, the id
	/// and resultEvent on the shared IntegrationEventAchivement singleton, then sends it back.
	/// numStep, caption and achivmentRefId keep whatever the last caller set, and the plugin's
	/// error text or newlyUnlocked flag is only logged.
	/// </summary>
	private void UnlockAchievementFailedEvent( string achievementId, string error )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:UnlockAchievementFailedEvent: achivment:{0}, error{1}", achievementId, error));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.UNLOCK;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = false;
		SendCallback(IntegrationEventAchivement.Get);
	}
	
	
	private void UnlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:UnlockAchievementSucceededEvent: achivment:{0}, newlyUnlocked{1}", achievementId, newlyUnlocked ));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.UNLOCK;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = true;
		SendCallback(IntegrationEventAchivement.Get);
	}
	
	
	private void IncrementAchievementFailedEvent( string achievementId, string error )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:IncrementAchievementFailedEvent: achivment:{0}, error{1}", achievementId, error));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.INCREMENTAL;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = false;
		SendCallback(IntegrationEventAchivement.Get);
	}
	
	
	/// <summary>
	/// Reports resultEvent true whether or not the increment newly unlocked the achievement.
	/// </summary>
	private void IncrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:IncrementAchievementSucceededEvent: achivment:{0}, newlyUnlocked{1}", achievementId, newlyUnlocked ));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.INCREMENTAL;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = true;
		SendCallback(IntegrationEventAchivement.Get);
	}
	
	
	private void RevealAchievementFailedEvent( string achievementId, string error )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:RevealAchievementFailedEvent: achivment:{0}, error{1}", achievementId, error));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.REVEAL;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = false;
		SendCallback(IntegrationEventAchivement.Get);
	}
	
	
	private void RevealAchievementSucceededEvent( string achievementId )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:RevealAchievementSucceededEvent: achivment:{0}", achievementId));
		IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.REVEAL;
		IntegrationEventAchivement.Get.achivmentId = achievementId;
		IntegrationEventAchivement.Get.resultEvent = true;
		SendCallback(IntegrationEventAchivement.Get);
	}

	#endregion
	
	#region Leaderboard methods

	public void ShowLeaderboards()
	{
		if (!IsConnected()) return;

		UnityEngine.Debug.Log ("GooglePlayGameServices:ShowLeaderboards");

		PlayGameServices.showLeaderboards();
	}
	
	/// <summary>
	/// Does nothing when the player is not signed in. The outcome arrives later through
	/// SubmitScoreFailedEvent or SubmitScoreSucceededEvent.
	/// </summary>
	public void SubmitScore(string leaderboardId, long score)
	{
		if (!IsConnected()) return;

		UnityEngine.Debug.Log ("GooglePlayGameServices:SubmitScore");

		PlayGameServices.submitScore(leaderboardId, score);
	}
	

	/// <summary>
	/// Sets only leaderboardId and resultEvent on the shared leaderboard singleton, so score keeps
	/// whatever value was last stored in it.
	/// </summary>
	private void SubmitScoreFailedEvent( string leaderboardId, string error )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:SubmitScoreFailedEvent: leaderboard:{0}, error{1}", leaderboardId, error));
		IntegrationEventLeaderboard.Get.leaderboardId = leaderboardId;
		IntegrationEventLeaderboard.Get.resultEvent = false;
		SendCallback(IntegrationEventLeaderboard.Get);
	}
	
	
	/// <summary>
	/// The score report dictionary is only logged through Utils.logObject; nothing from it is
	/// stored on the callback event.
	/// </summary>
	private void SubmitScoreSucceededEvent( string leaderboardId, Dictionary<string,object> scoreReport )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:SubmitScoreSucceededEvent: leaderboard:{0}, score report:", leaderboardId ));
		Utils.logObject( scoreReport );
		IntegrationEventLeaderboard.Get.leaderboardId = leaderboardId;
		IntegrationEventLeaderboard.Get.resultEvent = true;
		SendCallback(IntegrationEventLeaderboard.Get);
	}
	
	
	/// <summary>
	/// Neither load-scores handler sends a callback, so these results are only written to the log.
	/// </summary>
	private void LoadScoresFailedEvent( string leaderboardId, string error )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:LoadScoresFailedEvent: leaderboard:{0}, error:{1}", leaderboardId, error));
	}
	
	
	private void LoadScoresSucceededEvent( List<GPGScore> scores )
	{
		UnityEngine.Debug.Log(string.Format("GooglePlayGameServices:LoadScoresSucceededEvent:scores:{0}", scores ));
		Utils.logObject( scores );
	}
	
	#endregion
}
