/*
 * Records unlocked items, one row per artikulId, kept unique by the artikulId index beside the Id
 * index. ItemUnlocked asks whether the row exists, and UnlockItem adds it only once.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserUnlockDataIdIndex : HashUniqueIndex<UserUnlockData, int>
{
	public override int GetIndexField(UserUnlockData data)
	{
		return data.Id;
	}
}

public sealed class UserUnlockDataKeyIndex : HashUniqueIndex<UserUnlockData, int>
{
	public override int GetIndexField(UserUnlockData data)
	{
		return data.artikulId;
	}
}

[DataStorageMetaInfo("user_unlocks")]
public sealed class UserUnlockStorage : AbstractWriteableStorage<UserUnlockData>
{
	private static UserUnlockStorage _instance;

	public static UserUnlockStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserUnlockStorage();
			}
			return _instance;
		}
	}

	public UserUnlockStorage()
	{
		AddIndex(new UserUnlockDataIdIndex());
		AddIndex(new UserUnlockDataKeyIndex());
	}

	public bool ItemUnlocked(int artikulId)
	{
		return SearchItemIntKey(1, artikulId) != null;
	}

	/// <summary>
	/// False when the item was already unlocked.
	/// </summary>
	public bool UnlockItem(int artikulId)
	{
		// Checking first keeps a second row for the same artikulId out of the unique index. The
		// first call for an item saves a row and returns true; any later call changes nothing.
		if (ItemUnlocked(artikulId))
		{
			return false;
		}
		UserUnlockData data = MakeNewObject();
		data.artikulId = artikulId;
		SaveObject(data);
		return true;
	}
}
