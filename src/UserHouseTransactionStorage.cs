/*
 * Holds house transaction rows under unique indexes on the row Id, in one shared instance created
 * lazily by Get. It adds no lookups of its own, so reads and writes go through the inherited
 * storage members.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserHouseTransactionIdIndex : HashUniqueIndex<UserHouseTransaction, int>
{
	public override int GetIndexField(UserHouseTransaction data)
	{
		return data.Id;
	}
}

public sealed class UserHouseTransactionKeyIndex : HashUniqueIndex<UserHouseTransaction, int>
{
	public override int GetIndexField(UserHouseTransaction data)
	{
		return data.Id;
	}
}

[DataStorageMetaInfo("user_house_transactions")]
public sealed class UserHouseTransactionStorage : AbstractWriteableStorage<UserHouseTransaction>
{
	private static UserHouseTransactionStorage _instance;

	public static UserHouseTransactionStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserHouseTransactionStorage();
			}
			return _instance;
		}
	}

	public UserHouseTransactionStorage()
	{
		AddIndex(new UserHouseTransactionIdIndex());
		AddIndex(new UserHouseTransactionKeyIndex());
	}

}
