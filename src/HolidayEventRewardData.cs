using evbenia;

/// <summary>
/// An item given when a holiday event is finished (event_rewards row).
/// </summary>
public sealed class HolidayEventRewardData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("event_id")] public int eventId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
}
