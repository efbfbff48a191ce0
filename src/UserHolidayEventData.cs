using evbenia;

/// <summary>
/// The player's state in a holiday event: the current step (-1 when finished) and its times.
/// </summary>
public sealed class UserHolidayEventData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("event_id")] public int eventId { get; set; }
	[DataStorageMetaInfo("step")] public int Step { get; set; }
	[DataStorageMetaInfo("is_active")] public bool isActive { get; set; }
	[DataStorageMetaInfo("need_take_reward")] public bool needTakeReward { get; set; }
	[DataStorageMetaInfo("is_force_stop")] public bool isForceStop { get; set; }
	[DataStorageMetaInfo("time_start_life")] public double timeStartLife { get; set; }
	[DataStorageMetaInfo("time_life_end")] public double timeLifeEnd { get; set; }
	[DataStorageMetaInfo("time_finish")] public double timeFinish { get; set; }
}
