using System.Collections.Generic;
using evbenia;

public sealed class UserQuestIdIndex : HashUniqueIndex<UserQuestData, int>
{
	public override int GetIndexField(UserQuestData data)
	{
		return data.Id;
	}
}

public sealed class UserQuestQuestIdIndex : HashUniqueIndex<UserQuestData, int>
{
	public override int GetIndexField(UserQuestData data)
	{
		return data.questId;
	}
}

public sealed class UserQuestStatusIndex : HashIndex<UserQuestData, int>
{
	public override int GetIndexField(UserQuestData data)
	{
		return data.status;
	}
}

/// <summary>
/// The player's quests and, through UserQuestGoalStorage, their goals. A quest is active (status
/// 0) from addQuest until FinUserQuest closes it (status 3).
/// </summary>
[DataStorageMetaInfo("user_quests")]
public sealed class UserQuestStorage : AbstractWriteableStorage<UserQuestData>
{
	public const int STATUS_ACTIVE = 0;
	public const int STATUS_CLOSED = 3;

	private static UserQuestStorage _instance;

	public static UserQuestStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserQuestStorage();
			}
			return _instance;
		}
	}

	public UserQuestStorage()
	{
		AddIndex(new UserQuestIdIndex());
		AddIndex(new UserQuestQuestIdIndex());
		AddIndex(new UserQuestStatusIndex());
	}

	public UserQuestData getUserQuest(int questId)
	{
		return SearchItemIntKey(1, questId);
	}

	public List<UserQuestData> getQuestsByState(int status)
	{
		return SearchList<int>(2, status);
	}

	/// <summary>
	/// Starts the quest: a new record, or a closed repeatable one made active again. False when it
	/// is unknown or already active.
	/// </summary>
	public bool addQuest(int questId)
	{
		QuestData quest = QuestsStorage.Get.getQuest(questId);
		if (quest == null)
		{
			return false;
		}
		UserQuestData userQuest = getUserQuest(questId);
		if (userQuest != null && userQuest.status != STATUS_CLOSED)
		{
			return false;
		}
		if (userQuest == null)
		{
			userQuest = MakeNewObject();
			userQuest.questId = questId;
			userQuest.counter = 0;
		}
		userQuest.type = quest.type;
		userQuest.status = STATUS_ACTIVE;
		userQuest.stime = GameInfo.Get.systemTime;
		SaveObject(userQuest);

		for (int i = 0; i < quest.goalsList.Count; i++)
		{
			QuestGoalData goal = quest.goalsList[i];
			UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goal.id);
			if (userGoal == null)
			{
				userGoal = UserQuestGoalStorage.Get.MakeNewObject();
				userGoal.goalId = goal.id;
				userGoal.questId = questId;
			}
			userGoal.counter = 0;
			userGoal.currentCounter = goal.counter;
			userGoal.status = (int)UserQuestGoalData.Status.IN_PROGRESS;
			UserQuestGoalStorage.Get.SaveObject(userGoal);
		}

		EventManager.Get.FireEvent((EngineEvent)GameEvent.USER_QUEST_START);
		EventManager.Get.FireEvent(EngineEvent.NEWQUEST_START_DIALOG, new EventData(questId));
		return true;
	}

	/// <summary>
	/// Raises the goal's progress to count (it never goes down) and marks it done at its target.
	/// </summary>
	public void UpdateQuestGoal(int goalId, int count)
	{
		UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(goalId);
		if (userGoal == null)
		{
			return;
		}
		UserQuestData userQuest = getUserQuest(userGoal.questId);
		if (userQuest == null || userQuest.status != STATUS_ACTIVE)
		{
			return;
		}
		if (count > userGoal.counter)
		{
			userGoal.counter = count;
		}
		int target = userGoal.currentCounter;
		if (target <= 0)
		{
			QuestGoalData goal = userGoal.getGoal();
			target = goal != null ? goal.counter : 0;
		}
		if (userGoal.counter >= target)
		{
			userGoal.status = (int)UserQuestGoalData.Status.SUCCESS;
		}
		UserQuestGoalStorage.Get.SaveObject(userGoal);

		EventManager.Get.FireEvent((EngineEvent)GameEvent.USER_QUEST_UPDATE);
	}

	/// <summary>
	/// Closes the quest and counts the run. needRecoverQuest is for story and side quests.
	/// </summary>
	public void FinUserQuest(UserQuestData userQuest, bool needRecoverQuest)
	{
		if (userQuest == null || userQuest.status == STATUS_CLOSED)
		{
			return;
		}
		userQuest.status = STATUS_CLOSED;
		userQuest.counter++;
		userQuest.etime = GameInfo.Get.systemTime;
		SaveObject(userQuest);

		EventManager.Get.FireEvent((EngineEvent)GameEvent.USER_QUEST_FIN);
		EventManager.Get.FireEvent(EngineEvent.NEWQUEST_CLOSE_DIALOG, new EventData(userQuest.questId));

		// The quests this one opens are queued and started.
		QuestsStorage.Get.removeNextQuest(userQuest.questId);
		QuestsStorage.Get.checkQuestStart();
	}

	/// <summary>
	/// Closes the active quests whose goals are all done.
	/// </summary>
	public void checkQuestFin()
	{
		List<UserQuestData> active = getQuestsByState(STATUS_ACTIVE);
		if (active == null)
		{
			return;
		}
		List<UserQuestData> done = new List<UserQuestData>();
		for (int i = 0; i < active.Count; i++)
		{
			QuestData quest = QuestsStorage.Get.getQuest(active[i].questId);
			if (quest == null || quest.goalsList.Count == 0)
			{
				continue;
			}
			bool complete = true;
			for (int j = 0; j < quest.goalsList.Count && complete; j++)
			{
				UserQuestGoalData userGoal = UserQuestGoalStorage.Get.getUserGoal(quest.goalsList[j].id);
				complete = userGoal != null && userGoal.status == (int)UserQuestGoalData.Status.SUCCESS;
			}
			if (complete)
			{
				done.Add(active[i]);
			}
		}
		for (int i = 0; i < done.Count; i++)
		{
			FinUserQuest(done[i], false);
		}
	}
}
