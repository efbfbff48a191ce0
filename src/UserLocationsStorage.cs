using evbenia;
using evbenia.network;

public sealed class UserLocationIdIndex : HashUniqueIndex<UserLocationData, int>
{
	public override int GetIndexField(UserLocationData data)
	{
		return data.Id;
	}
}

public sealed class UserLocationLocationIdIndex : HashUniqueIndex<UserLocationData, int>
{
	public override int GetIndexField(UserLocationData data)
	{
		return data.locationId;
	}
}

[DataStorageMetaInfo("user_locations")]
public sealed class UserLocationsStorage : AbstractWriteableStorage<UserLocationData>
{
	private static UserLocationsStorage _instance;

	public static UserLocationsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserLocationsStorage();
			}
			return _instance;
		}
	}

	public UserLocationsStorage()
	{
		AddIndex(new UserLocationIdIndex());
		AddIndex(new UserLocationLocationIdIndex());
	}

	public UserLocationData getLocation(int locationId)
	{
		return SearchItemIntKey(1, locationId);
	}

	/// <summary>
	/// Makes the player's record of the location at master level 1; isBought marks one opened for
	/// money. An opened location keeps its record.
	/// </summary>
	public UserLocationData openLocation(int locationId, bool isBought)
	{
		UserLocationData location = getLocation(locationId);
		if (location == null)
		{
			location = MakeNewObject();
			location.locationId = locationId;
			location.masterLevel = 1;
		}
		location.isBought = location.isBought || isBought;
		SaveObject(location);

		EventManager.Get.FireEvent(EngineEvent.LOCATIONS_UPDATED);
		return location;
	}

	/// <summary>
	/// Counts a finished run of the location; result is the quest reward of the run.
	/// </summary>
	public void complete(int locationId, CommandResult result)
	{
		UserLocationData location = getLocation(locationId);
		if (location == null)
		{
			location = openLocation(locationId, false);
		}
		location.completeCount++;
		SaveObject(location);
	}
}
