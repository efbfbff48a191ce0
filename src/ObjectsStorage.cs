/*
 * Loads the objects table into one unique index keyed by Id, behind a shared instance created on
 * first use. GetObjectById searches position 0, the only index added.
 */
using evbenia;

public sealed class ObjectsIdIndex : HashUniqueIndex<ObjectsData, int>
{
	public override int GetIndexField(ObjectsData data)
	{
		return data.Id;
	}
}

[DataStorageMetaInfo("objects")]
public sealed class ObjectsStorage : AbstractDataStorage<ObjectsData>
{
	private static ObjectsStorage _instance;

	public static ObjectsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ObjectsStorage();
			}
			return _instance;
		}
	}

	public ObjectsStorage()
	{
		AddIndex(new ObjectsIdIndex());
	}

	public ObjectsData GetObjectById(int id)
	{
		return SearchItemIntKey(0, id);
	}
}
