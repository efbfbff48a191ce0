/*
 * Records money statistics per level and money type, unique on that pair through a string key next
 * to the Id index. LevelKey is the one place the key is built, so the index and
 * GetUserMoneyDataByLevel always agree on it.
 */
using evbenia;

public sealed class UserStatisticsMoneyIdIndex : HashUniqueIndex<UserStatisticsMoneyData, int>
{
	public override int GetIndexField(UserStatisticsMoneyData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Unique on level and money type together, as "level:type".
/// </summary>
public sealed class UserStatisticsMoneyLevelIndex : HashUniqueIndex<UserStatisticsMoneyData, string>
{
	public override string GetIndexField(UserStatisticsMoneyData data)
	{
		return UserStatisticsMoneyStorage.LevelKey(data.level, data.moneyType);
	}
}

[DataStorageMetaInfo("user_statistics_money")]
public sealed class UserStatisticsMoneyStorage : AbstractWriteableStorage<UserStatisticsMoneyData>
{
	private static UserStatisticsMoneyStorage _instance;

	public static UserStatisticsMoneyStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserStatisticsMoneyStorage();
			}
			return _instance;
		}
	}

	public UserStatisticsMoneyStorage()
	{
		AddIndex(new UserStatisticsMoneyIdIndex());
		AddIndex(new UserStatisticsMoneyLevelIndex());
	}

	public static string LevelKey(int level, int moneyType)
	{
		// Level 5 and money type 2 give "5:2". The colon keeps level 12, type 3 ("12:3") apart
		// from level 1, type 23 ("1:23").
		return string.Format("{0}:{1}", level, moneyType);
	}

	public UserStatisticsMoneyData GetUserMoneyDataByLevel(int level, int moneyType)
	{
		// Gives null when nothing has been recorded for that level and type.
		return SearchItemStringKey(1, LevelKey(level, moneyType));
	}
}
