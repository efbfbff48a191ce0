using evbenia;

/// <summary>
/// One quest of the player. status: 0 active, 3 closed; counter counts the closed runs.
/// </summary>
public sealed class UserQuestData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("type")] public int type { get; set; }
	[DataStorageMetaInfo("status")] public int status { get; set; }
	[DataStorageMetaInfo("counter")] public int counter { get; set; }
	[DataStorageMetaInfo("stime")] public long stime { get; set; }
	[DataStorageMetaInfo("etime")] public long etime { get; set; }
	[DataStorageMetaInfo("contracts_on_start")] public int contractsOnStart { get; set; }
	[DataStorageMetaInfo("blocked_group_content")] public bool blockedGroupContent { get; set; }
}
