/*
 * Stores the player's house floors, one row per floorId, with a floorId index next to the Id index
 * and a single shared instance made on first use of Get. UpdateUserFloors swaps the whole set for
 * what an AMF array holds.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHouseFloorDataIdIndex : HashUniqueIndex<UserHouseFloorData, int>
{
	public override int GetIndexField(UserHouseFloorData data)
	{
		return data.Id;
	}
}

public sealed class UserHouseFloorDataKeyIndex : HashUniqueIndex<UserHouseFloorData, int>
{
	public override int GetIndexField(UserHouseFloorData data)
	{
		return data.floorId;
	}
}

[DataStorageMetaInfo("user_house_floors")]
public sealed class UserHouseFloorStorage : AbstractWriteableStorage<UserHouseFloorData>
{
	private static UserHouseFloorStorage _instance;

	public static UserHouseFloorStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHouseFloorStorage();
			}
			return _instance;
		}
	}

	public UserHouseFloorStorage()
	{
		AddIndex(new UserHouseFloorDataIdIndex());
		AddIndex(new UserHouseFloorDataKeyIndex());
	}

	public UserHouseFloorData GetHouseFloorDataByFloorId(int floorId)
	{
		// Searches the floorId index, the one added second (position 1); null means the floor has
		// no row.
		return SearchItemIntKey(1, floorId);
	}

	/// <summary>
	/// Replaces the rows with those the server sent (keys as the column names).
	/// </summary>
	public void UpdateUserFloors(Amf.Amf3Array rows)
	{
		if (rows == null)
		{
			return;
		}
		// Clearing comes only after the null check, so a missing array keeps the old floors while
		// an empty one removes them all.
		Clear(true);
		// Associative values that are not arrays are passed over, and the dense part is never
		// read.
		foreach (object row in rows.AssociativeArray.Values)
		{
			Amf.Amf3Array amfRow = row as Amf.Amf3Array;
			if (amfRow == null)
			{
				continue;
			}
			UserHouseFloorData data = MakeNewObject();
			data.SyncObject(amfRow);
			SaveObject(data);
		}
	}
}
