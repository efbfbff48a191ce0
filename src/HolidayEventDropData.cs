using evbenia;

/// <summary>
/// An item a holiday event drops in a location (event_drops row), chance in percent.
/// </summary>
public sealed class HolidayEventDropData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("event_id")] public int eventId { get; set; }
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("chance")] public int chance { get; set; }
}
