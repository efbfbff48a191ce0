/*
 * Keeps a stored queue of statistic events and uploads game state periodically. Each public
 * reporting method returns at once when the client is online; otherwise it calls AddEvent.
 * AddEvent saves the record, tags it with the session's last request id, queues a send command,
 * re-queues up to 50 other untagged records, and then uploads a full or partial storage dump. A
 * success reply for offline_event_log removes the record whose requestId matches. An error reply
 * or a storage load zeroes all request ids, so a later AddEvent queues those records again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Amf;
using evbenia;
using evbenia.network;
using evbenia.plugins;


[DataStorageMetaInfo("user_events_log", false)]
public sealed class OfflineNetworkEventManager : AbstractWriteableStorage<OfflineNetworkEvent>, INetworkEvent
{
    #region Params

    /// <summary>
    /// Seconds between timed full uploads: 15 * 60 = 900, compared in OnEvent against differences
    /// of GameInfo systemTime.
    /// </summary>
    public static readonly int DEFAULT_SEND_STATE_INTERVAL = 15 * 60;

	#endregion


	#region Properties

	private static OfflineNetworkEventManager _instance;
	/// <summary>
	/// Storage names left out of the partial dump; SendGameState passes this list only when isFull
	/// is false.
	/// </summary>
	private List<string> _listExcludeStorageDump;
	#endregion

	public enum INDEX : int
	{
		ID = 0,
		REQUEST_ID = 1
	}

	#region Constructors

	/// <summary>
	/// Lazily created singleton; the first access runs the constructor, which registers network and
	/// engine listeners and a timer event, so touching Get has side effects.
	/// </summary>
	public static OfflineNetworkEventManager Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OfflineNetworkEventManager();
			}

			return _instance;
		}
	}

	private OfflineNetworkEventManager()
	{
		_listExcludeStorageDump = new List<string>();
		_listExcludeStorageDump.Add("artifacts");
		_listExcludeStorageDump.Add("user_gears");
		_listExcludeStorageDump.Add("user_quests");
		_listExcludeStorageDump.Add("user_quest_drop");
        _listExcludeStorageDump.Add("user_quest_goals");		
		_listExcludeStorageDump.Add("user_tutorials");
		_listExcludeStorageDump.Add("user_rooms");
		_listExcludeStorageDump.Add("user_sets");		
		_listExcludeStorageDump.Add("store_artikuls");
		_listExcludeStorageDump.Add("achievements");
		_listExcludeStorageDump.Add("user_floors");
		_listExcludeStorageDump.Add("user_floor_cards");
		_listExcludeStorageDump.Add("user_floor_card_unlocks");
		_listExcludeStorageDump.Add("user_holiday_events");
		_listExcludeStorageDump.Add("user_floor_transactions");

		// Add order matches INDEX, with ID as 0 and REQUEST_ID as 1, the number
		// GetEventByRequestId passes to SearchItemIntKey; reordering these calls would make
		// lookups use the wrong key.
		AddIndex(new OfflineNetworkEventIdIndex());
		AddIndex(new OfflineNetworkEventRequestIdIndex());


		// Registers for both success and error replies of offline_event_log, handled by onCmdOk
		// and onCmdError.
		DRNetworkClient.Get.cmdReceiver.AddListener("offline_event_log", this);
		sendInterval = DEFAULT_SEND_STATE_INTERVAL;

		EventManager.Get.AddListener(EngineEvent.STATISTIC_EVENT_SEND, OnEvent);
		// The same OnEvent handles the timer tick, level-ups and set charges; the tick sends only
		// once sendInterval has elapsed.
		EventManager.Get.AddTimerEvent(60f, EngineEvent.STATISTIC_EVENT_SEND);
		EventManager.Get.AddListener(EngineEvent.PLAYER_LEVEL_UP, OnEvent);
		EventManager.Get.AddListener(EngineEvent.USER_SET_CHARGED_TO_BUFF, OnEvent);
	}

	// Вызывается для обратного вызова, когда загрузка хранилища правильно загружает данные. Можно использовать для вызова загрузки извне
	public override void StorageLoaded()
	{
		// After a load every record has requestId 0, which the top-up loop in AddEvent treats as
		// not yet queued, so all of them get picked up again.
		ResetRequestIds();
	}

	// предопределяет метод, указывающий, нужно ли хранилищу создавать файл или нет (см. Writeable)
	public override bool IsInternal()
	{
		return true;
	}

	#endregion


	#region Properties
	public int sendInterval { get; set; }

	/// <summary>
	/// Kept in user settings rather than in a field; read by OnEvent and written by SendGameState.
	/// </summary>
	private long lastSendStateTime
	{
		get { return UserSettingsStorage.Get.getLong(USER_SETTING.TIME_STATE_SEND); }
		set { UserSettingsStorage.Get.setLong(USER_SETTING.TIME_STATE_SEND, value); }
	}

	#endregion


	#region INetworkEvent

	public void onCmdOk(string cmdName, Amf3Array cmdData)
	{
		if (!cmdName.Equals("offline_event_log"))
			return;

		// The reply carries the request id in field F_RI, with 0 as the default; only the record
		// with that id is removed, and an unknown id does nothing.
		int lastId = AmfNetworkResponse.getValue<int>(cmdData, LgAmfFatClient.F_RI, 0);
		removeEventByRequestId(lastId);
	}

	public void onCmdError(string cmdName, Amf3Array cmdData)
	{
		if (!cmdName.Equals("offline_event_log"))
			return;

		// On failure no record is removed; zeroing every requestId lets the next AddEvent queue
		// them again.
		ResetRequestIds();
	}

	#endregion


	#region Methods

	public void SendGameState(bool isFull)
	{
		// The timestamp is stored before sending, so the next timed full dump waits sendInterval
		// from here even if this send fails.
		lastSendStateTime = GameInfo.Get.systemTime;

		Amf.Amf3Array data = new Amf.Amf3Array();
		// Passing null includes every storage; otherwise the listed storages are skipped.
		StorageManager.Get.MakeDump(data, true, isFull ? null : _listExcludeStorageDump);

		new LgAmfProfileSaveCommand(data).run();
	}

	public void AddEvent(NETWORK_EVENTS eventType, int moneyType, int money, int moneyPay, string key1, string key2, string value1, string value2, string value3)
	{
		OfflineCmdEventLog cmdEvent = new OfflineCmdEventLog();
		OfflineNetworkEvent data = MakeNewObject();
		// onCmdOk later finds the record by this value through the requestId index.
		data.requestId = DRNetworkClient.Get.session.lastRequestId; //-1 - запланировано
		// Ids come from a counter in user settings that starts at 1 when the setting is 0 and
		// grows by one per event.
		data.userEventId = getUniqueId();
		data.eventId = (int)eventType;
		data.moneyType = moneyType;
		data.money = money;
		data.moneyPay = moneyPay;
		data.key1 = key1;
		data.key2 = key2;
		data.value1 = value1;
		data.value2 = value2;
		data.value3 = value3;

		// Saved before sending, so the event stays stored if the send never succeeds.
		SaveObject(data);
		cmdEvent.SetEventData(data.DumpObject());

		DRNetworkClient.Get.addOfflineCommand(cmdEvent);

		//доплняем до 50 событиями
		int currUserEventId = data.userEventId;
		int currIndex = 0;
		int loadedCnt = 0;

		// Scans stored records in order and re-queues at most 50 that are not the new one and have
		// requestId 0. Example: with 70 untagged old records, the first 50 are queued now and the
		// other 20 wait for a later AddEvent.
		while (loadedCnt < 50 && currIndex < Size())
		{
			data = ObjectAt(currIndex++);
			if (data.userEventId == currUserEventId)
				continue;
			if (data.requestId != 0)
				continue;

			loadedCnt++;
			cmdEvent = new OfflineCmdEventLog();
			data.requestId = DRNetworkClient.Get.session.lastRequestId; //-1 - запланировано
			SaveObject(data);
			cmdEvent.SetEventData(data.DumpObject());

			DRNetworkClient.Get.addOfflineCommand(cmdEvent);
		}
        // A level-up sends the full dump; every other event sends the dump without the excluded
        // storages.
        if (eventType == NETWORK_EVENTS.USER_EVENT_LEVELUP)
		{ // При каждом повышении уровня отсылаем состояние сохранения игрока
			SendGameState(true);
		}
		else
		{
			SendGameState(false);
		}
	}

	public void LevelUp(int level, long time)
	{
		// Each reporting method below starts with this check, so events from these methods are
		// recorded only while offline.
		if (DRNetworkClient.Get.isOnline())
			return;

		long curTime = GameInfo.Get.systemTime;
		long prevTime = UserSettingsStorage.Get.getLong(USER_SETTING.TIME_LAST_LEVELUP);
		// On the first level-up the stored time is 0, so the elapsed value becomes 0 instead of
		// the whole system time. Example: a previous time of 1000 and a current time of 1600 give
		// "600".
		prevTime = (prevTime == 0) ? curTime : prevTime; //первый раз - звлияет на разницу со start_time
		// Written before AddEvent, so the next level-up measures from this one.
		UserSettingsStorage.Get.setLong(USER_SETTING.TIME_LAST_LEVELUP, curTime);

		string levelUpTime = String.Format("{0}", curTime - prevTime); //в секундах

		AddEvent(NETWORK_EVENTS.USER_EVENT_LEVELUP, 0, 0, 0, level.ToString(), UserStorage.Get.currentUser.floorID.ToString(), levelUpTime, string.Empty, string.Empty);
	}

	public void CheatingUser(NETWORK_CHEAT_EVENTS type)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_CHEAT, 0, 0, 0, type.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
	}
	public void ArtikulBuy(int moneyType, int money, int moneyPay, int artikulId, int packId, int artikulCount, int upgradeId = 0)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_ARTIKUL_BUY, moneyType, money, moneyPay, artikulId.ToString(), packId.ToString(), artikulCount.ToString(), upgradeId.ToString(), string.Empty);
	}

	public void FloorUpgrade(int moneyType, int money, int moneyPay, int floorId, int upgradeNum)
	{
		if (DRNetworkClient.Get.isOnline())
			return;
		AddEvent(NETWORK_EVENTS.USER_EVENT_FLOOR_UPGRADE, moneyType, money, moneyPay, floorId.ToString(), upgradeNum.ToString(), string.Empty, string.Empty, string.Empty);
	}

	public void CardUpgrade(int moneyType, int money, int moneyPay, int cardId, int upgradeNum)
	{
		if (DRNetworkClient.Get.isOnline())
			return;
		AddEvent(NETWORK_EVENTS.USER_EVENT_CARD_UPGRADE, moneyType, money, moneyPay, cardId.ToString(), upgradeNum.ToString(), string.Empty, string.Empty, string.Empty);
	}

	public void UnlockLocationByTime(int moneyType, int money, int moneyPay, int locationId, double secondsToUnlock)
	{
		if (DRNetworkClient.Get.isOnline())
			return;
		AddEvent(NETWORK_EVENTS.USER_EVENT_LOCATION_TIME_UNLOCKED, moneyType, money, moneyPay, locationId.ToString(), secondsToUnlock.ToString(), string.Empty, string.Empty, string.Empty);
	}

	public void ArtikulUse(int artikulId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_ARTIKUL_USE, 0, 0, 0, artikulId.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void ArtikulUnlock(int artikulId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;
        ArtikulData data = ArtikulsStorage.Get.artikul(artikulId);

		// The artikul must exist in ArtikulsStorage, because priceOpen is read without a null
		// check.
		AddEvent(NETWORK_EVENTS.USER_EVENT_ARTIKUL_UNLOCK, 2, data.priceOpen, 0, artikulId.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
	}


	public void TutorialStep(int tutorId, int step)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_TURORIAL, 0, 0, 0, tutorId.ToString(), step.ToString(), string.Empty, string.Empty, string.Empty);
	}

	public void UnlockLocations(int locationId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		// The location must exist, because openPrice is read without a null check; the current pay
		// balance for type 2 is sent as moneyPay.
		LocationData l = LocationsStorage.Get.getLocation(locationId);
		AddEvent(NETWORK_EVENTS.USER_EVENT_ROOM_UNLOCK, 2, l.openPrice, player.PlayerMoney.Get.GetMoneyPayTyped(2), locationId.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void CollectionChagre(int collectionId, int count)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		// The charge count goes in value3, and the three fields before it stay empty.
		AddEvent(NETWORK_EVENTS.USER_EVENT_ARTIFACT_SET_CHARGE, 0, 0, 0, collectionId.ToString(), "", "", "", count.ToString());
	}

	public void FinishRunner(int levelId, int questId, bool isFinishQuest, int stars, int score)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		// Invariant-culture strings keep numbers free of locale formatting; when the quest is not
		// finished, the stars field is "0" whatever stars holds.
		AddEvent(NETWORK_EVENTS.USER_EVENT_FINISH_RUNNER, 0, 0, 0, questId.ToString(CultureInfo.InvariantCulture), levelId.ToString(CultureInfo.InvariantCulture), isFinishQuest ? "1" : "0", isFinishQuest ? stars.ToString(CultureInfo.InvariantCulture) : "0", score.ToString(CultureInfo.InvariantCulture));

		// Like the event above, this runs only offline: the level state is filled from
		// MazeGenerator and GoldDropManager and its command is run at once.
		player.LevelState.Get.Result = isFinishQuest ? 1 : 0;
		player.LevelState.Get.LevelId = levelId;
		player.LevelState.Get.QuestId = questId;
		player.LevelState.Get.FreezeCount = MazeGenerator.Get.FreezeCount;
		player.LevelState.Get.FpsMin = MazeGenerator.Get.MinFPS;
		player.LevelState.Get.FpsMax = MazeGenerator.Get.MaxFPS;

		// A failed run sets gold, score and stars to 0 rather than keeping values from an earlier
		// run.
		if (isFinishQuest)
		{
			player.LevelState.Get.Gold = GoldDropManager.Get.finalBonus;
			player.LevelState.Get.GoldBonus = GoldDropManager.Get.GetFinalBonusGold();
			player.LevelState.Get.GoldCollect = GoldDropManager.Get.earnedGold;
			player.LevelState.Get.Score = score;
			player.LevelState.Get.Stars = stars;
		} else
		{
			player.LevelState.Get.Gold = 0;
			player.LevelState.Get.GoldBonus = 0;
			player.LevelState.Get.GoldCollect = 0;
			player.LevelState.Get.Score = 0;
			player.LevelState.Get.Stars = 0;
		}

		var cmd = player.LevelState.Get.GetCommand();
		cmd.run();
	}

	public void StartRunner(int levelId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		LocationData location = LocationsStorage.Get.GetLocationByLevelId(levelId);
		// Level ids with no location are not reported.
		if (location == null)
			return;

		// Stays -1 when the location has no user data and there is no current mission with quest
		// data.
		int qusetId = -1;
		UserLocationData userData = UserLocationsStorage.Get.getLocation(location.id);
		if (userData != null)
		{
			qusetId = userData.SaveQuestId; 
		}
		else
		{
			Mission mission = MissionsManager.instance.GetCurrentMission();
			if (mission != null && mission.questData != null)
				qusetId = MissionsManager.instance.GetCurrentMission().questData.id;
		}
		AddEvent(NETWORK_EVENTS.USER_EVENT_START_RUNNER, 0, 0, 0, qusetId.ToString(), levelId.ToString(), string.Empty, string.Empty, string.Empty);
	}


	public void SetCheat(NETWORK_CHEAT_EVENTS typeCheat, long timeCheat = 0)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		// Unlike CheatingUser, this leaves the keys empty and puts the numeric cheat value in
		// value1 and the time in value2.
		AddEvent(NETWORK_EVENTS.USER_EVENT_CHEAT, 0, 0, 0, "", "", ((int)typeCheat).ToString(), timeCheat.ToString(), string.Empty);
	}

	public void VideoWatched(int money, string lastTransactionId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_OFFER_VIDEO_WATCHED, 2, money, player.PlayerMoney.Get.GetMoneyPayTyped(2), "sponsorpay", lastTransactionId, money.ToString(), string.Empty, string.Empty);
	}


	public void LocationMasterLevelUp(int locationId, int masterLevel)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_LOCATION_MASTER_LEVEL, 0, 0, 0, locationId.ToString(), masterLevel.ToString(), string.Empty, string.Empty, string.Empty);
	}

	public void HolidayEventProcess(int eventId, int artikulId, int artikulAmount, int energyAmount)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_HOLIDAY_EVENT_PROCESS, 0, 0, 0, eventId.ToString(), artikulId.ToString(), artikulAmount.ToString(), energyAmount.ToString(), string.Empty);
	}

	public void HolidayEventStep(int moneyType, int money, int moneyPay, int eventId, int stepId)
	{
		if (DRNetworkClient.Get.isOnline())
			return;

		AddEvent(NETWORK_EVENTS.USER_EVENT_HOLIDAY_EVENT_STEP, moneyType, money, moneyPay, eventId.ToString(), stepId.ToString(), string.Empty, string.Empty, string.Empty);
	}

	// Обработка глобальных событий
	private void OnEvent(EngineEvent eventType, EventData eventData)
	{
		long curTime = GameInfo.Get.systemTime;

		switch (eventType)
		{
			// Прошло определенное время
			case EngineEvent.STATISTIC_EVENT_SEND:
				// Example: with sendInterval 900, a tick 600 seconds after the last send returns
				// here, and a tick at 900 or more sends a full dump.
				if (GameInfo.Get.systemTime - lastSendStateTime < sendInterval)
					return;
				Debug.Log("OfflineNetworkEventManager|sendFullState");
				SendGameState(true);
				break;

			case EngineEvent.PLAYER_LEVEL_UP:
				// The level is read from the player data at the moment the event is handled.
				LevelUp(player.Player.Get.playerData.userLevel, curTime);
				break;

			case EngineEvent.USER_SET_CHARGED_TO_BUFF:
				// The event must carry a boxed int set id; anything else is ignored.
				if (eventData == null || eventData.Data == null || !(eventData.Data is int))
					return;

				int userSetId = (int)eventData.Data;
				// The set must exist, because ecount is read without a null check.
				UserSetData userSet = UserSetStorage.Get.GetUserSet(userSetId);
				CollectionChagre(userSetId, userSet.ecount);
				break;

			default:
				break;
		}
	}

	private OfflineNetworkEvent GetEventByRequestId(int requestId)
	{
		// Returns null when no record has that requestId; removeEventByRequestId then does
		// nothing.
		return SearchItemIntKey((int)INDEX.REQUEST_ID, requestId);
	}


	private void removeEventByRequestId(int requestId)
	{
		OfflineNetworkEvent data = GetEventByRequestId(requestId);
		if (data == null)
			return;

		RemoveObject(data);
	}

	private void ResetRequestIds()
	{
		// The per-record saves are wrapped between Begin and Commit on the first storage writer.
		IStorageWriter stream = StorageManager.Get.StorageWriters[0];
		stream.Begin();

		for (int k = 0; k < Size(); k++)
		{
			ObjectAt(k).requestId = 0;
			SaveObject(ObjectAt(k));
		}

		stream.Commit();
	}
	#endregion

	int getUniqueId()
	{
		// Read, incremented and written back. Example: a stored 41 returns 42 and stores 42.
		int count = UserSettingsStorage.Get.getInt(USER_SETTING.EVENT_UNIQUE_ID) + 1;
		UserSettingsStorage.Get.setInt(USER_SETTING.EVENT_UNIQUE_ID, count);

		return count;
	}
}
