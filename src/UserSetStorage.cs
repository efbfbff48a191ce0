/*
 * Counts the full sets the player has collected, one row per setId. On each collection count and
 * ecount both grow, and ecount falls again as collections are charged. GetUserSet reads through
 * the setId index, and both updates save the row back.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserSetDataIdIndex : HashUniqueIndex<UserSetData, int>
{
	public override int GetIndexField(UserSetData data)
	{
		return data.Id;
	}
}

public sealed class UserSetDataKeyIndex : HashUniqueIndex<UserSetData, int>
{
	public override int GetIndexField(UserSetData data)
	{
		return data.setId;
	}
}

[DataStorageMetaInfo("user_sets")]
public sealed class UserSetStorage : AbstractWriteableStorage<UserSetData>
{
	private static UserSetStorage _instance;

	public static UserSetStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserSetStorage();
			}
			return _instance;
		}
	}

	public UserSetStorage()
	{
		AddIndex(new UserSetDataIdIndex());
		AddIndex(new UserSetDataKeyIndex());
	}

	public UserSetData GetUserSet(int setId)
	{
		return SearchItemIntKey(1, setId);
	}

	/// <summary>
	/// Adds newCount full sets to the sets collected (count) and to those not yet charged (ecount).
	/// </summary>
	public void Collected(int setId, int newCount)
	{
		UserSetData userSet = GetUserSet(setId);
		if (userSet == null)
		{
			// A set seen for the first time gets a new row, so Collected(setId, 2) on it ends at
			// count 2 and ecount 2.
			userSet = MakeNewObject();
			userSet.setId = setId;
		}
		userSet.count += newCount;
		userSet.ecount += newCount;
		SaveObject(userSet);
	}

	/// <summary>
	/// Charging a collection uses one collected set.
	/// </summary>
	public void ChargeCollection(int setId)
	{
		UserSetData userSet = GetUserSet(setId);
		if (userSet == null)
		{
			return;
		}
		// ecount stops at 0. Charging a set at count 2, ecount 1 twice leaves ecount 0 while count
		// stays 2. The row is saved even when nothing changed, and an unknown set gets no row.
		if (userSet.ecount > 0)
		{
			userSet.ecount--;
		}
		SaveObject(userSet);
	}
}
