using evbenia;

/// <summary>
/// How many of an item the player has dropped in one step of a holiday event.
/// </summary>
public sealed class UserHolidayDropData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("event_id")] public int eventId { get; set; }
	[DataStorageMetaInfo("step_id")] public int stepId { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
}
