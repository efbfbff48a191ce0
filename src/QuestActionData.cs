using evbenia;

/// <summary>
/// An action run when a quest changes state (quest_actions row).
/// </summary>
public sealed class QuestActionData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("action")] public int action { get; set; }
	[DataStorageMetaInfo("value1")] public int value1 { get; set; }
}
