using evbenia;

/// <summary>
/// How many of an item the player has dropped for a quest.
/// </summary>
public sealed class UserQuestDropData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("cnt")] public int cnt { get; set; }
}
