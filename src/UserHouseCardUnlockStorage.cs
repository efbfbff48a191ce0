/*
 * Keeps the player's house card unlocks as rows, indexed both by row Id and by cardId, in one
 * shared instance that Get creates on first use. A card counts as unlocked exactly when a row for
 * its cardId exists. UpdateUserCardUnlocks rebuilds every row from a server array.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHouseCardUnlockDataIdIndex : HashUniqueIndex<UserHouseCardUnlockData, int>
{
	public override int GetIndexField(UserHouseCardUnlockData data)
	{
		return data.Id;
	}
}

public sealed class UserHouseCardUnlockDataKeyIndex : HashUniqueIndex<UserHouseCardUnlockData, int>
{
	public override int GetIndexField(UserHouseCardUnlockData data)
	{
		return data.cardId;
	}
}

[DataStorageMetaInfo("user_house_card_unlocks")]
public sealed class UserHouseCardUnlockStorage : AbstractWriteableStorage<UserHouseCardUnlockData>
{
	private static UserHouseCardUnlockStorage _instance;

	public static UserHouseCardUnlockStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHouseCardUnlockStorage();
			}
			return _instance;
		}
	}

	public UserHouseCardUnlockStorage()
	{
		AddIndex(new UserHouseCardUnlockDataIdIndex());
		AddIndex(new UserHouseCardUnlockDataKeyIndex());
	}

	public UserHouseCardUnlockData GetHouseCardUnlockDataByCardId(int cardId)
	{
		// Position 1 is the second index added in the constructor, the cardId one, so the order of
		// the AddIndex calls must stay as it is.
		return SearchItemIntKey(1, cardId);
	}

	public bool IsCardUnlocked(int cardId)
	{
		return GetHouseCardUnlockDataByCardId(cardId) != null;
	}

	/// <summary>
	/// Replaces the rows with those the server sent (keys as the column names).
	/// </summary>
	public void UpdateUserCardUnlocks(Amf.Amf3Array rows)
	{
		if (rows == null)
		{
			return;
		}
		// A null array has already returned without touching the rows, but any other array, even
		// an empty one, first drops every row.
		Clear(true);
		// Only the associative part is read: dense entries and values that are not arrays never
		// become rows.
		foreach (object row in rows.AssociativeArray.Values)
		{
			Amf.Amf3Array amfRow = row as Amf.Amf3Array;
			if (amfRow == null)
			{
				continue;
			}
			UserHouseCardUnlockData data = MakeNewObject();
			data.SyncObject(amfRow);
			SaveObject(data);
		}
	}
}
