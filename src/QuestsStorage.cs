/*
 * Holds the quest definitions from the quests table, attaches their goals, links, drops, actions
 * and conditions as child lists, and decides which quests to give the player next. prepare reads
 * the active-quest cap and builds questLinks, a reverse map from each required quest to the quests
 * that list it. It then fills nextQuests with candidates through checkAddQuest and calls
 * checkQuestStart between a storage writer's Begin and Commit. checkQuestStart hands candidates
 * that pass CheckQuestNeeds to UserQuestStorage one at a time. Each handed-over quest goes through
 * removeNextQuest, which re-checks its dependants from questLinks so that newly unlocked quests
 * join the candidates.
 */
using System;
using System.Collections.Generic;
using evbenia;
using player;
using UnityEngine;


[DataStorageMetaInfo("quests", false)]
public sealed class QuestsStorage : AbstractDataStorage<QuestData>
{
    /// <summary>
    /// Values passed as index numbers to the search calls; the constructor adds the indices in this
    /// same order.
    /// </summary>
    public enum INDICES
    {
        ID,
        GROUP_ID
    }

    /// <summary>
    /// The flag constants are powers of two, so several can be combined in one int.
    /// </summary>
    public const int QUEST_FLAG_KEEP_GOALS                = 2;
    public const int QUEST_FLAG_PLAY_UP                   = 16;
    public const int QUEST_IGNORE_LOCATION_ML             = 8;
    public const string DIRECTORY_QUEST_ICONS             = "quests/icons/";

    public const int QUEST_GOAL_FLAG_MAIN_GOAL                = 1;
    public const int QUEST_GOAL_FLAG_NOT_SHOW_STATUS          = 2;
    public const int QUEST_GOAL_FLAG_COUNTER_IN_PERCENT       = 4;
    public const int QUEST_GOAL_FLAG_IGNORE_CURRENT_POINT     = 8;
    

    /// <summary>
    /// Cap on counted active quests, read in prepare from the QUEST_ACTIVE_MAX setting; 0, which is
    /// also what a missing or unparsable setting gives, means no cap.
    /// </summary>
    private int maxActiveQuests;
    /// <summary>
    /// Candidate quests not yet given to the player; being a set, it holds a quest at most once,
    /// and checkAddQuest also returns early for one already in it.
    /// </summary>
    private HashSet<QuestData> nextQuests = new HashSet<QuestData>();
    /// <summary>
    /// Reverse dependency map filled in prepare: the key is a required quest id and the value lists
    /// the quests whose links need it. Quest 7 linking to needQuestId 5 gives questLinks[5] = [7].
    /// </summary>
    private Dictionary<int, List<int>> questLinks = new Dictionary<int, List<int>>();
    /// <summary>
    /// Placeholder tokens, tried in this order by replaceTokenInDescription.
    /// </summary>
    private List<string> _tokens = new List<string>();

    /// <summary>
    /// Each sub-storage entry names a child table, the QuestData list property it fills and a
    /// finder that resolves the parent quest through the ID index from the child's questId; the
    /// five finders differ only in the child type they cast to.
    /// </summary>
    public QuestsStorage()
    {
        SetTokenStorage();
        AddIndex(new QuestDataIdIndex());
        AddIndex(new QuestDataGroupIdIndex());

        var id_quest_parent_finder = new ParentFinderDelegate(delegate(AbstractStorageData data)
        {
            var goal = data as QuestGoalData;
            return SearchItemIntKey((int) QuestsStorage.INDICES.ID, goal.questId);
        });
        AddSubStorageInfo(new SubStorageMetaInfo("quest_goals", typeof(QuestGoalData), "goalsList",
                                                 id_quest_parent_finder));

        var id_quest_parent_finder1 = new ParentFinderDelegate(delegate(AbstractStorageData data)
        {
            var quest_link = data as QuestLinkData;
            return SearchItemIntKey((int) QuestsStorage.INDICES.ID, quest_link.questId);
        });
        AddSubStorageInfo(new SubStorageMetaInfo("quest_links", typeof(QuestLinkData), "linksList",
                                                 id_quest_parent_finder1));

        var id_quest_parent_finder2 = new ParentFinderDelegate(delegate(AbstractStorageData data)
        {
            var quest_drop = data as QuestDropData;
            return SearchItemIntKey((int) QuestsStorage.INDICES.ID, quest_drop.questId);
        });
        AddSubStorageInfo(new SubStorageMetaInfo("quest_drop", typeof(QuestDropData), "dropsList",
                                                 id_quest_parent_finder2));

        var id_quest_parent_finder3 = new ParentFinderDelegate(delegate(AbstractStorageData data)
        {
            var quest_action = data as QuestActionData;
            return SearchItemIntKey((int) QuestsStorage.INDICES.ID, quest_action.questId);
        });
        AddSubStorageInfo(new SubStorageMetaInfo("quest_actions", typeof(QuestActionData),
                                                 "actionsList", id_quest_parent_finder3));

        var id_quest_parent_finder4 = new ParentFinderDelegate(delegate(AbstractStorageData data)
        {
            var quest_action = data as QuestConditionData;
            return SearchItemIntKey((int) QuestsStorage.INDICES.ID, quest_action.questId);
        });
        AddSubStorageInfo(new SubStorageMetaInfo("quest_conditions", typeof(QuestConditionData), "conditionsList",
                                                 id_quest_parent_finder4));
    }

    /// <summary>
    /// Created by Get on first access.
    /// </summary>
    private static QuestsStorage _instance = null;
    
    private void SetTokenStorage()
    {
        _tokens.Add("%item_title%");
        _tokens.Add("%collection%");
        _tokens.Add("%room_name%");
        _tokens.Add("%mode%");
    }

    /// <summary>
    /// Replaces every occurrence of only the first token, in _tokens order, that the description
    /// contains, and leaves any other tokens as they are; with no token present the description
    /// comes back unchanged. For "%mode% in %room_name%" and value "Hall", %room_name% is checked
    /// before %mode%, giving "%mode% in Hall". description must not be null, since Contains is
    /// called on it.
    /// </summary>
    public string replaceTokenInDescription(string description, string tokenValue)
    {
        for(int i = 0; i < _tokens.Count; ++i)
        {
            string token = _tokens[i];
            if (description.Contains(token))
            {
                return description.Replace(token, tokenValue);
            }
        }

        return description;
    }

    /// <summary>
    /// Adds a quest to nextQuests when the user's state allows it; unknown ids and quests already
    /// queued are ignored. A quest with counter 1 or less qualifies only while its state is 0. One
    /// with a higher counter qualifies until the user's counter reaches quest.counter, except while
    /// its state is 1 or 2. Every linked needQuestId must have a nonzero state, which is looser
    /// than the status 3 that CheckQuestNeeds later demands.
    /// </summary>
    private void checkAddQuest(int questId)
    {
        QuestData quest = getQuest(questId);
        if (quest == null)
        {
            return;
        }

        if (nextQuests.Contains(quest))
        {
            return;
        }           

        int status = getUserQuestState(quest.id);

        /**
         * частоповторяемый квест
         */
        if (quest.counter > 1)
        {
            var uQuest = UserQuestStorage.Get.getUserQuest(quest.id);
            if ((uQuest != null) && (uQuest.counter >= quest.counter))
            {
                return;
            }

            if (status == 1 ||
                status == 2)
            {
                return;
            }
            

        }
        else
        {
            if (status != 0)
            {
                return;
            }
        }
        
        
        var links = quest.linksList;
        
        for (int i = 0; i < links.Count; ++i)
        {
            var link = links[i];
            status = getUserQuestState(link.needQuestId);
            if (status == 0)
            {
                return;
            }
        }
        
        nextQuests.Add(quest);
    }

    /// <summary>
    /// Returns the user's stored status for the quest, or 0 when UserQuestStorage has no record, so
    /// to callers a missing record and a status of 0 look the same.
    /// </summary>
    public int getUserQuestState(int questID)
    {
        var quest      = UserQuestStorage.Get.getUserQuest(questID);
        
        if (quest == null)
        {
            return 0;
        }

        return quest.status;
    }

    /// <summary>
    /// Rebuilds the candidate set from scratch by running checkAddQuest over every stored quest in
    /// storage order.
    /// </summary>
    private void reloadNextQuests()
    {
        nextQuests.Clear();

        int size = Size();

        for (int i = 0; i < size; ++i)
        {
            checkAddQuest(ObjectAt(i).id);
        }

        Debug.Log("nextQuests queue sorted. queueSize = " + nextQuests.Count + " totalQuests = " + size);
    }

    public void ClearNextQuest()
    {
        nextQuests.Clear();
    }

    /// <summary>
    /// Takes a quest out of the candidates after it has been given to the user. A quest with
    /// counter 1 or less is always removed; a repeatable one stays until the user's counter reaches
    /// quest.counter, so it can be offered again. The quests that depend on it are then re-checked,
    /// since its user state may now be nonzero.
    /// </summary>
    public void removeNextQuest(int questId)
    {
        QuestData quest = getQuest(questId);
        if (quest == null)
        {
            Debug.Log("quest %d not found in nextQuest queue: " + questId);
            return;
        }
        
        if (quest.counter <= 1)
        {
            nextQuests.Remove(quest);
        }
        else
        {
            var uQuest = UserQuestStorage.Get.getUserQuest(questId);
            if ((uQuest != null) && (uQuest.counter >= quest.counter))
            {
                nextQuests.Remove(quest);
            }
        }



        // questLinks is filled only by prepare, and quests that nothing links to have no entry.
        if (!questLinks.ContainsKey(quest.id))
        {
            return;
        }

        var links = questLinks[quest.id];

        for (int i = 0; i < links.Count; ++i)
        {
            int link = links[i];
            checkAddQuest(link);
        }

        Debug.Log("QuestQueue size: " + (nextQuests.Count));
    }
    
    
    /// <summary>
    /// Decides whether a candidate may start for this user at time now. Each rule rejects on its
    /// first failure, and a value of 0 in any time, level or timeout field means that limit is not
    /// applied.
    /// </summary>
    public bool CheckQuestNeeds(QuestData quest, UserData user, long now)
    {
        // Bit 1 of quest.flags requires bit 1 of user.flags; the group adminFlag check below tests
        // the same user bit.
        int play_up = 1;
        
        if (((quest.flags & play_up) != 0) && ((user.flags & play_up) == 0))
        {
            return false;
        }
        
        // Window example: timeStart 100 and timeEnd 200 accept any now from 100 through 200
        // inclusive.
        if (((quest.timeStart > 0) && (quest.timeStart > now)) ||
            ((quest.timeEnd > 0) && (quest.timeEnd < now)))
        {
            return false;
        }

        // Group rules apply only when the quest has a group.
        var group = quest.getGroup();

        if (group != null)
        {
            if (((group.adminFlag > 0) && ((user.flags & 1) == 0)))
            {
                return false;
            }

            if (((group.timeStart > 0) && (group.timeStart > now)) ||
                ((group.timeEnd > 0) && (group.timeEnd < now)))
            {
                return false;
            }

            if (group.needLevel > 0)
            {
                if (user.userLevel < group.needLevel)
                {
                    return false;
                }
            }
        }

        if (quest.needLevelMin > 0)
        {
            if (quest.needLevelMin > user.userLevel)
            {
                return false;
            }
        }

        if (quest.needLevelMax > 0)
        {
            if (user.userLevel > quest.needLevelMax)
            {
                return false;
            }
        }

        bool needNagazin;
        // Rejected when the inventory reports the required artikul as blocked at the required
        // grade.
        if ( quest.needArtikulId > 0 && player.PlayerInventory.Get.IsNeedBlockArtikulByGradeValue( quest.needArtikulId, quest.needArtikulGrade, out needNagazin ) )
            return false;

        // A repeatable quest the user already has may restart only from status 3, while its
        // counter is below quest.counter, and once timeout has passed since etime. With timeout
        // 3600 and etime 1000, now 4000 is rejected (3000 < 3600) and now 4600 passes. With no
        // user record it passes this step.
        if (quest.counter > 1)
        {
            var uQuest = UserQuestStorage.Get.getUserQuest(quest.id);

            if (uQuest != null)
            {
                if ((uQuest.status != 3) ||
                    (uQuest.counter >= quest.counter))
                {
                    return false;
                }

                if (quest.timeout > 0)
                {
                    if ((now - uQuest.etime) < quest.timeout)
                    {
                        return false;
                    }
                }
            }
        }

        // Every linked quest must have a user record in status 3.
        if (quest.linksList.Count > 0)
        {
            for (int i = 0; i < quest.linksList.Count; ++i)
            {
                var link = quest.linksList[i];
                var uQuest = UserQuestStorage.Get.getUserQuest(link.needQuestId);
                if ((uQuest == null) || (uQuest.status != 3))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static QuestsStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QuestsStorage();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Callers in this class treat a null result as an unknown id.
    /// </summary>
    public QuestData getQuest(int questId)
    {
                    return SearchItemIntKey((int) INDICES.ID, questId);
    }

    /// <summary>
    /// All quests with this groupId, found through the GROUP_ID index.
    /// </summary>
    public List<QuestData> getQuestForGroup(int groupId)
    {
        return SearchList((int) INDICES.GROUP_ID, groupId);
    }
    
    /// <summary>
    /// Gives the player as many eligible candidates as the cap allows and returns a quest id to
    /// start, or -1 when none applies. The id is the last quest added; when the scan runs out of
    /// candidates, the id of a type 2 candidate that passed CheckQuestNeeds takes its place.
    /// </summary>
    public int checkQuestStart()
    {
        Debug.Log("check quest start");

        UserQuestStorage.Get.checkQuestFin();
        
        int defaultQuestStart = -1;

        // An empty candidate set is refilled only while the user holds fewer quest records than
        // there are quests.
        if ((nextQuests.Count < 1) && (UserQuestStorage.Get.Size() < Size()))
        {
            reloadNextQuests();
        }

        // Only user quests in state 0 of type 1 or 3 count toward maxActiveQuests.
        var activeQuests = UserQuestStorage.Get.getQuestsByState(0);

        int storyQuests = 0;
        int activeCount = 0;

        if (activeQuests != null)
        {
            foreach (var aq in activeQuests)
            {                
                if (aq.type == 3)
                {
                    ++storyQuests;
                }

                if (aq.type == 3 || aq.type == 1)
                {
                    ++activeCount;
                }
            }
        }

        if (maxActiveQuests != 0 && activeCount >= maxActiveQuests)
        {
            return defaultQuestStart;
        }

        var user = Player.Get.playerData;
        
        long now = GameInfo.Get.systemTime;

        int storyQuestStart = -1;

        // Each pass adds at most one quest and then rescans nextQuests. Example: cap 3, 2 counted
        // and quest 40 added, so activeCount becomes 3, the loop ends and 40 is returned.
        while (maxActiveQuests == 0 || activeCount < maxActiveQuests)
        {
            bool found = false;

            foreach (var item in nextQuests)
            {
                var quest = item;

                if (!CheckQuestNeeds(quest, user, now))
                {
                    continue;
                }

                // Recorded even if addQuest below refuses this quest.
                if (quest.type == 2)
                {
                    storyQuestStart = quest.id;
                }

                // A failed addQuest leaves the quest in nextQuests, and the scan moves on to the
                // next candidate.
                if (UserQuestStorage.Get.addQuest(quest.id))
                {
                    found = true;
                    ++activeCount;
                    // The break must follow this call, because removeNextQuest changes nextQuests,
                    // and continuing to enumerate a HashSet after it changes throws
                    // InvalidOperationException.
                    removeNextQuest(quest.id);
                    defaultQuestStart = quest.id;
                    break;
                }
            }

            if (!found)
            {
                if (storyQuestStart == -1)
                {
                    return defaultQuestStart;
                }

                return storyQuestStart;
            }
        }

        return defaultQuestStart;
    }

    /// <summary>
    /// Sets up both the cap and questLinks before the first checkQuestStart, which needs them.
    /// Without questLinks, quests unlocked by a newly started quest would not be re-checked.
    /// </summary>
    public void prepare()
    {
        maxActiveQuests = SettingsStorage.Get.getInt(SETTING.QUEST_ACTIVE_MAX);

        questLinks.Clear();

        int size = Size();

        for (int i = 0; i < size; ++i)
        {
            QuestData quest = ObjectAt(i);

            var oLinks = quest.linksList;
            for (int j = 0; j < oLinks.Count; ++j)
            {
                QuestLinkData linkData = oLinks[j];
                if (!questLinks.ContainsKey(linkData.needQuestId))
                {
                    questLinks.Add(linkData.needQuestId, new List<int>());
                }
                questLinks[linkData.needQuestId].Add(quest.id);
            }
        }

        reloadNextQuests();

        // The quest additions made by checkQuestStart run between Begin and Commit on storage
        // writer 0.
        var w = StorageManager.Get.GetStorageWriter(0);

        w.Begin();
        checkQuestStart();
        w.Commit();
    }

}
