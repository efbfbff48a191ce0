using evbenia;

/// <summary>
/// A side quest that must be done before another one opens (meta_quest_relations row).
/// </summary>
public sealed class MetaQuestRelationData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("meta_quest_id")] public int metaQuestId { get; set; }
	[DataStorageMetaInfo("relation_meta_quest")] public int relationMetaQuest { get; set; }
}
