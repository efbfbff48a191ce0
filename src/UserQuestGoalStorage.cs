/*
 * Keeps the player's quest goal progress rows, unique on Id and on goalId, in one shared instance.
 * getUserGoal finds a goal's row by goalId alone, so a goalId can have only one row whatever quest
 * it belongs to.
 */
using evbenia;

public sealed class UserQuestGoalIdIndex : HashUniqueIndex<UserQuestGoalData, int>
{
	public override int GetIndexField(UserQuestGoalData data)
	{
		return data.Id;
	}
}

public sealed class UserQuestGoalGoalIdIndex : HashUniqueIndex<UserQuestGoalData, int>
{
	public override int GetIndexField(UserQuestGoalData data)
	{
		return data.goalId;
	}
}

[DataStorageMetaInfo("user_quest_goals")]
public sealed class UserQuestGoalStorage : AbstractWriteableStorage<UserQuestGoalData>
{
	private static UserQuestGoalStorage _instance;

	public static UserQuestGoalStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserQuestGoalStorage();
			}
			return _instance;
		}
	}

	public UserQuestGoalStorage()
	{
		AddIndex(new UserQuestGoalIdIndex());
		AddIndex(new UserQuestGoalGoalIdIndex());
	}

	public UserQuestGoalData getUserGoal(int goalId)
	{
		return SearchItemIntKey(1, goalId);
	}
}
