using evbenia;

/// <summary>
/// An item a side quest drops (meta_quest_drops row); location 0 is any location, chance in percent.
/// </summary>
public sealed class MetaQuestDropData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("meta_quest_id")] public int metaQuestId { get; set; }
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("chance")] public int chance { get; set; }
}
