using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using evbenia.network;

namespace player
{
	/// <summary>
	/// The player's side of the locations: starting and leaving a level, the quest rolled for each
	/// location, the time locks after a contract, and the searches that send the player to a
	/// location on the map. The rolled quest and the lock end of each location are kept in the
	/// user settings.
	/// </summary>
	public class PlayerLocation
	{
		public enum SearchCondition
		{
			None = 0,
			IgnoreLockByMana = 1
		}

		private const string KEY_ROLL_QUEST = "location_roll_quest_";
		private const string KEY_LOCK_END = "location_lock_end_";

		private static PlayerLocation _instance;

		public static PlayerLocation instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerLocation();
				}
				return _instance;
			}
		}

		private bool _isLocationStarted;

		#region start and stop

		/// <summary>
		/// Starts the level of a location; the maze is built by MazeGenerator, which reports its
		/// progress through RunLoadingInfo.
		/// </summary>
		public bool StartLocation(int locationId, int levelId, int randomPartId, List<RoomAbilitiesData> roomAbilities, int questId)
		{
			MazeGenerator maze = MazeGenerator.Get;

			if (maze == null || levelId <= 0)
			{
				Debug.LogWarning(string.Format("PlayerLocation|StartLocation: can't start level {0} of location {1}", levelId, locationId));
				return false;
			}

			PlayerLevelInfo.Get.CurrentLocationId = locationId;

			if (questId > 0)
			{
				PlayerQuest.Instance.SetLocationQuestData(locationId, new Pair<int, int>(levelId, questId));
			}

			_isLocationStarted = true;

			maze.StartCoroutine(maze.MakeMazeFromDeploy(levelId, roomAbilities, randomPartId));

			return true;
		}

		/// <summary>
		/// Starts a level by its id alone (the intro level, a level's "next level" door).
		/// </summary>
		public bool StartLocation(int levelId, int randomPartId)
		{
			LocationData location = GetLocationByLevel(levelId);
			int locationId = location == null ? 0 : location.id;

			QuestData quest = location == null ? null : location.getLevelQuest(levelId, true);
			int questId = quest == null ? 0 : quest.id;

			List<RoomAbilitiesData> abilities = RoomAbilitiesStorage.Get.GetRoomAbilities(locationId, Player.Get.GetUserLevel());

			return StartLocation(locationId, levelId, randomPartId, abilities, questId);
		}

		public void StartLocationByCheat(int locationId, int questLevelId)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);

			if (location == null)
			{
				Debug.LogWarning("PlayerLocation|StartLocationByCheat: no location " + locationId);
				return;
			}

			int levelId = questLevelId > 0 ? questLevelId : LocationLauncher.instance.GetLevelForLocation(location);
			QuestData quest = location.getLevelQuest(levelId, true);
			int questId = quest == null ? 0 : quest.id;

			WindowManager.Get.HideAllWindow();
			ScreenManager.Get.HideActiveScreen();
			// A locked location holds no quest entry until one is rolled.
			PlayerQuest.Instance.RollLocationQuestIfNeed(locationId);

			StartLocation(locationId, levelId, 0, RoomAbilitiesStorage.Get.GetRoomAbilities(locationId, Player.Get.GetUserLevel()), questId);
		}

		/// <summary>
		/// A location is entered unless time locked or short of its enter needs; too little energy
		/// opens the energy shop.
		/// </summary>
		public bool CheckStartLocation(int locationId, bool showWindow)
		{
			if (IsLocationLockedByTime(locationId))
			{
				return false;
			}

			List<Need> needs = LocationsStorage.Get.getLocation(locationId).EnterLocationNeeds;

			for (int i = 0; i < needs.Count; i++)
			{
				if (needs[i].Sid == "ENERGY" && PlayerSkills.Get.Energy < needs[i].Value)
				{
					MiniShop.Show(2);
					return false;
				}

				if (needs[i].Type == Need.NeedsType.NeedArtikul && !Need.CheckNeed(needs[i].Type, needs[i].Id, needs[i].Value))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Takes what a started location costs (its escape needs): the energy and the base items.
		/// </summary>
		public void PickUpEnterLocationNeeds(int locationId)
		{
			List<Need> needs = LocationsStorage.Get.getLocation(locationId).EscapeLocationNeeds;

			for (int i = 0; i < needs.Count; i++)
			{
				if (needs[i].Sid == "ENERGY")
				{
					PlayerSkills.Get.Energy -= needs[i].Value;
					LevelState.EnergyEnterLevel = needs[i].Value;
				}
				else if (needs[i].Type == Need.NeedsType.NeedArtikul)
				{
					PlayerInventory.Get.RemoveArtikul(needs[i].Id, needs[i].Value);
				}
			}
		}

		public void CancelLocation()
		{
			_isLocationStarted = false;
			EventManager.Get.FireEvent(EngineEvent.LEAVE_RUN);
			EventManager.Get.CommitSyncEvents();
		}

		public void ForcedStop()
		{
			if (!_isLocationStarted)
			{
				return;
			}

			_isLocationStarted = false;

			if (MazeGenerator.Get != null)
			{
				MazeGenerator.Get.StopAllCoroutines();
			}
		}

		/// <summary>
		/// Pays the run's gold and experience (pools, pickups, star and gear bonuses) and returns them.
		/// </summary>
		public CommandResult ApplyMoneyAndExirienceForComplete()
		{
			CommandResult result = new CommandResult(0);
			result.changeMoney(1, GoldDropManager.Get.GetFinalGold());
			result.changeSkill("EXP", ExperienceDropController.Get.GetFinalExperience(), true);
			result.apply(CommandResult.defaultApplyParams);
			return result;
		}

		/// <summary>
		/// The location's bonus joins the items gathered in the run, once per run.
		/// </summary>
		public void ReceiveLocationBonusItems(int locationId)
		{
			_isLocationStarted = false;
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			if (location != null)
			{
				RunModeBonusManager.Get.SaveLocationBonus(BonusesStorage.Get.run(location.bonusId));
			}
		}

		#endregion

		#region rolled quests

		public int GetRollQuest(int locationId)
		{
			return UserSettingsStorage.Get.getInt(KEY_ROLL_QUEST + locationId);
		}

		public void SaveRollQuest(int locationId, int questId)
		{
			UserSettingsStorage.Get.setInt(KEY_ROLL_QUEST + locationId, questId);
		}

		/// <summary>
		/// True for the quest rolled last, so a reroll does not give it again.
		/// </summary>
		public bool isQuestLastRoll(int locationId, int questId)
		{
			return questId > 0 && GetRollQuest(locationId) == questId;
		}

		public List<int> GetActiveQuests()
		{
			List<int> quests = new List<int>();

			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				LocationData location = LocationsStorage.Get.ObjectAt(i);

				int questId = PlayerQuest.Instance.GetForcingQuestData(location.id).Second;

				if (questId > 0 && !quests.Contains(questId))
				{
					quests.Add(questId);
				}
			}

			return quests;
		}

		#endregion

		#region time locks

		public bool IsLocationLockedByTime(int locationId)
		{
			return UserSettingsStorage.Get.getLong(KEY_LOCK_END + locationId) > GameInfo.Get.systemTime;
		}

		public void SaveTimeEndLockedLocation(int locationId, double timeEnd)
		{
			UserSettingsStorage.Get.setLong(KEY_LOCK_END + locationId, (long)timeEnd);
		}

		/// <summary>
		/// A finished contract (not a story quest) with a lock time closes its location for that
		/// many seconds.
		/// </summary>
		public void CheckStartLockedLocation(int locationId, int questId)
		{
			QuestData quest = QuestsStorage.Get.getQuest(questId);

			if (quest == null || quest.ltime <= 0 || PlayerQuest.Instance.IsQuestHistory(questId))
			{
				return;
			}

			SaveTimeEndLockedLocation(locationId, GameInfo.Get.systemTime + quest.ltime);
		}

		public string GetTimeBeforeUnlockLocation(int locationId, out double secondsToUnlock)
		{
			secondsToUnlock = Math.Max(0d, UserSettingsStorage.Get.getLong(KEY_LOCK_END + locationId) - GameInfo.Get.systemTime);

			TimeSpan time = TimeSpan.FromSeconds(secondsToUnlock);

			return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}

		#endregion

		#region location data

		public string GetLocationTitile(int locationId)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			return location == null ? string.Empty : location.title;
		}

		public int GetLevelMasterLocation(int locationId)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			return location == null ? 1 : location.GetMasterLevel();
		}

		public LocationMLData GetMasterLevelForLocation(int locationId, int masterLevel)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			return location == null ? null : location.getML(masterLevel, 0);
		}

		public int GetArtikulForMasterLevel(int locationId, int masterLevel)
		{
			LocationMLData data = GetMasterLevelForLocation(locationId, masterLevel);
			return data == null ? 0 : data.needArtikulId;
		}

		/// <summary>
		/// Locations cost no mana of their own; quests set their price.
		/// </summary>
		public int GetNeedManaLocation(int locationId)
		{
			return 0;
		}

		public int GetCountRealMoneyForUnlockLocation(int locationId)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			return location == null ? 0 : location.openPrice;
		}

		public QuestCharacterData GetNpcData(int locationId)
		{
			LocationData location = LocationsStorage.Get.getLocation(locationId);
			return location == null ? null : QuestCharacterStorage.Get.getCharacter(location.npcId);
		}

		public string GetNpcReplic(int locationId)
		{
			int questId = PlayerQuest.Instance.GetForcingQuestData(locationId).Second;
			return questId > 0 ? PlayerQuest.Instance.GetQuestStartReplic(questId) : string.Empty;
		}

		/// <summary>
		/// The conditions of the quest rolled for the location.
		/// </summary>
		public List<QuestConditionData> GetConditionForOpenLocation(int locationId)
		{
			List<QuestConditionData> conditions = new List<QuestConditionData>();

			int questId = PlayerQuest.Instance.GetForcingQuestData(locationId).Second;
			QuestData quest = questId > 0 ? QuestsStorage.Get.getQuest(questId) : null;

			if (quest != null && quest.conditionsList != null)
			{
				conditions.AddRange(quest.conditionsList);
			}

			return conditions;
		}

		#endregion

		#region searches

		public int GetLocationIdQuest(int questId)
		{
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				int locationId = LocationsStorage.Get.ObjectAt(i).GetLocationIdByQuest(questId);

				if (locationId != -1)
				{
					return locationId;
				}
			}

			return -1;
		}

		/// <summary>
		/// The first open location whose rolled quest is a contract; 0 when there is none.
		/// </summary>
		public int GetLocationIdWithContract(SearchCondition condition)
		{
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				LocationData location = LocationsStorage.Get.ObjectAt(i);

				if (location.IsDisabled() || !location.IsOpened() || IsLocationLockedByTime(location.id))
				{
					continue;
				}

				int questId = PlayerQuest.Instance.GetForcingQuestData(location.id).Second;

				if (questId <= 0 || !PlayerQuest.Instance.IsQuestNormal(questId))
				{
					continue;
				}

				if (condition != SearchCondition.IgnoreLockByMana && !PlayerQuest.Instance.CheckNeedMana(questId, location.id))
				{
					continue;
				}

				return location.id;
			}

			return 0;
		}

		/// <summary>
		/// The location of the story quest, or else one with a contract.
		/// </summary>
		public int GetLocationIdForSmh()
		{
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				LocationData location = LocationsStorage.Get.ObjectAt(i);

				int questId = PlayerQuest.Instance.GetForcingQuestData(location.id).Second;

				if (questId > 0 && PlayerQuest.Instance.IsQuestHistory(questId))
				{
					return location.id;
				}
			}

			return GetLocationIdWithContract(SearchCondition.None);
		}

		/// <summary>
		/// An open location whose rolled quest rewards the artikul; 0 when there is none.
		/// </summary>
		public int GetLocationIdWithArtikulId(int artikulId)
		{
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				LocationData location = LocationsStorage.Get.ObjectAt(i);

				if (location.IsDisabled() || !location.IsOpened())
				{
					continue;
				}

				int questId = PlayerQuest.Instance.GetForcingQuestData(location.id).Second;

				if (questId <= 0)
				{
					continue;
				}

				List<BonusItemData> rewards = PlayerQuest.Instance.GetRewardArtikulsList(questId);

				if (rewards == null)
				{
					continue;
				}

				for (int j = 0; j < rewards.Count; j++)
				{
					if (rewards[j].GetArtikulId() == artikulId)
					{
						return location.id;
					}
				}
			}

			return 0;
		}

		public int GetLocationIdForSearchCollectionItem(int artikulId)
		{
			return GetLocationIdWithArtikulId(artikulId);
		}

		public string GetLocationNameByArtikulId(int artikulId)
		{
			return GetLocationTitile(GetLocationIdWithArtikulId(artikulId));
		}

		public string GetLocationNameByPrerquisit(ArtikulData artikulData)
		{
			return artikulData == null ? string.Empty : GetLocationNameByArtikulId(artikulData.id);
		}

		public string GetLocationNameByCollectionPrereq(ArtikulData artikulData)
		{
			return artikulData == null ? string.Empty : GetLocationNameByArtikulId(artikulData.id);
		}

		/// <summary>
		/// Closes the windows and flies the map to the location, with a hint arrow and text.
		/// </summary>
		public void GoToLocation(int locationId, string text = null)
		{
			if (locationId <= 0)
			{
				return;
			}

			WindowManager.Get.HideAllWindow();

			if (GlobalMap.Get != null)
			{
				GlobalMap.Get.MoveToLocation(locationId, true, false, text);
			}
		}

		#endregion

		private LocationData GetLocationByLevel(int levelId)
		{
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				LocationData location = LocationsStorage.Get.ObjectAt(i);

				for (int j = 0; j < location.questLevelList.Count; j++)
				{
					if (location.questLevelList[j].runLvlId == levelId)
					{
						return location;
					}
				}

				if (location.GetLocationLevelById(levelId) != null)
				{
					return location;
				}
			}

			return null;
		}
	}
}
