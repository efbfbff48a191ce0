/*
 * Holds one row per money type, with moneyType kept unique by its own index beside the Id index,
 * and a shared instance from Get. GetMoneyDataByType reads a row through that second index.
 */
using evbenia;

public sealed class UserMoneyIdIndex : HashUniqueIndex<UserMoneyData, int>
{
	public override int GetIndexField(UserMoneyData data)
	{
		return data.Id;
	}
}

public sealed class UserMoneyTypeIndex : HashUniqueIndex<UserMoneyData, int>
{
	public override int GetIndexField(UserMoneyData data)
	{
		return data.moneyType;
	}
}

[DataStorageMetaInfo("user_money")]
public sealed class UserMoneyStorage : AbstractWriteableStorage<UserMoneyData>
{
	private static UserMoneyStorage _instance;

	public static UserMoneyStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserMoneyStorage();
			}
			return _instance;
		}
	}

	public UserMoneyStorage()
	{
		AddIndex(new UserMoneyIdIndex());
		AddIndex(new UserMoneyTypeIndex());
	}

	public UserMoneyData GetMoneyDataByType(int type)
	{
		// Gives null when no row of this type exists yet.
		return SearchItemIntKey(1, type);
	}
}
