using System.Collections.Generic;
using evbenia;

public sealed class QuestGoalEventsGoalIndex : HashIndex<QuestGoalEventsData, int>
{
	public override int GetIndexField(QuestGoalEventsData data)
	{
		return data.GoalId;
	}
}

/// <summary>
/// The level events of the quest goals.
/// </summary>
[DataStorageMetaInfo("quest_goal_events")]
public sealed class QuestGoalEventsStorage : AbstractDataStorage<QuestGoalEventsData>
{
	private static QuestGoalEventsStorage _instance;

	public static QuestGoalEventsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QuestGoalEventsStorage();
			}
			return _instance;
		}
	}

	public QuestGoalEventsStorage()
	{
		AddIndex(new QuestGoalEventsGoalIndex());
	}

	/// <summary>
	/// The goal's events, null when it has none.
	/// </summary>
	public List<QuestGoalEventsData> GetQuestEvents(int goalId)
	{
		return SearchList<int>(0, goalId);
	}
}
