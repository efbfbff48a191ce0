/*
 * Stores the player's discount rows with unique indexes on Id (0) and DiscountId (1).
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserDiscountDataIdIndex : HashUniqueIndex<UserDiscountData, int>
{
	public override int GetIndexField(UserDiscountData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Unique, so each DiscountId has at most one row.
/// </summary>
public sealed class UserDiscountDataKeyIndex : HashUniqueIndex<UserDiscountData, int>
{
	public override int GetIndexField(UserDiscountData data)
	{
		return data.DiscountId;
	}
}

[DataStorageMetaInfo("user_discounts")]
public sealed class UserDiscountStorage : AbstractWriteableStorage<UserDiscountData>
{
	private static UserDiscountStorage _instance;

	public static UserDiscountStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserDiscountStorage();
			}
			return _instance;
		}
	}

	public UserDiscountStorage()
	{
		AddIndex(new UserDiscountDataIdIndex());
		AddIndex(new UserDiscountDataKeyIndex());
	}

	public UserDiscountData GetDiscountData(int discountId)
	{
		// Null when the player has no row for that discount.
		return SearchItemIntKey(1, discountId);
	}
}
