using evbenia;

/// <summary>
/// How many of an item the player has dropped for a meta quest.
/// </summary>
public sealed class UserMetaQuestDropData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("meta_quest_id")] public int metaQuestId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
}
