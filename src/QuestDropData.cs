using evbenia;

/// <summary>
/// An item a quest may drop (quest_drop row): prob is a percent, value1 a location the drop is
/// bound to (0 for any), countMax the most the player may hold (0 for no limit).
/// </summary>
public sealed class QuestDropData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
	[DataStorageMetaInfo("count_max")] public int countMax { get; set; }
	[DataStorageMetaInfo("prob")] public int prob { get; set; }
	[DataStorageMetaInfo("value1")] public int value1 { get; set; }
}
