/*
 * Tracks the player's meta quests: it creates user quest records when catalog quests become
 * eligible, advances and completes them on engine events, pays rewards, and supplies run drops and
 * search locations for item-collection quests. A lazily created singleton subscribes in its
 * constructor to level, run, house and group-content events. The handlers scan the
 * UserMetaQuestStorage records, look up each one's catalog MetaQuestData by id and route it to the
 * completion checks. CompleteQuest writes to the run-time MetaQuestLevelController copy in run
 * mode and to the saved user record otherwise, and GetRewardForCompleteQuest then moves a Complete
 * quest on to CompleteAndTakeReward. MetaQuestSort orders quests for display by reading their
 * states back through the singleton.
 */
using System;
using System.Collections.Generic;
using evbenia;
using evbenia.network;
using player;
using UnityEngine;

public class PlayerMetaQuest
{
	private static PlayerMetaQuest _instance;

	/// <summary>
	/// Created on first access, and the listeners are registered only at that point, so events
	/// fired before the first call to Get reach no handler.
	/// </summary>
	public static PlayerMetaQuest Get
	{
		get
		{
			if (_instance == null)
				_instance = new PlayerMetaQuest();
			return _instance;
		}
	}

	/// <summary>
	/// Level changes lead only to the eligibility check, run and house events lead to progress and
	/// completion checks, and group-content status changes resync the block flag on user records.
	/// </summary>
	public PlayerMetaQuest()
	{
		EventManager.Get.AddListener(EngineEvent.PLAYER_UPDATE_LEVEL, OnUpdateUserMetaQuest);
		EventManager.Get.AddListener(EngineEvent.CHANGE_USER_LEVEL_DATA, OnUpdateUserMetaQuest);
		
		EventManager.Get.AddListener(EngineEvent.ADD_ITEM_FOR_RUN, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.CHANGE_RUN_DROP, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.LEAVE_RUN, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.RUN_PVP_SCORE, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.RUN_STATE, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.HOUSE_INFO_CHANGED, OnMetaQuestStateUpdate);
		EventManager.Get.AddListener(EngineEvent.GROUP_CONENT_STATUS_UPDATE, OnUpdateUserMetaQuestByGroupContent);
	}

	/// <summary>
	/// Returns the stored count of this artikul collected for the quest, or 0 when no drop record
	/// exists yet.
	/// </summary>
	private int GetCountUserDrop(int questId, int artikulId)
	{
		UserMetaQuestDropData dropIten = UserMetaQuestDropStorage.Get.GetDropItem(questId, artikulId);
		if (dropIten == null) return 0;
		return dropIten.count;
	}

	/// <summary>
	/// The set needs countArtikulForSet copies of the artikul and the quest asks for
	/// metaQuest.count sets. For example, a set needing 2 with count 3 requires 6, so 4 stored plus
	/// 2 from the result bonus returns true. The combined count is always written to the level
	/// controller first, so run progress updates even when the result is false.
	/// </summary>
	private bool CheckArtikulsCollectForSet(MetaQuestData metaQuest, int artikulId)
	{
		int countArtikulForSet;
		bool findArtikul = PlayerCollections.Get.CheckArtikulInSet(metaQuest.value, artikulId, out countArtikulForSet);
		if (!findArtikul) return false;
		
		int countResultBonus = RunModeBonusManager.Get.GetCountItemsInResultBonus(artikulId);
		int countLost = GetCountUserDrop(metaQuest.id, artikulId) + countResultBonus;
		
		MetaQuestLevelController.Get.SetDropDataForQuest(metaQuest.id, artikulId, countLost);
		
		return (countLost) >= (countArtikulForSet * metaQuest.count);
	}

	/// <summary>
	/// CollectItem quests match only when the event's artikul equals the quest value, and they
	/// succeed once the stored count plus the result bonus reaches count. For example, count 5 with
	/// 3 stored and 2 bonus gives true. Set quests need a positive artikulId, so events without an
	/// item never match them, and every other type returns false.
	/// </summary>
	private bool CheckUpdateMetaQuestDrop(MetaQuestData metaQuestData, int artikulId)
	{
		if (metaQuestData == null)
			return false;
		
		if (metaQuestData.type == (int)MetaQuestType.CollectItem)
		{
			if (metaQuestData.value != artikulId) return false;

			// add quest drop
			int countResultBonus = RunModeBonusManager.Get.GetCountItemsInResultBonus(metaQuestData.value);
			int countLost = GetCountUserDrop(metaQuestData.id, artikulId) + countResultBonus;
			MetaQuestLevelController.Get.SetDropDataForQuest(metaQuestData.id, artikulId, countLost);

			return (countLost >= metaQuestData.count);
		}
		else if (metaQuestData.type == (int)MetaQuestType.CollectItemByCollectSet && artikulId > 0)
		{
			return CheckArtikulsCollectForSet(metaQuestData, artikulId);
		}

		return false;
	}

	/// <summary>
	/// PvP-style quests complete on a matching event. LEAVE_RUN completes EnterForTime,
	/// RUN_PVP_SCORE needs both location and score to match exactly, RUN_STATE needs the
	/// cleared location id to match, and the house's answer completes a card or floor reached.
	/// </summary>
	private void CheckCompletePvPMetaQuests(EngineEvent eventType, EventData eventParams, MetaQuestData metaQuest)
	{
		switch (eventType)
		{
			case EngineEvent.LEAVE_RUN:
				if (metaQuest.type != (int)MetaQuestType.EnterForTime)
					break;
				CompleteQuest(metaQuest.id);
				break;

			case EngineEvent.RUN_PVP_SCORE:
				if (metaQuest.type != (int)MetaQuestType.ScoreForTime)
					break;

				// Data must be a KeyValuePair<int, int> of location and score, and any other type
				// throws on this unboxing cast.
				KeyValuePair<int, int> location_score = (KeyValuePair<int, int>) eventParams.Data;
				if (metaQuest.value != location_score.Key || metaQuest.count != location_score.Value)
					break;
					
				CompleteQuest(metaQuest.id);
				break;

			case EngineEvent.RUN_STATE:
				if (metaQuest.type != (int)MetaQuestType.CompleteLocation)
					break;

				// Here Data must be a boxed int holding the cleared location id.
				int locationId = (int)eventParams.Data;
				if (metaQuest.value != locationId)
					break;
				CompleteQuest(metaQuest.id);
				break;

			// This branch ignores the event data and re-reads the house state, which completes
			// only BuyCard and UpgradeHouse quests.
			case EngineEvent.HOUSE_INFO_CHANGED:
				if (IsQuestCompleteNow(metaQuest))
					CompleteQuest(metaQuest.id);
				break;
		}
	}

	/// <summary>
	/// Shared handler for run, drop and house events. eventParams may be null, and itemQuest is set
	/// only when Data is an ItemAdditionLevelDrop.
	/// </summary>
	private void OnMetaQuestStateUpdate(EngineEvent eventType, EventData eventParams)
	{
		ItemAdditionLevelDrop itemQuest = null;

		if (eventParams != null)
			itemQuest = eventParams.Data as ItemAdditionLevelDrop;

		// ignore all events for pvp (exclude results)
		if (eventType == EngineEvent.ADD_ITEM_FOR_RUN && itemQuest != null && itemQuest.GroupType != TypeAdditionnalLevelDrop.MetaQuest)
			return;

		for (int i = 0; i < UserMetaQuestStorage.Get.Size(); i++)
		{
			UserMetaQuestData activeQuest = UserMetaQuestStorage.Get.ObjectAt(i);

			if (!activeQuest.IsQuestActive())
				continue;

			MetaQuestData metaQuestData = MetaQuestStorage.Get.GetQuest(activeQuest.metaQuestId);
			if (metaQuestData == null) continue;

			// is block group content
			if (metaQuestData.isBlockedGroupContent) continue;

			// When the event carries no item, artikulId is 0, and CheckUpdateMetaQuestDrop then
			// rejects set quests.
			int artikulId = itemQuest != null ? itemQuest.ArtikulId : 0;
			// ищем задание для события ADD_ITEM_FOR_RUN
			bool findQuestIndex = CheckUpdateMetaQuestDrop(metaQuestData, artikulId);

			// True for every subscribed event except CHANGE_RUN_DROP, including ADD_ITEM_FOR_RUN
			// and HOUSE_INFO_CHANGED.
			bool isRunFinished = eventType != EngineEvent.CHANGE_RUN_DROP;

			if (isRunFinished && findQuestIndex)
			{
				// Fired and committed once for each matching quest, so two matching quests give
				// two result events.
				EventManager.Get.FireEvent(EngineEvent.META_QUEST_RUN_RESULT, null);
				EventManager.Get.CommitSyncEvents();
			}

			// Type-specific completion runs for every active quest on every event, and each case
			// filters on its own event type.
			CheckCompletePvPMetaQuests(eventType, eventParams, metaQuestData);

			// ADD_ITEM_FOR_RUN - complete quest for type = MetaQuestType.CollectItem
			if (metaQuestData.type == (int)MetaQuestType.CollectItem && findQuestIndex)
				CompleteQuest(metaQuestData.id);

			// ищем дроп RESULTS
			if (metaQuestData.type == (int)MetaQuestType.CollectItemByCollectSet && !isRunFinished)
			{
				// Reached only on CHANGE_RUN_DROP, where Data must be a boxed int compared with
				// the quest value. The quest completes only when counter equals count exactly:
				// with count 3, the third matching drop completes it and later ones do not.
				int count = (int) eventParams.Data;
				if (metaQuestData.value == count)
				{
					activeQuest.counter++;
					if (activeQuest.counter == metaQuestData.count)
						CompleteQuest(metaQuestData.id);
				}
			}
		}

		// New quests are looked for only outside run mode, and not at all while ScreenManager.Get
		// is null.
		if (ScreenManager.Get != null && !ScreenManager.Get.isRunMode)
			CheckAddNewUserQuest();
	}

	private void OnUpdateUserMetaQuest(EngineEvent eventType, EventData parametrs)
	{
		CheckAddNewUserQuest();
	}

	/// <summary>
	/// Copies the catalog's block flag onto each active user record whose saved flag differs. Every
	/// changed record is saved, triggers an eligibility check and fires a committed result event,
	/// and when nothing differs nothing is fired.
	/// </summary>
	private void OnUpdateUserMetaQuestByGroupContent(EngineEvent eventType, EventData parametrs)
	{
		for (int i = 0; i < UserMetaQuestStorage.Get.Size(); i++)
		{
			UserMetaQuestData activeQuest = UserMetaQuestStorage.Get.ObjectAt(i);

			if (!activeQuest.IsQuestActive())
				continue;

			MetaQuestData metaQuestData = MetaQuestStorage.Get.GetQuest(activeQuest.metaQuestId);
			if (metaQuestData == null) continue;

			if (activeQuest.blockedGroupContent == metaQuestData.isBlockedGroupContent) continue;
			
			activeQuest.blockedGroupContent = metaQuestData.isBlockedGroupContent;
			UserMetaQuestStorage.Get.SaveObject(activeQuest);
			CheckAddNewUserQuest();
			EventManager.Get.FireEvent(EngineEvent.META_QUEST_RUN_RESULT, null);
			EventManager.Get.CommitSyncEvents();
		}
	}

	/// <summary>
	/// Type and block flag are copied from the catalog when the record is created, and later block
	/// changes reach the record only through the group-content handler.
	/// </summary>
	private void AddMetaQuest(MetaQuestData metaQuest, MetaQuestState state = MetaQuestState.New)
	{
		UserMetaQuestData activeQuest = UserMetaQuestStorage.Get.MakeNewObject();
		activeQuest.metaQuestId = metaQuest.id;
		activeQuest.state = (int)state;
		activeQuest.type = metaQuest.type;
		activeQuest.blockedGroupContent = metaQuest.isBlockedGroupContent;
		UserMetaQuestStorage.Get.SaveObject(activeQuest);
	}

	/// <summary>
	/// Adds only quests that need no level, relations, required quest or unblocked group content.
	/// Unlike CheckAddNewUserQuest, it does not check for an existing user record before adding.
	/// </summary>
	public void InitializeUserQuestData()
	{
		for (int i = 0; i < MetaQuestStorage.Get.Size(); i++)
		{
			MetaQuestData metaQuest = MetaQuestStorage.Get.ObjectAt(i);

			// Add all quests on start game
			bool rule = (metaQuest.needLevel == 0 && metaQuest.relations.Count == 0 && !metaQuest.isBlockedGroupContent && metaQuest.needQuest == 0);
			if (!rule) continue;

			AddMetaQuest(metaQuest, MetaQuestState.New);
		}
	}

	/// <summary>
	/// The quest value is passed to the house lookup and the returned grade is compared with count.
	/// For example, count 2 and grade 3 give true, and every other quest type gives false.
	/// </summary>
	private bool IsQuestCompleteNow(MetaQuestData metaQuest)
	{
		switch ((MetaQuestType)metaQuest.type)
		{
			case MetaQuestType.BuyCard:
				int cardGrade = player.PlayerHouse.GetUserCardGarde(metaQuest.value);
				return cardGrade >= metaQuest.count;

			case MetaQuestType.UpgradeHouse:
				int floorGrade = player.PlayerHouse.GetFloorCurrentGrade(metaQuest.value);
				return floorGrade >= metaQuest.count;
		}

		return false;
	}

	/// <summary>
	/// Both Complete and CompleteAndTakeReward count as complete here, a missing record gives
	/// false, and Closed does not count.
	/// </summary>
	private bool IsQuestComplete(int questId)
	{
		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(questId);
		if (userQuest == null) return false;

		return userQuest.state == (int)MetaQuestState.Complete || userQuest.state == (int)MetaQuestState.CompleteAndTakeReward;
	}

	/// <summary>
	/// Every related meta quest must be complete, and a single missing or incomplete one blocks the
	/// quest.
	/// </summary>
	private bool IsQuestAvailableByRelations(MetaQuestData metaQuest)
	{
		// are there conditions
		if (metaQuest.relations.Count == 0) return true;

		for (int i = 0; i < metaQuest.relations.Count; i++)
		{
			MetaQuestRelationData relationQuest = metaQuest.relations[i];
			int cityQuestId = relationQuest.relationMetaQuest;

			if (IsQuestComplete(cityQuestId) == false)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Checks a regular quest rather than a meta quest: it needs a user record, a history entry and
	/// the Closed status.
	/// </summary>
	private bool IsCompleteNeedQuest(int questId)
	{
		UserQuestData userQuest = UserQuestStorage.Get.getUserQuest(questId);
		if (userQuest == null) return false;

		if (!player.PlayerQuest.Instance.IsQuestHistory(questId))
			return false;

		return userQuest.status == (int)QuestData.Status.Closed;
	}

	/// <summary>
	/// Catalog quests are filtered in order: already present, blocked, level too low, relations
	/// unmet, required quest not closed. A quest whose house condition already holds is added as
	/// Closed instead of New.
	/// </summary>
	public void CheckAddNewUserQuest()
	{
		int userLevel = player.Player.Get.GetUserLevel();
		for (int i = 0; i < MetaQuestStorage.Get.Size(); i++)
		{
			MetaQuestData metaQuest = MetaQuestStorage.Get.ObjectAt(i);

			// already add
			if (UserMetaQuestStorage.Get.GetUserQuest(metaQuest.id) != null) continue;

			// is block group content
			if (metaQuest.isBlockedGroupContent) continue;

			// is suit in level
			if (userLevel < metaQuest.needLevel) continue;

			// check conditions
			if (!IsQuestAvailableByRelations(metaQuest)) continue;

			// required quest complete
			if (metaQuest.needQuest != 0 && !IsCompleteNeedQuest(metaQuest.needQuest)) continue;

			if (IsQuestCompleteNow(metaQuest))
				AddMetaQuest(metaQuest, MetaQuestState.Closed);
			else
				AddMetaQuest(metaQuest, MetaQuestState.New);
		}

		// The quest panel is refreshed even when no quest was added.
		if (MapHUD.Get != null)
			MapHUD.Get.UpdateQuestPanel();
	}

	/// <summary>
	/// In run mode only the level copy is marked Complete, with no counter change and no save.
	/// Outside a run the saved record's counter is incremented and its state set to Complete. A
	/// missing record makes the call do nothing.
	/// </summary>
	private void CompleteQuest(int questId)
	{
		bool isRun = (ScreenManager.Get != null && ScreenManager.Get.isRunMode);

		if (isRun)
		{
			MetaQuestLevelData metaQuestData = MetaQuestLevelController.Get.GetQuest(questId);
			if (metaQuestData == null) return;
			metaQuestData.state = (int)MetaQuestState.Complete;
		}
		else
		{
			UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(questId);
			if (userQuest == null) return;
			userQuest.counter++;
			userQuest.state = (int)MetaQuestState.Complete;
			UserMetaQuestStorage.Get.SaveObject(userQuest);
		}
	}

	/// <summary>
	/// Returns null unless the catalog quest exists, has a nonzero bonusId, and has a user record
	/// in exactly the Complete state. The new state is saved before the bonus runs, so a second
	/// call returns null.
	/// </summary>
	public CommandResult GetRewardForCompleteQuest(int questId)
	{
		MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(questId);
		if (metaQuest == null) return null;

		if (metaQuest.bonusId == 0) return null;

		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(questId);
		if (userQuest == null) return null;

		if (userQuest.state != (int)MetaQuestState.Complete) return null;

		userQuest.state = (int)MetaQuestState.CompleteAndTakeReward;
		UserMetaQuestStorage.Get.SaveObject(userQuest);

		return BonusesStorage.Get.run(metaQuest.bonusId);
	}

	public bool IsSearchItemForMetaQuest(int artikulId)
	{
		// A ReciveMetaQuestId of -1 is treated as no quest selected in the collection window.
		if (CollectionWindow.Get == null || CollectionWindow.Get.ReciveMetaQuestId == -1)
			return false;

		MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(CollectionWindow.Get.ReciveMetaQuestId);

		if (metaQuest == null) return false;

		for (int i = 0; i < metaQuest.drops.Count; i++)
		{
			if (metaQuest.drops[i].artikulId == artikulId)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns null for an unknown quest, a quest with no drops or a type other than the two
	/// collection types. Locations can repeat when several drops share one.
	/// </summary>
	private List<int> GetLocationsDropForQuest(int questId)
	{
		MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(questId);

		if (metaQuest == null) return null;

		if (metaQuest.drops.Count == 0) return null;

		List<int> results = new List<int>();
		if (metaQuest.type == (int)MetaQuestType.CollectItem)
		{
			for (int i = 0; i < metaQuest.drops.Count; i++)
			{
				MetaQuestDropData drop = metaQuest.drops[i];
				if (drop.artikulId == metaQuest.value)
					results.Add(drop.locationId);
			}
			return results;
		}
		else if (metaQuest.type == (int)MetaQuestType.CollectItemByCollectSet)
		{
			for (int i = 0; i < metaQuest.drops.Count; i++)
			{
				MetaQuestDropData drop = metaQuest.drops[i];
				int countArtikulForSet;
				bool findArtikul = PlayerCollections.Get.CheckArtikulInSet(metaQuest.value, drop.artikulId, out countArtikulForSet);
				// Unlike CheckArtikulsCollectForSet, this count leaves out the result bonus. With
				// 2 needed per set, count 1 and 2 stored, the location is left out.
				int countLost = GetCountUserDrop(questId, drop.artikulId);
				if (findArtikul && (countLost < countArtikulForSet * metaQuest.count))
					results.Add(drop.locationId);
			}
			return results;
		}
		return null;
	}

	// Get random location, preferring locations open for metaquest
	public int GetLocationForSearchItem(int questId)
	{
		List<int> points = GetLocationsDropForQuest(questId);

		if (points == null || points.Count == 0)
			return -1;

		List<int> suitabilitiesForMetaQuest = new List<int>();

		for (int i = 0; i < points.Count; i++)
		{
			int locationId = points[i];

			// smh
			if (locationId == 0)
			{
				// Location 0 is replaced in the list by GetLocationIdForSmh, so the fallback also
				// uses the resolved id.
				points[i] = player.PlayerLocation.instance.GetLocationIdForSmh();
				locationId = points[i];
			}

			LocationData location = LocationsStorage.Get.getLocation(locationId);
			// A location without data stays in points as a fallback but is never suitable.
			if (location == null) continue;

			// check status location
			if (!location.IsOpened())
			{
				if (!location.IsCanUnlockByReal())
				{
					// Only unopened locations that cannot be unlocked with real money are dropped.
					// The index steps back so the element that shifts into place is still checked.
					points.RemoveAt(i);
					i--;
				}
				continue;
			}

			// is time lock
			if (player.PlayerLocation.instance.IsLocationLockedByTime(locationId))
				continue;

			// is forcing closed
			var forcing = player.PlayerQuest.Instance.GetForcingQuestData(locationId);
			// The pair's Second value is passed on as the quest identifier for the
			// location-condition check.
			int questSysName = forcing.Second;
			bool isForcingLocked = player.PlayerQuest.Instance.IsQuestBlockedEnterByLocationCondition(questSysName, locationId);
			if (isForcingLocked) continue;

			suitabilitiesForMetaQuest.Add(locationId);
		}

		if (suitabilitiesForMetaQuest.Count == 0)
		{
			if (points.Count == 0) return -1;
			// Random.Range with ints excludes the upper bound, so the index stays within the list.
			int index = UnityEngine.Random.Range(0, points.Count);
			return points[index];
		}

		int index2 = UnityEngine.Random.Range(0, suitabilitiesForMetaQuest.Count);
		return suitabilitiesForMetaQuest[index2];
	}

	/// <summary>
	/// Takes the first drop for this artikul whose location matches or is 0, which matches any
	/// location. The chance is divided by 100, so 25 becomes 0.25, and -1 means no such drop.
	/// </summary>
	private float GetChanceDropItemInLocation(int questId, int locationId, int artikulId)
	{
		MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(questId);

		if (metaQuest == null) return -1f;

		for (int i = 0; i < metaQuest.drops.Count; i++)
		{
			MetaQuestDropData drop = metaQuest.drops[i];
			if (drop.locationId == locationId || drop.locationId == 0)
			{
				if (drop.artikulId == artikulId)
					return drop.chance / 100f;
			}
		}

		return -1f;
	}

	/// <summary>
	/// Returns null when the current location has no drop for the artikul, or when a set quest
	/// already has enough of it; that check also writes the progress to the level controller. The
	/// branches use the level copy's type, not the catalog type.
	/// </summary>
	private ItemAdditionLevelDrop GetDropItem(MetaQuestLevelData metaQuestLevel, MetaQuestData metaQuest, int artikulId)
	{
		float questChance = GetChanceDropItemInLocation(metaQuestLevel.metaQuestId, PlayerLevelInfo.Get.CurrentLocationId, artikulId);
		if (questChance == -1f) return null;

		// check lost for collect item
		if (metaQuestLevel.type == (int)MetaQuestType.CollectItemByCollectSet && CheckArtikulsCollectForSet(metaQuest, artikulId))
			return null;

		// all drops okay
		ItemAdditionLevelDrop itemQuest = new ItemAdditionLevelDrop();
		ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);

		if (artikul != null) {
			// ObjectId is set only when the artikul exists and has a nonzero prefab.
			if (artikul.prefabId != 0)
				itemQuest.ObjectId = artikul.prefabId;    
		}
		
		itemQuest.ArtikulId = artikulId;
		itemQuest.GroupType = TypeAdditionnalLevelDrop.MetaQuest;
		if (metaQuestLevel.type == (int)MetaQuestType.CollectItem)
			itemQuest.CountCollected = metaQuest.count;
		else if (metaQuestLevel.type == (int)MetaQuestType.CollectItemByCollectSet)
		{
			int countArtikulForSet;
			PlayerCollections.Get.CheckArtikulInSet(metaQuest.value, artikulId, out countArtikulForSet);
			itemQuest.CountCollected = countArtikulForSet;
		}
		itemQuest.ChanceDrop = questChance;
		itemQuest.UserItemCount = GetCountUserDrop(metaQuest.id, artikulId);
		return itemQuest;
	}

	/// <summary>
	/// Builds the drop list for the current run from the active level quests, and a missing
	/// dictionary gives an empty list.
	/// </summary>
	public List<ItemAdditionLevelDrop> GetMetaQuestLevelDrops()
	{
		List<ItemAdditionLevelDrop> itemsQuest = new List<ItemAdditionLevelDrop>();

		// get user quests
		Dictionary<int, MetaQuestLevelData> quests = MetaQuestLevelController.Get.LevelMetaQuests;
		if (quests == null) return itemsQuest;

		foreach(var metaQuestLevel in quests.Values)
		{
			if (!metaQuestLevel.IsQuestActive()) continue;

			MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(metaQuestLevel.metaQuestId);
			if (metaQuest == null) continue;

			// is block group content
			if (metaQuest.isBlockedGroupContent) continue;

			ItemAdditionLevelDrop itemQuest = null;
			if (metaQuestLevel.type == (int)MetaQuestType.CollectItem)
			{
				itemQuest = GetDropItem(metaQuestLevel, metaQuest, metaQuest.value);
				if (itemQuest != null)
					itemsQuest.Add(itemQuest);
			}
			else if (metaQuestLevel.type == (int)MetaQuestType.CollectItemByCollectSet)
			{
				List<int> itemsInSet = PlayerCollections.Get.GetArtikulsInSet(metaQuest.value);
				if (itemsInSet == null) continue;

				for (int i = 0; i < itemsInSet.Count; i++)
				{
					itemQuest = GetDropItem(metaQuestLevel, metaQuest, itemsInSet[i]);
					if (itemQuest != null)
					{
						// The same drop object is added count times, so a quest asking for 3 sets
						// gives three references to one instance for each item.
						for (int j = 0; j < metaQuest.count; j++)
						{
							itemsQuest.Add(itemQuest);
						}
					}
				}
			}
		}

		return itemsQuest;
	}

	/// <summary>
	/// Leaves out rewarded quests, missing or blocked catalog entries, and quests whose related
	/// quests have not all been rewarded. That rule is stricter than IsQuestAvailableByRelations,
	/// which also accepts Complete.
	/// </summary>
	public List<MetaQuestData> GetActiveQuests()
	{
		List<MetaQuestData> results = new List<MetaQuestData>();

		for (int i = 0; i < UserMetaQuestStorage.Get.Size(); i++)
		{
			UserMetaQuestData activeQuest = UserMetaQuestStorage.Get.ObjectAt(i);
			// is close quest
			if (activeQuest.state == (int)MetaQuestState.CompleteAndTakeReward) continue;

			MetaQuestData metaQuest = MetaQuestStorage.Get.GetQuest(activeQuest.metaQuestId);
			if (metaQuest == null) continue;

			// is block group content
			if (metaQuest.isBlockedGroupContent) continue;

			// is close relative quests
			if (!IsRelativeQuestsClosed(metaQuest)) continue;

			results.Add(metaQuest);
		}
		return results;
	}

	public List<MetaQuestData> GetActiveQuestsSorted()
	{
		List<MetaQuestData> results = GetActiveQuests();
		// List.Sort is not stable, so quests that MetaQuestSort rates equal may change order
		// between calls.
		results.Sort(new MetaQuestSort());
		return results;
	}

	/// <summary>
	/// True for a quest with no relations, and false as soon as one related quest is missing or not
	/// yet rewarded.
	/// </summary>
	public bool IsRelativeQuestsClosed(MetaQuestData metaQuest)
	{
		for (int i = 0; i < metaQuest.relations.Count; i++)
		{
			int cityQuestId = metaQuest.relations[i].relationMetaQuest;

			UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(cityQuestId);
			if (userQuest == null) return false;

			if (userQuest.state != (int)MetaQuestState.CompleteAndTakeReward) return false;
		}
		return true;
	}

	/// <summary>
	/// Moves every New record to Actual and saves each one, leaving other states untouched.
	/// </summary>
	public void UnmarkedAllQuestNewState()
	{
		for (int i = 0; i < UserMetaQuestStorage.Get.Size(); i++)
		{
			UserMetaQuestData userQuest = UserMetaQuestStorage.Get.ObjectAt(i);
			if (userQuest.state != (int)MetaQuestState.New) continue;

			userQuest.state = (int)MetaQuestState.Actual;
			UserMetaQuestStorage.Get.SaveObject(userQuest);
		}
	}

	/// <summary>
	/// Does nothing unless the record exists and is still New.
	/// </summary>
	public void SetActualStateForQuest(int questId)
	{
		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(questId);

		if (userQuest == null) return;

		if (userQuest.state != (int)MetaQuestState.New) return;

		userQuest.state = (int)MetaQuestState.Actual;
		UserMetaQuestStorage.Get.SaveObject(userQuest);
	}

	public MetaQuestState GetMetaQuestState(int questId)
	{
		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(questId);

		// None is returned for quests the player does not have.
		if (userQuest == null) return MetaQuestState.None;

		return (MetaQuestState)userQuest.state;
	}

	/// <summary>
	/// Synchronises the level copy with user data before checking for new quests.
	/// </summary>
	public void CheckAllMetaQuestState()
	{
		MetaQuestLevelController.Get.SynchronizeLevelChangeWithUserData();
		CheckAddNewUserQuest();
	}

	public bool IsMetaQuestActive(int metaQuestId)
	{
		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(metaQuestId);

		if (userQuest == null) return false;

		return userQuest.IsQuestActive();
	}

	public bool IsMetaQuestComplete(int metaQuestId)
	{
		UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(metaQuestId);

		if (userQuest == null) return false;

		return userQuest.IsQuestComplete();
	}
}

/// <summary>
/// Sorts Complete quests first, then PvP quests before other quests, and treats everything else as
/// equal. Each comparison reads both states from storage through the singleton.
/// </summary>
public class MetaQuestSort : IComparer<MetaQuestData>
{
	public int Compare(MetaQuestData x, MetaQuestData y)
	{
		MetaQuestState state_x = PlayerMetaQuest.Get.GetMetaQuestState(x.id);
		MetaQuestState state_y = PlayerMetaQuest.Get.GetMetaQuestState(y.id);

		if (state_x == MetaQuestState.Complete && state_y != MetaQuestState.Complete)
			return -1;

		if (state_x != MetaQuestState.Complete && state_y == MetaQuestState.Complete)
			return 1;

		// quest pvp
		if (x.isPvp() && !y.isPvp())
			return -1;

		if (!x.isPvp() && y.isPvp())
			return 1;

		return 0;
	}
}
