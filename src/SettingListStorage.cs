/*
 * Keeps setting_list rows in one storage created on first use.
 */
using evbenia;

public sealed class SettingListIdIndex : HashUniqueIndex<SettingListData, int>
{
	public override int GetIndexField(SettingListData data)
	{
		return data.Id;
	}
}

[DataStorageMetaInfo("setting_list")]
public sealed class SettingListStorage : AbstractDataStorage<SettingListData>
{
	private static SettingListStorage _instance;

	public static SettingListStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SettingListStorage();
			}
			return _instance;
		}
	}

	public SettingListStorage()
	{
		// The only index, so it is index 0, which GetSettingListData searches by Id.
		AddIndex(new SettingListIdIndex());
	}

	public SettingListData GetSettingListData(int id)
	{
		return SearchItemIntKey(0, id);
	}
}
