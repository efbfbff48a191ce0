/*
 * Stores holiday drop rows uniquely by Id (0) and by a text key built from event, step and item
 * ids (1).
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHolidayDropDataIdIndex : HashUniqueIndex<UserHolidayDropData, int>
{
	public override int GetIndexField(UserHolidayDropData data)
	{
		return data.Id;
	}
}

public sealed class UserHolidayDropDataKeyIndex : HashUniqueIndex<UserHolidayDropData, string>
{
	public override string GetIndexField(UserHolidayDropData data)
	{
		// Event 4, step 2 and item 15 give the key "4:2:15"; GetItem must build the same format to
		// find it.
		return string.Format("{0}:{1}:{2}", data.eventId, data.stepId, data.artikulId);
	}
}

[DataStorageMetaInfo("user_holiday_drops")]
public sealed class UserHolidayDropStorage : AbstractWriteableStorage<UserHolidayDropData>
{
	private static UserHolidayDropStorage _instance;

	public static UserHolidayDropStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHolidayDropStorage();
			}
			return _instance;
		}
	}

	public UserHolidayDropStorage()
	{
		AddIndex(new UserHolidayDropDataIdIndex());
		AddIndex(new UserHolidayDropDataKeyIndex());
	}

	public UserHolidayDropData GetItem(int eventId, int stepId, int artikulId)
	{
		// Null when no row has that exact combination.
		return SearchItemStringKey(1, string.Format("{0}:{1}:{2}", eventId, stepId, artikulId));
	}
}
