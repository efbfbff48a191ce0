using evbenia;

/// <summary>
/// A meta quest of the player; state is a MetaQuestState value, counter the progress.
/// </summary>
public sealed class UserMetaQuestData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("meta_quest_id")] public int metaQuestId { get; set; }
	[DataStorageMetaInfo("type")] public int type { get; set; }
	[DataStorageMetaInfo("state")] public int state { get; set; }
	[DataStorageMetaInfo("counter")] public int counter { get; set; }
	[DataStorageMetaInfo("blocked_group_content")] public bool blockedGroupContent { get; set; }

	public bool IsQuestActive()
	{
		return state == (int)MetaQuestState.Actual || state == (int)MetaQuestState.New;
	}

	public bool IsQuestComplete()
	{
		return state != (int)MetaQuestState.None && state >= (int)MetaQuestState.Complete;
	}
}
