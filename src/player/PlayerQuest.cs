/*
 * Keeps each unlocked location's currently rolled level and quest in the locationQuests map, and
 * answers questions about quests by combining the static quest tables (QuestsStorage, goals,
 * conditions, bonuses) with the player's saved progress (UserQuestStorage, UserQuestGoalStorage,
 * UserLocationsStorage). Rolling goes through GetLevelAndQuest, which either honors a quest
 * already saved in PlayerLocation or asks LocationLauncher for a new level, then reads the quest
 * that launcher rolled, and writes the result back to PlayerLocation. RollLocationQuest adds
 * bookkeeping around that roll: it remembers a normal quest displaced by a story quest, clears a
 * time lock, and fires ROLL_QUEST_UPDATE. Other members compute rewards, goal counters, contract
 * counts, entry conditions and mana costs. QuestPanelSort orders location and quest pairs for a
 * panel.
 */
using System;
using System.Collections.Generic;
using evbenia;
using UnityEngine;
using evbenia.network;
using evbenia.ui;

namespace player
{
    public class PlayerQuest
    {
        /// <summary>
        /// Backing field for the lazily created single instance; Instance creates it on the first
        /// read and returns the same object afterwards.
        /// </summary>
        private static PlayerQuest _instance;
        public static PlayerQuest Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new PlayerQuest();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Keyed by location id; First holds the rolled level id and Second the rolled quest id,
        /// with -1 in either meaning none was found. Rebuilt by RollAllLocationQuest and updated
        /// per location by RollLocationQuest and SetLocationQuestData.
        /// </summary>
        private Dictionary<int, Pair<int, int>> locationQuests = new Dictionary<int, Pair<int, int>>();

        public QuestData GetQuestData(int questId)
        {
            // Every static quest lookup in this class goes through QuestsStorage by id; a null
            // result means the id is unknown.
            return QuestsStorage.Get.getQuest(questId);
        }

        public string GetQuestFinalReplic(int questId)
        {
            // Returns the localized closing line, or an empty string when the quest id is unknown,
            // so callers can show the result without a null check.
            QuestData qData = GetQuestData(questId);
            if (qData == null)
            {
                return string.Empty;
            }
            return LocalizationStorage.text(qData.finReplic);
        }

        public string GetQuestStartReplic(int questId)
        {
            // Same pattern as the closing line, but for the localized opening line.
            QuestData qData = GetQuestData(questId);
            if (qData == null)
            {
                return string.Empty;
            }
            return LocalizationStorage.text(qData.startReplic);
        }

        public string GetQuestStartLockedReplic(int questId)
        {
            // Localized text taken from startReplicCondition, with an empty string for an unknown
            // quest.
            QuestData qData = GetQuestData(questId);
            if (qData == null)
            {
                return string.Empty;
            }
            return LocalizationStorage.text(qData.startReplicCondition);
        }

        public List<QuestGoalData> GetQuestGoals(int questId)
        {
            // Returns the quest's own goal list rather than a copy, or null when the quest id is
            // unknown.
            QuestData qData = GetQuestData(questId);
            if (qData == null)
            {
                return null;
            }
            return qData.goalsList;
        }

        public QuestGoalData GetQuestGoalData(int questId, int goalId)
        {
            List<QuestGoalData> goals = GetQuestGoals(questId);
            // Linear search by goal id; the first goal with a matching id wins and null is
            // returned when none matches.
            for (int i = 0;i < goals.Count;i++)
            {
                QuestGoalData goal = goals[i];
                if (goal.id == goalId)
                {
                    return goal;
                }
            }
            return null;
        }

        /// <summary>
        /// Получить имя npc, выдавшего квест
        /// </summary>
        public string GetQuestNpcName(int questId)
        {
            // Resolves the title in two steps, quest to npcId and then npcId to a character
            // record, and returns an empty string if either lookup fails.
            QuestData qData = GetQuestData(questId);
            if (qData == null)
            {
                return string.Empty;
            }
            QuestCharacterData character = QuestCharacterStorage.Get.getCharacter(qData.npcId);
            if (character == null)
            {
                return string.Empty;
            }
            return LocalizationStorage.text(character.title);
        }

        public void FinalUserQuest(int questId)
        {
            // Does nothing when the player has no record for this quest.
            UserQuestData userQuest = UserQuestStorage.Get.getUserQuest(questId);
            if (userQuest == null)
            {
                return;
            }

            // Only HISTORY and SIDE quests ask the storage to restore something on finishing;
            // every other type passes false.
            bool needRecoverQuest = (userQuest.type == QuestData.HISTORY) || (userQuest.type == QuestData.SIDE);
            UserQuestStorage.Get.FinUserQuest(userQuest, needRecoverQuest);
        }

        public bool IsQuestAvailablePlayer(int questId)
        {
            // True when the player holds the quest and its status is anything other than 3, the
            // same status value that IsQuestComplete tests for.
            UserQuestData userQuest = UserQuestStorage.Get.getUserQuest(questId);
            if (userQuest == null)
            {
                return false;
            }
            if (userQuest.status == 3)
            {
                return false;
            }

            return true;
        }

        public bool IsQuestHistory(int questId)
        {
            // IsQuestHistory, IsQuestSide and IsQuestNormal all read the type from the player's
            // own quest record, so each returns false for a quest the player has not been given,
            // whatever its static type.
            UserQuestData data = UserQuestStorage.Get.getUserQuest(questId);
            if (data == null)
            {
                return false;
            }
            return data.type == QuestData.HISTORY;
        }

        public bool IsQuestSide(int questId)
        {
            UserQuestData data = UserQuestStorage.Get.getUserQuest(questId);
            if (data == null)
            {
                return false;
            }
            return data.type == QuestData.SIDE;
        }

        public bool IsQuestNormal(int questId)
        {
            UserQuestData data = UserQuestStorage.Get.getUserQuest(questId);
            if (data == null)
            {
                return false;
            }
            // A quest counts as normal when its type is BATTLE.
            return data.type == QuestData.BATTLE;
        }

        public bool IsQuestHeroic(int questId)
        {
            // Unlike the type checks above, this reads the static quest, so it works for quests
            // the player does not hold. HISTORY quests are never heroic; any other quest is heroic
            // when its difficulty equals 1.
            QuestData data = QuestsStorage.Get.getQuest(questId);
            if (data == null)
            {
                return false;
            }
            if (data.type == QuestData.HISTORY)
            {
                return false;
            }
            return data.difficulty == 1;
        }

        public int GetQuestWeight(int questId)
        {
            // Returns 0 for an unknown quest.
            QuestData data = GetQuestData(questId);
            if (data == null)
            {
                return 0;
            }

            return data.weight;
        }

        /// <summary>
        /// Обновляем выпавшие задания для всех локаций
        /// </summary>
        public void RollAllLocationQuest()
        {
            // The map is emptied first, so locations that have become locked drop out of it rather
            // than keeping stale entries.
            locationQuests.Clear();
            for (int i = 0; i < LocationsStorage.Get.Size(); i++)
            {
                LocationData location = LocationsStorage.Get.ObjectAt(i);
                // Locked locations get no entry at all, and later lookups for them fall back to
                // the empty Pair returned by GetForcingQuestData.
                if (location.IsLocked())
                {
                    continue;
                }
                // After Clear this branch is reached only when two locations share an id, in which
                // case the later one overwrites the earlier.
                if (locationQuests.ContainsKey(location.id))
                {
                    // isStart is true here, so a quest already saved for the location in
                    // PlayerLocation is kept instead of rolled anew, and the contract count
                    // snapshot is not taken.
                    locationQuests[location.id] = GetLevelAndQuest(location, true);
                }
                else
                {
                    locationQuests.Add(location.id, GetLevelAndQuest(location, true));
                }
            }
        }

        /// <summary>
        /// Рулит и возвращает уровень и задание для локации
        /// </summary>
        private Pair<int, int> GetLevelAndQuest(LocationData location, bool isStart = false)
        {
            // Builds the level and quest pair for one location and saves the quest id back to
            // PlayerLocation so that a later start-up roll reproduces it.
            Pair<int, int> result = new Pair<int, int>();

            int forcedQuestId = PlayerLocation.instance.GetRollQuest(location.id);
            // A saved quest is honored only on start-up rolls; a normal reroll always asks
            // LocationLauncher even if a quest was saved.
            bool isQuestForcued = isStart && forcedQuestId > 0;
            if (isQuestForcued)
            {
                // For a saved quest the level is looked up from the quest, so the pair stays
                // consistent with what was played before.
                result.First = location.GetLevelIdByQuest(forcedQuestId, location.id);
            }
            else
            {
                // GetLevelForLocation must run before LastRollQuestId is read below, since the
                // quest id is taken from the launcher's last roll.
                result.First =  LocationLauncher.instance.GetLevelForLocation(location);
            }

            QuestData tmpQuest = null;
            // A level of -1 means no level was found; the quest lookup is then skipped and the
            // quest id becomes -1 as well.
            if (result.First != -1)
            {
                int questId;
                if (isQuestForcued)
                {
                    questId = forcedQuestId;
                } 
                else
                {
                    questId = LocationLauncher.instance.LastRollQuestId;   
                }
                // The id is passed through QuestsStorage so that an id with no static quest also
                // ends up as -1 rather than being kept.
                tmpQuest = QuestsStorage.Get.getQuest(questId);
            }
            if (tmpQuest == null)
            {
                result.Second = -1;
            }
            else
            {
                result.Second = tmpQuest.id;

                // Only a fresh roll starts a new contract count; a restored quest keeps the
                // snapshot taken when it was first rolled.
                if (!isStart)
                {
                    SaveStartContractsCount(tmpQuest.id);
                }
            }

            // Runs in every case, including -1, so PlayerLocation always holds what the map holds
            // for this location.
            PlayerLocation.instance.SaveRollQuest(location.id, result.Second);

            return result;
        }

        /// <summary>
        /// Проверяем нужно ли разлочить локацию, тк квест сбросили на исторический
        /// </summary>
        private void CheckUnlockLocationByTimeForStoryQuest(int locationId, int questId)
        {
            // Acts only when the location is currently locked by time and the newly rolled quest
            // is a story quest.
            if (!PlayerLocation.instance.IsLocationLockedByTime(locationId))
            {
                return;
            }

            if (!IsQuestHistory(questId))
            {
                return;
            }

            // Writing an end time of 0 ends the time lock; the map buttons are refreshed only when
            // a GlobalMap instance exists.
            PlayerLocation.instance.SaveTimeEndLockedLocation(locationId, 0d);
            if (GlobalMap.Get != null)
            {
                GlobalMap.Get.UpdateLocationButtons();
            }
        }

        private void CheckSaveLastNormalQuest(int locationId, int newQuestId, int lastQuestId)
        {
            // Запоминаем последний выпавший обычный квест
            if (!IsQuestHistory(newQuestId))
            {
                return;
            }

            if (!IsQuestNormal(lastQuestId))
            {
                return;
            }

            // Without a saved user location there is nowhere to keep the value, so nothing is
            // stored.
            UserLocationData userLocation = UserLocationsStorage.Get.getLocation(locationId);
            if (userLocation == null)
            {
                return;
            }
            userLocation.LastNormalQuest = lastQuestId;
            UserLocationsStorage.Get.SaveObject(userLocation);
        }

        public void RollOrRecoverQuestInLocation(int completeQuestId, int locationId)
        {
            // Recovery is needed only when the finished quest is a story quest and a normal quest
            // was remembered for this location; a stored 0 means nothing to restore.
            UserLocationData userLocation = UserLocationsStorage.Get.getLocation(locationId);
            bool needRecoverFromHistory = IsQuestHistory(completeQuestId) && userLocation != null && userLocation.LastNormalQuest != 0;

            if (needRecoverFromHistory)
            {
                // Необходимо востановить последний выпавший квест
                PlayerLocation.instance.SaveRollQuest(locationId, userLocation.LastNormalQuest);
            }

            // When recovery is not needed this is an ordinary reroll through LocationLauncher.
            RollLocationQuest(locationId, needRecoverFromHistory);
        }

        public void RollLocationQuest(int locationId, bool needRecoverQuest = false)
        {
            // Unknown location ids are ignored and no event is fired.
            LocationData location = LocationsStorage.Get.getLocation(locationId);
            if (location == null)
            {
                return;
            }

            // A placeholder entry is created first so that the previous quest can be read below
            // even for a location rolled for the first time.
            if (!locationQuests.ContainsKey(locationId))
            {
                locationQuests.Add(locationId, new Pair<int, int>());
            }
            // Flags the location so its display plays the roll animation.
            location.needRollAnimation = true;

            // The previous quest id has to be read before the entry is replaced, because
            // CheckSaveLastNormalQuest compares the old and new quests.
            int lastQuest = locationQuests[locationId].Second;
            locationQuests[locationId] = GetLevelAndQuest(location, needRecoverQuest);

            int resultQuest = locationQuests[locationId].Second;
            CheckSaveLastNormalQuest(locationId, resultQuest, lastQuest);

            // A story quest may clear a time lock, which is why this check runs after the new
            // quest is known.
            CheckUnlockLocationByTimeForStoryQuest(locationId, resultQuest);

            // The event carries the new quest id, which can be -1 when nothing was rolled; the
            // commit makes listeners handle it synchronously.
            EventData e = new EventData(null);
            e.Data = resultQuest;
            EventManager.Get.FireEvent(EngineEvent.ROLL_QUEST_UPDATE, e);
            EventManager.Get.CommitSyncEvents();
        }

        public void RollLocationQuestIfNeed(int locationId)
        {
            // Rolls only when the location has no positive quest id, either because the entry is
            // missing or because the last roll gave -1.
            Pair<int, int> forcingData = GetForcingQuestData(locationId);
            int quest = forcingData.Second;
            if (quest <= 0)
            {
                RollLocationQuest(locationId);
            }
        }

        public void SetLocationQuestData(int locationId, Pair<int, int> questAndLevel)
        {
            // Only replaces existing entries; an id not already in the map is ignored, so this
            // cannot add new locations.
            if (!locationQuests.ContainsKey(locationId))
            {
                return;
            }
            locationQuests[locationId] = questAndLevel;
        }

        /// <summary>
        /// Возвращаем принудительный квест для локации
        /// </summary>
        public Pair<int, int> GetForcingQuestData(int locationId)
        {
            // A missing location yields a new empty Pair instead of null, so callers can read
            // First and Second directly.
            if (!locationQuests.ContainsKey(locationId))
            {
                return new Pair<int, int>();
            }
            return locationQuests[locationId];
        }

        public QuestData GetForcingQuestForLocation(int locationId, int levelId)
        {
            // Returns the rolled quest only when the caller asks about the same level that was
            // rolled for the location; any other level gets null.
            Pair<int, int> forcingData = GetForcingQuestData(locationId);
            if (forcingData.First != levelId)
            {
                return null;
            }

            int forcingQuestId = forcingData.Second;
            QuestData forcingQuest = QuestsStorage.Get.getQuest(forcingQuestId);
            if (forcingQuest == null)
            {
                return null;
            }
            return forcingQuest;
        }

        public List<QuestGoalEventsData> GetEventsByType(int goalId, MissionEvents.MissionEventType typeEvent)
        {
            // Filters the goal's events by their After field, returning a new list; null comes
            // back only when the storage has no event list for the goal.
            List<QuestGoalEventsData> events = QuestGoalEventsStorage.Get.GetQuestEvents(goalId);
            if (events == null)
            {
                return null;
            }
            List<QuestGoalEventsData> result = new List<QuestGoalEventsData>();
            for (int i = 0;i < events.Count;i++)
            {
                QuestGoalEventsData data = events[i];
                if (data.After == (int)typeEvent)
                {
                    result.Add(data);
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает главную цель квеста.
        /// Доп. цели не возвращаются.
        /// </summary>
        public QuestGoalData GetMainGoalFromQuest(int questId)
        {
            // Returns the first goal marked as main; when none is marked it falls back to the
            // first goal, and returns null for an unknown quest or an empty goal list.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return null;
            }
            if (quest.goalsList.Count == 0)
            {
                return null;
            }
            for (int i = 0;i < quest.goalsList.Count;i++)
            {
                QuestGoalData goal = quest.goalsList[i];
                if (goal.IsMainGoal())
                {
                    return goal;
                }
            }
            return quest.goalsList[0];
        }

        public bool IsShowStatusInMission(int goalId)
        {
            // Defaults to showing the status when either the player's goal record or its static
            // goal is missing.
            UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goalId);
            if (userGoal == null)
            {
                return true;
            }
            QuestGoalData goal = userGoal.getGoal();
            if (goal == null)
            {
                return true;
            }
            return goal.IsShowStatusInMission();
        }

        /// <summary>
        /// Возвращает конечную цель квеста (выйти с локации).
        /// Если конечная цель не задана, то возвращает первую цель.
        /// Если цели не заданы, возвращает null.
        /// </summary>
        public QuestGoalData GetExitGoalFromQuest(int questId)
        {
            // Scans for the first goal of type EXIT_FROM_LOCATION, falling back to the first goal
            // in the list.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return null;
            }
            if (quest.goalsList.Count == 0)
            {
                return null;
            }
            for (int i = 0;i < quest.goalsList.Count;i++)
            {
                QuestGoalData goal = quest.goalsList[i];
                if (goal.GetGoalType() == (int)QuestGoalType.EXIT_FROM_LOCATION)
                {
                    return goal;
                }
            }
            return quest.goalsList[0];
        }

        /// <summary>
        /// Считает кол-во очков для цели квеста.
        /// Учитывает тип счетчика.
        /// </summary>
        public int GetCountPointForQuestGoal(QuestGoalData questGoal)
        {
            // Starts from the goal's target counter, which for normal quests is the rolled value.
            if (questGoal == null)
            {
                return 0;
            }

            int countPoints = GetCurrentCounterForQuestGoal(questGoal);
            // The counter is returned as is when the goal is marked absolute or is not a
            // percentage; otherwise absCounter selects which resource the percentage applies to.
            if ((questGoal.absCounter == (int)MissionCollectPointRelativeType.Abs) || !questGoal.IsCounterInPercent())
            {
                return countPoints;
            }

            return GetRelativeCountPoint(questGoal.absCounter, countPoints);
        }

        // Getting points in relative form, based on limits
        private int GetRelativeCountPoint(int type, int count)
        {
            // Converts a percentage of a resource maximum into a count of units, using integer
            // division at both steps. Example for mana: maximum 200 and count 50 give 200 * 50 /
            // 100 = 100, and with ManaCost 20 the result is 5. A type not listed below returns 0.
            int countPoints = 0;
            switch ((MissionCollectPointRelativeType)type)
            {
                case MissionCollectPointRelativeType.AbsMana:
                    // The maximum is taken with equipped artifacts applied and then truncated to
                    // int.
                    int Max_Mana = (int)PlayerSkills.Get.GetSkillByEquipedArtifacts("MANA_MAX");
                    countPoints = (Max_Mana * count) / 100;
                    return countPoints/ PlayerLevelInfo.Get.ManaCost;

                case MissionCollectPointRelativeType.AbsRage:
                    int Max_Rage = (int)PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_RAGE");
                    countPoints = (Max_Rage * count) / 100;
                    return countPoints / PlayerLevelInfo.Get.RageCost;

                case MissionCollectPointRelativeType.AbsHp:
                    // Health uses the player's level maximum directly rather than a skill value.
                    countPoints = (PlayerLevelInfo.Get.HitPointMax * count) / 100;
                    return countPoints / PlayerLevelInfo.Get.HealthCost;
            }

            return countPoints;
        }
        

        public bool IsQuestComplete(int id)
        {
            // Status 3 is the only value counted here; a missing record counts as not complete.
            UserQuestData uQuest = UserQuestStorage.Get.getUserQuest(id);
            if (uQuest == null)
            {
                return false;
            }
            return uQuest.status == 3;
        }

        public bool IsFirstStoryQuestComplete()
        {
            // The first story quest id comes from settings and is tested with the same status rule
            // as IsQuestComplete.
            int firstId = SettingsStorage.Get.getInt(SETTING.FIRST_STORY_QUEST_ID);
            UserQuestData uQuest = UserQuestStorage.Get.getUserQuest(firstId);
            if (uQuest == null)
            {
                return false;
            }
            return uQuest.status == 3;
        }
        
        /// <summary>
        /// Возвращает список наград, которые дает квест.
        /// </summary>
        public List<BonusItemData> GetRewardArtikulsList(int questId)
        {
            // Builds a display list from goals; for item-type goals an artifact entry is made from
            // whichever value field holds the artikul id for that goal type.
            List<QuestGoalData> questGoals = GetQuestGoals(questId);
            List<BonusItemData> rewardList = new List<BonusItemData>();
            for (int i = 0;i < questGoals.Count;i++)
            {
                int goalType = questGoals[i].GetGoalType();
                if ((goalType == (int)QuestGoalType.ARTIFACT) || (goalType == (int)QuestGoalType.FIND_ARTIKUL))
                {
                    BonusItemData item = new BonusItemData();
                    item.type = "ARTIFACT";
                    // ARTIFACT and FIND_ARTIKUL goals keep the artikul id in value1; the entry is
                    // added without checking that the artikul exists.
                    item.field = questGoals[i].value1.ToString();
                    rewardList.Add(item);
                }
                else if (goalType == (int)QuestGoalType.DESTROY_GAME_OBJECT)
                {
                    BonusItemData item = new BonusItemData();
                    item.type = "ARTIFACT";
                    item.field = questGoals[i].value3.ToString();

                    // For DESTROY_GAME_OBJECT the id comes from value3, and the entry is added
                    // only when ArtikulsStorage knows that artikul.
                    if (ArtikulsStorage.Get.artikul(item.GetArtikulId()) != null)
                    {
                        rewardList.Add(item);
                    }
                }
                else if (goalType == (int)QuestGoalType.FIND_ARTIKUL_FOR_TYPED_ENEMY)
                {
                    BonusItemData item = new BonusItemData();
                    item.type = "ARTIFACT";
                    // For FIND_ARTIKUL_FOR_TYPED_ENEMY the id comes from value5.
                    item.field = questGoals[i].value5.ToString();
                    rewardList.Add(item);
                }
                else
                {
                    // Any other goal type contributes through its bonus, and only when bonusId is
                    // positive.
                    if (questGoals[i].bonusId <= 0)
                    {
                        continue;
                    }
                    List<BonusItemData> items = BonusesStorage.Get.GetBonusItems(questGoals[i].bonusId);
                    for (int j = 0; j < items.Count; j++)
                    {
                        // Only ARTIFACT, SKILL and MONEY bonus items are shown; other bonus item
                        // types are left out of the list.
                        if (items[j].type == "ARTIFACT" ||
                            items[j].type == "SKILL" ||
                            items[j].type == "MONEY")
                        {
                            rewardList.Add(items[j]);
                        }
                    }
                }
            }
            return rewardList;
        }
        
        /// <summary>
        /// Выдать бонус за выполнения цели для квеста.
        /// </summary>
        public CommandResult GetBonusForQuestGoal(QuestGoalData questGoalData)
        {
            // The item amount is the goal's target counter, so a normal quest grants its rolled
            // amount. The artikul id is read from the same value field per goal type as in
            // GetRewardArtikulsList.
            QuestGoalType gType = (QuestGoalType)questGoalData.GetGoalType();
            CommandResult result = new CommandResult(0);
            int countItems = GetCurrentCounterForQuestGoal(questGoalData);
            switch (gType)
            {
                case QuestGoalType.ARTIFACT:
                case QuestGoalType.FIND_ARTIKUL:
                    result.changeArtikul(questGoalData.value1, countItems);
                    break;
                case QuestGoalType.DESTROY_GAME_OBJECT:
                    result.changeArtikul(questGoalData.value3, countItems);
                    break;
                case QuestGoalType.FIND_ARTIKUL_FOR_TYPED_ENEMY:
                    result.changeArtikul(questGoalData.value5, countItems);
                    break;
            }
            // A goal bonus is run in addition to any item change; a zero bonusId means the goal
            // has no bonus.
            if (questGoalData.bonusId != 0)
            {
                result.add(BonusesStorage.Get.run(questGoalData.bonusId));
            }
            return result;
        }

        /// <summary>
        /// Возвращает награду за все цели квеста
        /// </summary>
        public CommandResult GetRewardForCompleteQuestGoals(int questId)
        {
            // Adds up the results of every goal's reward into one CommandResult, or returns null
            // for an unknown quest.
            QuestData questData = GetQuestData(questId);
            if (questData == null)
            {
                return null;
            }
            CommandResult commandResult = new CommandResult(0);
            for (int i = 0;i < questData.goalsList.Count;i++)
            {
                QuestGoalData goalData = questData.goalsList[i];
                commandResult.add(GetBonusForQuestGoal(goalData));
            }
            return commandResult;
        }

        /// <summary>
        /// Получить опыт от квеста
        /// </summary>
        public int GetExpFromQuest(int questId)
        {
            // Reads only the EXP skill value out of the quest's bonus, without running that bonus.
            QuestData questData = GetQuestData(questId);
            if (questData == null)
            {
                return 0;
            }
            return BonusesStorage.Get.GetSkillValueFromBonus(questData.bonusId, "EXP");
        }

        /// <summary>
        /// При рулинге квеста, сохраняем курент кол-во выполненных контрактов
        /// </summary>
        private void SaveStartContractsCount(int questId)
        {
            // Stores the current number of completed contracts so
            // GetCountContractsCompletedForQuest can later count only the ones finished since this
            // roll.
            UserQuestData uQuest = UserQuestStorage.Get.getUserQuest(questId);
            if (uQuest != null)
            {
                uQuest.contractsOnStart = GetCountContractsComplete();
                UserQuestStorage.Get.SaveObject(uQuest);
            }
        }

        /// <summary>
        /// Кол-во выполненных контрактов
        /// </summary>
        public int GetCountContractsComplete()
        {
            // Sums counters of BATTLE quests the player holds, excluding quests in the group
            // tested by IsQuestInPvPGroup.
            int counter = 0;
            for(int i = 0; i < UserQuestStorage.Get.Size(); i++)
            {
                UserQuestData userQuest = UserQuestStorage.Get.ObjectAt(i);
                if (userQuest.type != QuestData.BATTLE)
                {
                    continue;
                }
                if (IsQuestInPvPGroup(userQuest.questId))
                {
                    continue;
                }
                // Negative counters are clamped to 0, so they cannot lower the total.
                counter += Mathf.Clamp(userQuest.counter, 0, int.MaxValue);
            }
            return counter;
        }

        /// <summary>
        /// Обнуляет текущие выполнения всех целей квеста
        /// </summary>
        public void ClearUserQuestGoalCounter(int questId)
        {
            // Resets counter and status for every goal of the quest that has a player record;
            // goals without one are skipped.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return;
            }
            for (int i = 0;i < quest.goalsList.Count;i++)
            {
                int goalId = quest.goalsList[i].id;
                UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goalId);
                if (userGoal == null)
                {
                    continue;
                }
                userGoal.counter = 0;
                userGoal.status = (int)UserQuestGoalData.Status.IN_PROGRESS;
                UserQuestGoalStorage.Get.SaveObject(userGoal);
            }
        }

        /// <summary>
        /// Проверяет выполнение цели
        /// </summary>
        public bool IsUserQuestGoalComplete(QuestGoalData questGoal)
        {
            // A goal without a player record is never complete.
            UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(questGoal.id);
            if (userGoal == null)
            {
                return false;
            }
            // Exit goals are always reported as not complete by this check.
            if (questGoal.GetGoalType() == (int)QuestGoalType.EXIT_FROM_LOCATION)
            {
                return false;
            }
            // An explicit SUCCESS status wins over the counter comparison.
            if (userGoal.status == (int)UserQuestGoalData.Status.SUCCESS)
            {
                return true;
            }

            // Otherwise the goal is complete once the player's counter reaches the target, e.g.
            // counter 5 against target 5 is complete, 4 is not.
            if (userGoal.counter < GetCurrentCounterForQuestGoal(questGoal))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Возвращает значение текущего счетчика цели квеста.
        /// </summary>
        public int GetValueCounterUserGoal(int goalId)
        {
            // Returns the player's progress, not the target, with 0 when no record exists.
            UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goalId);
            if (userGoal == null)
            {
                return 0;
            }
            return userGoal.counter;
        }

        public bool IsQuestDisableForGroupContent(int questId)
        {
            // Unknown quests are treated as not blocked.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return false;
            }

            return quest.isBlockedGroupContent;
        }

        /// <summary>
        /// Возвращает true - если задание не соответствует мастер левелу локации
        /// </summary>
        public bool IsQuestSkipByLocationMl(int questId, int locationId)
        {
            // Only BATTLE quests can be skipped; other types, unknown quests and locations without
            // player data are never skipped.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return false;
            }

            if (quest.type != QuestData.BATTLE)
            {
                return false;
            }

            UserLocationData userLocation = UserLocationsStorage.Get.getLocation(locationId);
            if (userLocation == null)
            {
                return false;
            }

            // A bound of 0 means that side is open. Example: needLocationMl 3 and
            // needLocationMlMax 5 skip a location at master level 2 or 6 and keep it at 3 through
            // 5.
            if (quest.needLocationMl != 0 && userLocation.masterLevel < quest.needLocationMl)
            {
                return true;
            }

            if (quest.needLocationMlMax != 0 && userLocation.masterLevel > quest.needLocationMlMax)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// При роллинге квеста, высчитает по Random от counter-counterMax
        /// </summary>
        public void CalculateCurrentCounterForQuest(int questId)
        {
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return;
            }

            // Rolls a target for every goal of the quest that has a player record and saves it in
            // currentCounter.
            for (int i = 0; i < quest.goalsList.Count; i++)
            {
                QuestGoalData goal = quest.goalsList[i];
                UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goal.id);
                if (userGoal == null)
                {
                    continue;
                }

                int currentCounter;

                // With no maximum configured, the fixed counter is used as the target.
                if (goal.counterMax == 0)
                {
                    currentCounter = goal.counter;
                }
                else
                {
                    // Unity's integer Random.Range excludes its upper bound, so counter 5 and
                    // counterMax 8 give 5, 6 or 7.
                    currentCounter = UnityEngine.Random.Range(goal.counter, goal.counterMax);
                }

                userGoal.currentCounter = currentCounter;
                UserQuestGoalStorage.Get.SaveObject(userGoal);
            }
        }

        /// <summary>
        /// Возвращает кол-во, которое сгенерено для квест гола.
        /// </summary>
        public int GetCurrentCounterForQuestGoal(QuestGoalData questGoal)
        {
            // Non-normal quests, including quests the player does not hold, use the static
            // counter; normal quests use the rolled value, or 0 when the goal has no player
            // record.
            if (!IsQuestNormal(questGoal.questId))
            {
                return questGoal.counter;
            }
            
            UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(questGoal.id);
            if (userGoal == null)
            {
                return 0;
            }
            
            return userGoal.currentCounter;
        }

        /// <summary>
        /// Обновление квестов в открытых локациях если была смена контентной группы
        /// </summary>
        public void UpdateQuestsByBlockContentGroup()
        {
            // Rerolls every unlocked location first; the loop below then syncs the stored group
            // flag on each player quest and may reroll single locations again.
            RollAllLocationQuest();

            for (int i = 0; i < UserQuestStorage.Get.Size(); i++)
            {
                UserQuestData userQuest = UserQuestStorage.Get.ObjectAt(i);
                // Player quests are compared against their static quest; only quests whose stored
                // blockedGroupContent differs from the static flag are processed.
                QuestData quest = QuestsStorage.Get.getQuest(userQuest.questId);
                if (userQuest.blockedGroupContent == quest.isBlockedGroupContent)
                {
                    continue;
                }

                // The player record is updated and saved before any reroll, so the flag is already
                // in sync afterwards.
                userQuest.blockedGroupContent = quest.isBlockedGroupContent;
                UserQuestStorage.Get.SaveObject(userQuest);

                // A result of -1 means the quest is not tied to any location, so there is nothing
                // to reroll.
                int locationId = PlayerLocation.instance.GetLocationIdQuest(quest.id);
                if (locationId == -1)
                {
                    continue;
                }

                if (!locationQuests.ContainsKey(locationId))
                {
                    Debug.LogError("!locationQuests.ContainsKey(" + locationId + ") QuestId:" + quest.id);
                    continue;
                }

                int lastQuest = locationQuests[locationId].Second;
                // A quest that is now blocked and currently rolled at its location is replaced by
                // a fresh roll.
                if (quest.isBlockedGroupContent && lastQuest == quest.id)
                {
                    RollLocationQuest(locationId);
                }
                else
                {
                    // Otherwise a location showing a story quest is left alone, and a location is
                    // rerolled when the quest whose flag changed is a story or side quest.
                    if (IsQuestHistory(lastQuest))
                    {
                        continue;
                    }

                    if (quest.type == QuestData.HISTORY || quest.type == QuestData.SIDE)
                    {
                        RollLocationQuest(locationId);
                    }
                }
            }
        }

        public bool IsQuestNeedPlayUp(int questId)
        {
            // Unknown quests never need this; otherwise the static quest decides.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null) return false;
            return questData.IsNeedPlayUp();
        }

        /// <summary>
        /// Возвращает список квестов для ф/панели фарма: сначала разлоченные локации, затем залоченные по времени
        /// </summary>
        public List<Pair<int, QuestData>> GetCurrentFarmQuestList()
        {
            // Two lists are collected so unlocked locations come first and time-locked ones
            // follow, each group in dictionary key order.
            List<Pair<int, QuestData>> resultQuests = new List<Pair<int, QuestData>>();
            List<Pair<int, QuestData>> resultLockedQuests = new List<Pair<int, QuestData>>();
            List<int> keys = new List<int>(locationQuests.Keys);
            int questId, locationId;
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    questId = locationQuests[keys[i]].Second;
                    locationId = keys[i];
                    // Only locations whose rolled quest the player holds as a BATTLE quest are
                    // listed.
                    if (IsQuestNormal(questId) && !IsQuestHistory(questId))
                    {
                        if (PlayerLocation.instance.IsLocationLockedByTime(locationId))
                        {
                            resultLockedQuests.Add(new Pair<int, QuestData>(keys[i], GetQuestData(questId)));
                            continue;
                        }
                        resultQuests.Add(new Pair<int, QuestData>(locationId, GetQuestData(questId)));
                    }
                }
            }
            // Appending the locked list after the unlocked one gives the final ordering.
            resultQuests.AddRange(resultLockedQuests);
            return resultQuests;
        }

        /// <summary>
        /// Возвращает список квестов для ф/панели фарма
        /// </summary>
        public Dictionary<int, QuestData> GetCurrentFarmQuests()
        {
            // Same selection of normal quests as the list version but keyed by location id, with
            // no split by time lock.
            Dictionary<int, QuestData> result = new Dictionary<int, QuestData>();
            List<int> keys = new List<int>(locationQuests.Keys);
            int questId;
            {
                // Keys are copied first; the count read from locationQuests.Keys equals the copy's
                // count since the map is not changed in the loop.
                for (int i = 0; i < locationQuests.Keys.Count; i++)
                {
                    questId = locationQuests[keys[i]].Second;
                    if (IsQuestNormal(questId))
                    {
                        result.Add(keys[i], GetQuestData(questId));
                    }
                }
            }
            return result;
        }

        public int GetCurrentStoryQuestLocationId()
        {
            // Returns the key, the id of the first location found holding a story quest, or -1
            // when none does. Dictionary key order decides which location is found first.
            List<int> questList = new List<int>(locationQuests.Keys);
            {
                for (int i = 0; i < questList.Count; i++)
                {
                    if (IsQuestHistory(locationQuests[questList[i]].Second))
                    {
                        return questList[i];
                    }
                }
            }
            return -1;
        }

        public QuestData GetCurrentStoryQuest()
        {
            // Uses the same search as GetCurrentStoryQuestLocationId but returns the static quest
            // of the first location holding a story quest, or null.
            List<int> questList = new List<int>(locationQuests.Keys);
            {
                for (int i = 0; i < questList.Count; i++)
                {
                    if (IsQuestHistory(locationQuests[questList[i]].Second))
                    {
                        return GetQuestData(locationQuests[questList[i]].Second);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Только для контрактов
        /// </summary>
        public bool IsContractCompleteForQuest(int questId, QuestConditionData contractInfo)
        {
            // value1 of the condition is the required number of contracts completed since the
            // quest was rolled.
            if (GetCountContractsCompletedForQuest(questId) < contractInfo.value1)
            {
                return false;
            }
            return true;
        }

        public int GetCountContractsCompletedForQuest(int questId)
        {
            // Example: 12 contracts completed now and 7 saved at roll time give 5; a quest the
            // player does not hold counts from 0, i.e. the full total.
            UserQuestData tmpQuest = UserQuestStorage.Get.getUserQuest(questId);
            int countContractsOnCurrentTime = GetCountContractsComplete();
            int countContractsOnStart = tmpQuest == null ? 0 : tmpQuest.contractsOnStart;

            return countContractsOnCurrentTime - countContractsOnStart;
        }

        public CommandResult GetQuestReward(int questId)
        {
            // Returns null when the quest is unknown or has no bonus; otherwise the quest's bonus
            // is run with the storage's nullModifier and -1.
            QuestData q = QuestsStorage.Get.getQuest(questId);
            if (q == null)
            {
                return null;
            }
            if (q.bonusId == 0)
            {
                return null;
            }
            return BonusesStorage.Get.run(q.bonusId, BonusesStorage.Get.nullModifier, -1);
        }

        public float GetMultiplyMoneyFroCompleteQuest(int questId, int locationId, int countStars)
        {
            // Returns a money multiplier for the star count; unknown quests and star counts other
            // than 2 or 3 give 1.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null)
            {
                return 1f;
            }
            LocationData location = LocationsStorage.Get.getLocation(locationId);
            switch (countStars)
            {
                case 2:
                    // A nonzero value on the quest overrides the location, as a percentage:
                    // star2_gold 150 gives 1.5. With no quest value the location's value is used,
                    // and 1 when the location is unknown.
                    if (questData.star2_gold != 0)
                    {
                        return questData.star2_gold / 100f;
                    }
                    if (location == null)
                    {
                        return 1f;
                    }
                    return location.star2_gold / 100f;
                case 3:
                    // Same rule as two stars, reading the star3_gold fields.
                    if (questData.star3_gold != 0)
                    {
                        return questData.star3_gold / 100f;
                    }
                    if (location == null)
                    {
                        return 1f;
                    }
                    return location.star3_gold / 100f;
            }
            return 1f;
        }

        public int GetQuestMoneyForCompleteButton(int questId)
        {
            // Returns 0 for an unknown quest.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null)
            {
                return 0;
            }
            return questData.completeButtonGold;
        }

        public int GetQuestLevelGold(int questId)
        {
            // Returns 0 for an unknown quest.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null)
            {
                return 0;
            }
            return questData.levelGold;
        }

        /// <summary>
        /// Добавляет игроку квесты из бд, условия которых выполнены
        /// </summary>
        public void CheckAddNewUserQuest()
        {
            // Player data and system time are read once and used for every quest in the loop.
            UserData playerData = Player.Get.playerData;
            Int64 systemTime = GameInfo.Get.systemTime;
            for (int i = 0; i < QuestsStorage.Get.Size(); i++)
            {
                QuestData quest = QuestsStorage.Get.ObjectAt(i);
                // Quests the player already has are never added again, so repeated calls only add
                // newly qualifying quests.
                if (UserQuestStorage.Get.getUserQuest(quest.id) != null)
                {
                    continue;
                }
                if (!QuestsStorage.Get.CheckQuestNeeds(quest, playerData, systemTime))
                {
                    continue;
                }
                UserQuestStorage.Get.addQuest(quest.id);
            }
            // The map refresh runs once after the loop, and only when a GlobalMap instance exists.
            if (GlobalMap.Get != null)
            {
                GlobalMap.Get.CheckUpdateQuestInLocations();
            }
        }

        public void CheckDisableHintsForAttackEnemyByQuest()
        {
            // Once set, the flag is only checked here and never cleared, so the scan stops
            // running.
            if (PlayerSettings.IsDisableEnemyHints)
            {
                return;
            }
            // The quest id to watch comes from settings; the flag is set when the player holds
            // that quest with status 3.
            int questIdForDisableHints = PlayerSettings.GetIntParamByName(SETTING.DISABLE_ENEMY_HINTS);
            for (int i = 0;i < UserQuestStorage.Get.Size();i++)
            {
                UserQuestData data = UserQuestStorage.Get.ObjectAt(i);
                if (data.questId == questIdForDisableHints)
                {
                    if (data.status == 3)
                    {
                        PlayerSettings.IsDisableEnemyHints = true;
                        return;
                    }
                }
            }
        }

        public int GetNeedStarsForStart(int questId)
        {
            // Returns 0 for an unknown quest.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null)
            {
                return 0;
            }
            return questData.needStars;
        }

        // Проверяет условия задания на блокировку
        private bool IsQuestBlockedByCondition(List<QuestConditionData> conditions, int questId)
        {
            // Returns true at the first condition that blocks. Condition types not handled below
            // never block, and an empty list blocks nothing.
            for (int i = 0; i < conditions.Count; i++)
            {
                QuestConditionData condition = conditions[i];
                switch (condition.conditionType)
                {
                    case 3:
                        bool needBlock;
                        // A true return blocks at once; otherwise the out flag, when set, skips
                        // the count check for this condition.
                        if (PlayerInventory.Get.IsNeedBlockArtikulByGradeValue(condition.value1, condition.value3, out needBlock))
                        {
                            return true;
                        }
                        if (needBlock)
                        {
                            break;
                        }

                        // The player must own the artikul in value1 with a count of at least
                        // value2.
                        UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(condition.value1);
                        if (artikul == null)
                        {
                            return true;
                        }
                        if (artikul.cnt < condition.value2)
                        {
                            return true;
                        }
                        break;
                    case 5:
                        // value1 names a set; its artikul must be owned with a count of at least
                        // value2.
                        int artikulId = SetStorage.Get.getSet(condition.value1).artikulId;
                        UserArtikulData tmpArtikul = UserArtikulsStorage.Get.GetArtikul(artikulId);
                        if (tmpArtikul == null)
                        {
                            return true;
                        }
                        if (tmpArtikul.cnt < condition.value2)
                        {
                            return true;
                        }
                        break;
                    case 4:
                        // The equipment for artikul value1 must be owned by the player and its
                        // grade must be at least value2.
                        EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId(condition.value1);
                        UserEquipmentData user = UserEquipmentStorage.Get.GetObjectByEquipmentId(equipment.Id);
                        if (user == null)
                        {
                            return true;
                        }
                        if (PlayerEquipment.Get.GetGrade(user.LinkedArtikulID) < condition.value2)
                        {
                            return true;
                        }
                        break;
                    case 1:
                        // value2 selects the direction: nonzero blocks players below level value1,
                        // zero blocks players above it. Example: value1 10 and value2 1 block a
                        // level 8 player.
                        int level = Player.Get.playerData.userLevel;
                        if (condition.value2 != 0)
                        {
                            if (condition.value1 > level)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (condition.value1 < level)
                            {
                                return true;
                            }
                        }
                        break;
                    case 2:
                        // Blocks when the player lacks the quest in value1 or its counter is still
                        // 0.
                        UserQuestData uQuest = UserQuestStorage.Get.getUserQuest(condition.value1);
                        if (uQuest == null)
                        {
                            return true;
                        }
                        if (uQuest.counter == 0)
                        {
                            return true;
                        }
                        break;
                    case 6:
                        ArtikulData trickArtikulInfo = PlayerInventory.Get.GetArtikulByTrickId(condition.value1);
                        // Blocks only when the trick maps to a known artikul the player does not
                        // own; an unknown trick does not block.
                        UserArtikulData resultArt = trickArtikulInfo == null? null : UserArtikulsStorage.Get.GetArtikul(trickArtikulInfo.id);
                        if (trickArtikulInfo != null && resultArt == null)
                        {
                            return true;
                        }
                        break;
                    case 7:
                        // Uses the contract count since this quest's roll, compared with value1.
                        if (!IsContractCompleteForQuest(questId, condition))
                        {
                            return true;
                        }
                        break;
                    case 9:
                        // Returns immediately in both outcomes, so conditions listed after this
                        // one are not checked.
                        return UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет может ли игрок пойти по квесту,
        /// из-за условий (артикул, скилл, левел) локации.
        /// </summary>
        public bool IsQuestBlockedEnterByLocationCondition(int questId, int locationId)
        {
            // A location without entry conditions never blocks.
            List<QuestConditionData> conditions = PlayerLocation.instance.GetConditionForOpenLocation(locationId);
            if (conditions == null)
            {
                return false;
            }
            return IsQuestBlockedByCondition(conditions, questId);
        }

        /// <summary>
        /// Проверяет может ли игрок пойти по квесту,
        /// из-за условий (артикул, скилл, левел) задания.
        /// </summary>
        public bool IsQuestBlockedEnterByQuestCondition(int questId)
        {
            // Unknown quests never block; otherwise the quest's own condition list is checked.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest == null)
            {
                return false;
            }
            return IsQuestBlockedByCondition(quest.conditionsList, questId);
        }

        /// <summary>
        /// Возвращает true - если игрок не может перейти по квесту.
        /// </summary>
        public bool IsQuestBlokedEnterLocation(int questId, int locationId)
        {
            // Location conditions are checked before quest conditions, and either one blocking is
            // enough.
            if (IsQuestBlockedEnterByLocationCondition(questId, locationId))
            {
                return true;
            }
            if (IsQuestBlockedEnterByQuestCondition(questId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Стоимость квеста в очках маны
        /// </summary>
        public int GetNeedMana(int questId, int locationId)
        {
            // A positive needMana on the quest overrides the location's cost.
            QuestData quest = QuestsStorage.Get.getQuest(questId);
            if (quest.needMana > 0)
            {
                return quest.needMana;
            }
            return PlayerLocation.instance.GetNeedManaLocation(locationId);
        }

        /// <summary>
        /// Проверка, что маны хватит на цену квеста
        /// </summary>
        public bool CheckNeedMana(int _questId, int _locationId)
        {
            // Compares current mana against the same cost GetNeedMana gives, e.g. 30 mana against
            // a cost of 30 passes.
            int currentMana = (int)PlayerSkills.Get.getSkill("MANA_CURRENT");
            int needMana = GetNeedMana(_questId, _locationId);
            return currentMana >= needMana;
        }

        /// <summary>
        /// Отнять стоимость квеста в очках маны
        /// </summary>
        public void PickUpNeedMana(int _questId, int _locationId)
        {
            // Subtracts the cost from CurrentMana directly; the comparison with current mana is
            // done separately by CheckNeedMana.
            int needMana = GetNeedMana(_questId, _locationId);
            PlayerSkills.Get.CurrentMana -= needMana;
        }
        
        private bool IsQuestInPvPGroup(int questId)
        {
            // Unknown quests are outside the group; otherwise membership is groupId equal to 97.
            QuestData questData = QuestsStorage.Get.getQuest(questId);
            if (questData == null)
            {
                return false;
            }
            return questData.groupId == 97;
        }
    }

    /// <summary>
    /// Orders location and quest pairs so that locations not locked by time come before locked
    /// ones, reading the lock state from PlayerLocation on every comparison. Pairs in the same lock
    /// state compare as equal, so this comparer does not order them among themselves.
    /// </summary>
    public class QuestPanelSort : IComparer<Pair<int, QuestData>> 
    {
        public int Compare(Pair<int, QuestData> x, Pair<int, QuestData> y)
        {
            bool isLockedLocationX = PlayerLocation.instance.IsLocationLockedByTime(x.First);
            bool isLockedLocationY = PlayerLocation.instance.IsLocationLockedByTime(y.First);
            if (!isLockedLocationX && isLockedLocationY)
            {
                return -1;
            }

            if (isLockedLocationX && !isLockedLocationY)
            {
                return 1;
            }
            return 0;
        }
    }
}
