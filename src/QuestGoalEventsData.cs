using evbenia;

/// <summary>
/// An event a quest goal runs in a level (quest_goal_events row): Type is an EventMissions value,
/// After a MissionEventType (0 before the goal, 1 after it), Value1 its argument, Text a message.
/// </summary>
public sealed class QuestGoalEventsData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("goal_id")] public int GoalId { get; set; }
	[DataStorageMetaInfo("type")] public int Type { get; set; }
	[DataStorageMetaInfo("after")] public int After { get; set; }
	[DataStorageMetaInfo("value1")] public int Value1 { get; set; }
	[DataStorageMetaInfo("text")] public string Text { get; set; }
}
