/*
 * Stores the player's holiday event rows with unique indexes on Id (0) and eventId (1).
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHolidayEventDataIdIndex : HashUniqueIndex<UserHolidayEventData, int>
{
	public override int GetIndexField(UserHolidayEventData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Unique, so each event has at most one row for the player.
/// </summary>
public sealed class UserHolidayEventDataKeyIndex : HashUniqueIndex<UserHolidayEventData, int>
{
	public override int GetIndexField(UserHolidayEventData data)
	{
		return data.eventId;
	}
}

[DataStorageMetaInfo("user_holiday_events")]
public sealed class UserHolidayEventStorage : AbstractWriteableStorage<UserHolidayEventData>
{
	private static UserHolidayEventStorage _instance;

	public static UserHolidayEventStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHolidayEventStorage();
			}
			return _instance;
		}
	}

	public UserHolidayEventStorage()
	{
		AddIndex(new UserHolidayEventDataIdIndex());
		AddIndex(new UserHolidayEventDataKeyIndex());
	}

	public UserHolidayEventData GetUserEvent(int eventId)
	{
		// Null when the player has no row for that event.
		return SearchItemIntKey(1, eventId);
	}
}
