using evbenia;

/// <summary>
/// The runner level a quest plays in a location (location_quest_levels row).
/// </summary>
public sealed class QuestLevelData : AbstractStorageData
{
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("run_lvl_id")] public int runLvlId { get; set; }
}
