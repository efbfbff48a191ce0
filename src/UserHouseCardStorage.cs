/*
 * Stores the player's house cards with unique indexes on Id (0) and cardId (1). UpdateUserCards
 * replaces them all with the rows sent by the server.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHouseCardDataIdIndex : HashUniqueIndex<UserHouseCardData, int>
{
	public override int GetIndexField(UserHouseCardData data)
	{
		return data.Id;
	}
}

public sealed class UserHouseCardDataKeyIndex : HashUniqueIndex<UserHouseCardData, int>
{
	public override int GetIndexField(UserHouseCardData data)
	{
		return data.cardId;
	}
}

[DataStorageMetaInfo("user_house_cards")]
public sealed class UserHouseCardStorage : AbstractWriteableStorage<UserHouseCardData>
{
	private static UserHouseCardStorage _instance;

	public static UserHouseCardStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHouseCardStorage();
			}
			return _instance;
		}
	}

	public UserHouseCardStorage()
	{
		AddIndex(new UserHouseCardDataIdIndex());
		AddIndex(new UserHouseCardDataKeyIndex());
	}

	public UserHouseCardData GetHouseCardDataByCardId(int cardId)
	{
		return SearchItemIntKey(1, cardId);
	}

	/// <summary>
	/// Replaces the rows with those the server sent (keys as the column names).
	/// </summary>
	public void UpdateUserCards(Amf.Amf3Array rows)
	{
		// A null array leaves the stored cards untouched.
		if (rows == null)
		{
			return;
		}
		// Clears with db set to true before adding, so an empty array leaves no cards.
		Clear(true);
		foreach (object row in rows.AssociativeArray.Values)
		{
			Amf.Amf3Array amfRow = row as Amf.Amf3Array;
			// Entries that are not arrays are skipped.
			if (amfRow == null)
			{
				continue;
			}
			UserHouseCardData data = MakeNewObject();
			// SyncObject copies the row's fields into the new object before it is saved.
			data.SyncObject(amfRow);
			SaveObject(data);
		}
	}
}
