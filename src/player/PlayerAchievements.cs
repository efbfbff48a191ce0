/*
 * Counts progress toward achievement goals, tracks whether each goal must be sent to Google Play
 * Game Services, and sends it. ProcessGoal adds progress to every goal of one type inside a
 * storage write batch. When a goal reaches its target it is marked NEED_SEND_TO_SERVER, and
 * CheckGoals then runs. CheckGoals moves marked goals to WAIT_RESPONSE_FROM_SERVER and sends an
 * integration event through a shared IntegrationEventAchivement object. The integration callback
 * closes the loop: a successful unlock resets status to NONE, a failed one marks it for sending
 * again. After a successful auth, every waiting goal is sent again.
 */
using evbenia;
using evbenia.integrations;
using UnityEngine;
using player;
using System.Collections.Generic;
using Network.SocCommand;

namespace player
{
/// <summary>
/// Numeric ids for achievement goal kinds; ProcessGoal takes one of them as its type argument to
/// pick the goals to advance.
/// </summary>
public static class ACHIEVEMENT_TYPE
{
	public static int ACHIEV_RUN_DISTANCE                 = 1;
	public static int ACHIEV_RUN_DISTANCE_WITHOUT_DAMAG   = 2;
	public static int ACHIEV_RUN_DISTANCE_WITHOUT_COIN    = 3;
	public static int ACHIEV_RUN_DISTANCE_WITH_MIN_HP     = 4;
	public static int ACHIEV_KILL_ENEMY                   = 5;
	public static int ACHIEV_KILL_ELITE_ENEMY             = 6;
	public static int ACHIEV_KILL_MINIBOSS                = 7;
	public static int ACHIEV_COLLECT_COINS                = 8;
	public static int ACHIEV_SET_GET                      = 9;
	public static int ACHIEV_SET_CHARGE                   = 10;
	public static int ACHIEV_USE_GLOVE                    = 11;
	public static int ACHIEV_GET_TRICKS                   = 12;
	public static int ACHIEV_GET_TRICK                    = 13;
	public static int ACHIEV_MAKE_TRICK                   = 14;
	public static int ACHIEV_FINISH_QUEST                 = 15;
	public static int ACHIEV_FINISH_HEROIC_QUEST          = 16;
	public static int ACHIEV_FINISH_HEROIC_QUEST_WITHOUT_DEATH = 17;	
	public static int ACHIEV_MEET_NPC                     = 18;
	public static int ACHIEV_UNLOCK_LOCATION              = 19;
	public static int ACHIEV_USE_ABILITY                  = 20;
	public static int ACHIEV_RESURECT                     = 21;
	public static int ACHIEV_RESURECT_IN_QUEST            = 22;
	public static int ACHIEV_QUEST_SCORE                  = 23;
	public static int ACHIEV_SURVIVE_IN_PIT               = 24;
}

public sealed class PlayerAchievements
{
	#region Construct
 	
   	/// <summary>
   	/// Both listeners are registered when the singleton is first created, so callbacks arrive only
   	/// after something has touched PlayerAchievements.Get.
   	/// </summary>
   	private PlayerAchievements()
   	{
		IntegrationsManager.Get.AddListener(evbenia.integrations.IntegrationEventType.AUTH        , IntegrationCallback);
		IntegrationsManager.Get.AddListener(evbenia.integrations.IntegrationEventType.ACHIVEMENT , IntegrationCallback);
   	}

	private static PlayerAchievements _instance;
	
	public static PlayerAchievements Get
	{
		get
		{
			if(_instance == null)	
				_instance = new PlayerAchievements();

			return _instance;
		}
	}
	#endregion

	public void ProcessGoal(int type, int count)
	{
		List<AchievementGoalsData> listAGoalData = AchievementGoalsStorage.Get.GetAchievmentGoals(type);
			
		if (listAGoalData == null || listAGoalData.Count == 0)
			return;

		// All saves in the loop go through one Begin/Commit pair on the first storage writer.
		var writer = StorageManager.Get.StorageWriters[0]; 
		writer.Begin();

		for (int i = 0, cnt = listAGoalData.Count; i < cnt; i++)
		{
			AchievementGoalsData aGoalData 		= listAGoalData[i];
			UserAchievementGoalsData uAGoalData = GetUserAchivData(aGoalData);

			// A goal whose state is complete and whose count has already reached the target is
			// skipped.
			if ( uAGoalData.state == USER_ACHIEVEMENT_STATE.ACHIEVE_IS_COMPLITE 
			&& uAGoalData.count == aGoalData.count)
				continue;

			// Progress is capped at the goal's target: with target 10, current 8 and count 5,
			// min(13, 10) stores 10, and the goal is then marked for sending.
			uAGoalData.count = Mathf.Min(uAGoalData.count + count, aGoalData.count);

			if ( uAGoalData.count == aGoalData.count )/* производим расчет статуса только при достижении общего count  */
			{
				uAGoalData.status = USER_ACHIEVEMENT_STATUS.NEED_SEND_TO_SERVER;
			}

            UserAchievementGoalsStorage.Get.SaveObject(uAGoalData);
        }

		writer.Commit();

		CheckGoals();
	}


	public void CheckGoals()
	{
		// Scans every stored user goal, not only the ones just changed, so goals left marked from
		// earlier are picked up too.
		int size 						= UserAchievementGoalsStorage.Get.Size();
		UserAchievementGoalsStorage ust = UserAchievementGoalsStorage.Get;

		for (int i = 0; i < size; i++)
		{
			UserAchievementGoalsData userAchivemen = ust.ObjectAt(i);

			if ( userAchivemen.status != USER_ACHIEVEMENT_STATUS.NEED_SEND_TO_SERVER ) /* обработка по статусу, что на данный момент происходит с запись */
				continue;

			// The status is saved as waiting before the goal data is checked, so a goal skipped by
			// the null check below stays waiting. ForceSendAchivemens can later put it back to
			// NEED_SEND_TO_SERVER.
			userAchivemen.status 		= USER_ACHIEVEMENT_STATUS.WAIT_RESPONSE_FROM_SERVER;
			ust.SaveObject(userAchivemen);

			var achievGoalData 			= userAchivemen.achievementGoalData;

			if (achievGoalData == null)
				continue;

			AchievementData achiv 		= AchievementStorage.Get.GetAchievment( achievGoalData.achievId );
			
			// IntegrationEventAchivement.Get is one shared object, and each goal overwrites its
			// fields before it is sent.
			IntegrationEventAchivement.Get.achivmentRefId 	= achiv.id;
			IntegrationEventAchivement.Get.achivmentId 	= achiv.googlePlayId;			
			IntegrationEventAchivement.Get.numStep 		= 0;
			IntegrationEventAchivement.Get.caption 		= achiv.title;

			// A state outside these three cases leaves processType at whatever value the previous
			// send set.
			switch ( userAchivemen.state ) /* уровень достижения */
			{
			case  USER_ACHIEVEMENT_STATE.ACHIEVE_NOT_COMPLITE :  
				IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.REVEAL;
				break;
			case  USER_ACHIEVEMENT_STATE.ACHIEVE_COUNTER :  
				IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.INCREMENTAL;
				break;
			case  USER_ACHIEVEMENT_STATE.ACHIEVE_IS_COMPLITE :
				IntegrationEventAchivement.Get.processType = ACHIVEMENT_PROCESS_TYPE.UNLOCK;
				break;
			}

			bool isConnected = GooglePlayGameServices.Get.IsConnected();

			if (!isConnected)
			{
				// Connected() is called when the service is not connected, and the event is sent
				// after it in either case.
				GooglePlayGameServices.Get.Connected();
			}

			IntegrationsManager.Get.SendEvent( IntegrationEventAchivement.Get );
		}
	}

	public void ForceSendAchivemens()
	{
		IStorageWriter writer = StorageManager.Get.StorageWriters[0];
		writer.Begin();

		UserAchievementGoalsStorage ust = UserAchievementGoalsStorage.Get;
		int size 				= ust.Size();

		// Goals still waiting for a server reply are set back to NEED_SEND_TO_SERVER, all in one
		// write batch, and CheckGoals then sends them again.
		for (int i = 0; i < size; i++) /* все достижения с ошибкой в сервер пустим снова на отправление */
		{
			UserAchievementGoalsData userAchie 	= ust.ObjectAt(i);

			if ( userAchie.status == USER_ACHIEVEMENT_STATUS.WAIT_RESPONSE_FROM_SERVER )
			{
				userAchie.status = USER_ACHIEVEMENT_STATUS.NEED_SEND_TO_SERVER;
				ust.SaveObject( userAchie );
			}
		}

		writer.Commit();

		CheckGoals();
	}

	private UserAchievementGoalsData GetUserAchivData( AchievementGoalsData aGoalData )
	{
		// в связи с объемом информации кэширование этих данных избыточно
		UserAchievementGoalsData uAGoalData = UserAchievementGoalsStorage.Get.GetUserAchivGoalDataByGoalId( aGoalData.id );
		
		if (uAGoalData == null)
		{
			// A goal with no user record gets a new object whose state is ACHIEVE_IS_COMPLITE and
			// status NONE. It is saved only when ProcessGoal calls SaveObject.
			uAGoalData 					= UserAchievementGoalsStorage.Get.MakeNewObject();
			uAGoalData.achievementGoalId = aGoalData.id;
			uAGoalData.state 			= USER_ACHIEVEMENT_STATE.ACHIEVE_IS_COMPLITE;
			uAGoalData.status 			= USER_ACHIEVEMENT_STATUS.NONE;
		}

		return uAGoalData;
	}

	#region Integration
	void IntegrationCallback( evbenia.integrations.IIntegration integration, IntegrationEvent evnt )
    {

		// Events from any other integration, or events not marked ok, are ignored.
		if (integration.GetType().ToString() != "GooglePlayGameServices" || !evnt.isOk)
            return;

		switch(evnt.typeEvent)
		{
			case IntegrationEventType.AUTH:
				var obj = evnt as IntegrationEventAuth;
				if ( obj.resultEvent)
				{	
					// A successful auth sends again every goal that was waiting for a reply.
					this.ForceSendAchivemens();
				}
				break;
			case IntegrationEventType.ACHIVEMENT:
				{
					IntegrationEventAchivement achievEvent = evnt as IntegrationEventAchivement;
					if ( achievEvent == null ) return;

					List<UserAchievementGoalsData> listUAGoalsData =  GetAchiveGoalsDataByAchiveId(achievEvent.achivmentId);

					// REVEAL and INCREMENTAL results change nothing; only UNLOCK updates stored
					// status.
					switch( achievEvent.processType )
					{
						case  ACHIVEMENT_PROCESS_TYPE.REVEAL : 

						break;
						case  ACHIVEMENT_PROCESS_TYPE.INCREMENTAL : 

						break;
						case  ACHIVEMENT_PROCESS_TYPE.UNLOCK : 

							ProcessCallbackUnlock( listUAGoalsData, !achievEvent.resultEvent );

						break;
					}
				}
				break;
		}
    }

	private List<UserAchievementGoalsData> GetAchiveGoalsDataByAchiveId( string id )
	{
		// The Google achievement id is mapped back to its goals, and each goal's user record is
		// looked up by goal id, in the same order.
		List<AchievementGoalsData> listAGoalsData 			= AchievementStorage.Get.GetAchiveGoalsByGoogleId(id);
		List<UserAchievementGoalsData> listUAGoalsData 	= new List<UserAchievementGoalsData>();

		for ( int i = 0; i < listAGoalsData.Count; i++) 
		{
			UserAchievementGoalsData uAGoalsData = UserAchievementGoalsStorage.Get.GetUserAchivGoalDataByGoalId( listAGoalsData[i].id) ;
			listUAGoalsData.Add( uAGoalsData );
		}
			
		return listUAGoalsData;
	}

	private void ProcessCallbackUnlock( List<UserAchievementGoalsData> listGoals, bool isError )
	{
		var writer = StorageManager.Get.StorageWriters[0]; 
		writer.Begin();

		for ( int i = 0; i < listGoals.Count; i++)
		{
			// A failed unlock is queued to send again, and a successful one clears the status to
			// NONE; every goal is saved in one write batch.
			if( isError )
			{
				listGoals[i].status = USER_ACHIEVEMENT_STATUS.NEED_SEND_TO_SERVER; 
			}
			else
			{
				listGoals[i].status = USER_ACHIEVEMENT_STATUS.NONE;
			}

			UserAchievementGoalsStorage.Get.SaveObject( listGoals[i] );
		}

		writer.Commit();
	}
	#endregion
}
}
