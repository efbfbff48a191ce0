/*
 * Loads the holiday events into one unique index keyed by id, behind a lazily created shared
 * instance. Rows from three child tables (steps, drops and rewards) are attached to their parent
 * event while the storage loads. GetEvent both serves callers and resolves each child row's
 * parent.
 */
using evbenia;

public sealed class HolidayEventIdIndex : HashUniqueIndex<HolidayEventData, int>
{
	public override int GetIndexField(HolidayEventData data)
	{
		return data.id;
	}
}

/// <summary>
/// The holiday events with their steps, drops and rewards.
/// </summary>
[DataStorageMetaInfo("events")]
public sealed class HolidayEventStorage : AbstractDataStorage<HolidayEventData>
{
	private static HolidayEventStorage _instance;

	public static HolidayEventStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new HolidayEventStorage();
			}
			return _instance;
		}
	}

	public HolidayEventStorage()
	{
		AddIndex(new HolidayEventIdIndex());
		// Each child row is cast to its own type and its eventId is looked up through GetEvent.
		// This only works because the id index is added first, at position 0. The third argument
		// names the parent collection the rows are placed in.
		AddSubStorageInfo(new SubStorageMetaInfo("event_steps", typeof(HolidayEventStepData), "steps", (AbstractStorageData data) => GetEvent(((HolidayEventStepData)data).eventId)));
		AddSubStorageInfo(new SubStorageMetaInfo("event_drops", typeof(HolidayEventDropData), "drops", (AbstractStorageData data) => GetEvent(((HolidayEventDropData)data).eventId)));
		AddSubStorageInfo(new SubStorageMetaInfo("event_rewards", typeof(HolidayEventRewardData), "rewards", (AbstractStorageData data) => GetEvent(((HolidayEventRewardData)data).eventId)));
	}

	public HolidayEventData GetEvent(int eventId)
	{
		return SearchItemIntKey(0, eventId);
	}
}
