/*
 * Holds the artifact type rows stored under "artifact_types" and indexes them by store tab and by
 * bag tab. Both indexes are non-unique, so a tab id returns every type on that tab. The
 * constructor registers the indexes in order, and that order gives the numbers 0 and 1 that the
 * two search methods pass.
 */
using System.Collections.Generic;
using evbenia;

public sealed class ArtifactTypeStoreTabIndex : HashIndex<ArtifactTypeData, int>
{
	public override int GetIndexField(ArtifactTypeData data)
	{
		return data.storeTab;
	}
}

public sealed class ArtifactTypeBagTabIndex : HashIndex<ArtifactTypeData, int>
{
	public override int GetIndexField(ArtifactTypeData data)
	{
		return data.bagTab;
	}
}

[DataStorageMetaInfo("artifact_types")]
public sealed class ArtifactTypeStorage : AbstractDataStorage<ArtifactTypeData>
{
	private static ArtifactTypeStorage _instance;

	public static ArtifactTypeStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ArtifactTypeStorage();
			}
			return _instance;
		}
	}

	public ArtifactTypeStorage()
	{
		AddIndex(new ArtifactTypeStoreTabIndex());
		AddIndex(new ArtifactTypeBagTabIndex());
	}

	public List<ArtifactTypeData> GetTypeDataByStoreTab(int tabId)
	{
		return SearchList<int>(0, tabId);
	}

	public List<ArtifactTypeData> GetTypeDataByInventoryTab(int tabId)
	{
		return SearchList<int>(1, tabId);
	}
}
