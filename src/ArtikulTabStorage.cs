/*
 * Holds the tab rows stored under "artifact_tabs" with two unique indexes, id and sort, registered
 * in that order. GetTabDataBySort searches index 1, the sort index, so it returns at most one tab
 * per sort value.
 */
using evbenia;

public sealed class ArtikulTabIdIndex : HashUniqueIndex<ArtikulTabData, int>
{
	public override int GetIndexField(ArtikulTabData data)
	{
		return data.id;
	}
}

public sealed class ArtikulTabSortIndex : HashUniqueIndex<ArtikulTabData, int>
{
	public override int GetIndexField(ArtikulTabData data)
	{
		return data.sort;
	}
}

[DataStorageMetaInfo("artifact_tabs")]
public sealed class ArtikulTabStorage : AbstractDataStorage<ArtikulTabData>
{
	private static ArtikulTabStorage _instance;

	public static ArtikulTabStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ArtikulTabStorage();
			}
			return _instance;
		}
	}

	public ArtikulTabStorage()
	{
		AddIndex(new ArtikulTabIdIndex());
		AddIndex(new ArtikulTabSortIndex());
	}

	public ArtikulTabData GetTabDataBySort(int sort)
	{
		return SearchItemIntKey(1, sort);
	}
}
