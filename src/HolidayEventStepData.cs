using evbenia;

/// <summary>
/// One step of a holiday event (event_steps row): type 1 collects count of the item value, type 2
/// charges the collection value count times.
/// </summary>
public sealed class HolidayEventStepData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("event_id")] public int eventId { get; set; }
	[DataStorageMetaInfo("type")] public int type { get; set; }
	[DataStorageMetaInfo("value")] public int value { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
	[DataStorageMetaInfo("description")] public string description { get; set; }
}
