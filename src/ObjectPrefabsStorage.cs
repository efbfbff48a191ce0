using System.Collections.Generic;
using evbenia;

public sealed class ObjectPrefabsObjectIndex : HashIndex<ObjectPrefabsData, int>
{
	public override int GetIndexField(ObjectPrefabsData data)
	{
		return data.ObjectId;
	}
}

/// <summary>
/// The prefabs of the level objects per setting (object_prefabs rows): an object may have a
/// prefab per line of the corridor (line 0 for any line). Some setting ids are groups of their
/// own (ObjectsGroups, ObjectType).
/// </summary>
[DataStorageMetaInfo("object_prefabs")]
public sealed class ObjectPrefabsStorage : AbstractDataStorage<ObjectPrefabsData>
{
	public enum ObjectsGroups
	{
		LUTS = 3
	}

	private static ObjectPrefabsStorage _instance;

	public static ObjectPrefabsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ObjectPrefabsStorage();
			}
			return _instance;
		}
	}

	public ObjectPrefabsStorage()
	{
		AddIndex(new ObjectPrefabsObjectIndex());
	}

	/// <summary>
	/// The object's rows of the setting, in table order.
	/// </summary>
	private List<ObjectPrefabsData> GetRows(int settingId, int objectId)
	{
		List<ObjectPrefabsData> result = new List<ObjectPrefabsData>();
		List<ObjectPrefabsData> rows = SearchList<int>(0, objectId);
		if (rows == null)
		{
			return result;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			if (rows[i].SettingId == settingId)
			{
				result.Add(rows[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// The object's prefab in the setting: the row of the line if there is one, else the first.
	/// </summary>
	public PrefabData GetPrefabById(int settingId, int objectId, int line = 0)
	{
		List<ObjectPrefabsData> rows = GetRows(settingId, objectId);
		if (rows.Count == 0)
		{
			return null;
		}
		ObjectPrefabsData row = rows[0];
		for (int i = 0; i < rows.Count; i++)
		{
			if (rows[i].LineId == line)
			{
				row = rows[i];
				break;
			}
		}
		return PrefabStorage.Get.GetPrefabById(row.PrefabId);
	}

	/// <summary>
	/// Every prefab the object may use in the setting, null when it has none.
	/// </summary>
	public List<PrefabData> GetPrefabDataList(int settingId, int objectId)
	{
		List<ObjectPrefabsData> rows = GetRows(settingId, objectId);
		if (rows.Count == 0)
		{
			return null;
		}
		List<PrefabData> result = new List<PrefabData>();
		for (int i = 0; i < rows.Count; i++)
		{
			PrefabData prefab = PrefabStorage.Get.GetPrefabById(rows[i].PrefabId);
			if (prefab != null && !result.Contains(prefab))
			{
				result.Add(prefab);
			}
		}
		return result;
	}

	/// <summary>
	/// The row that puts the prefab in the setting (its damage).
	/// </summary>
	public ObjectPrefabsData GetObjectPrefab(int prefabId, int settingId)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			if (objects[i].PrefabId == prefabId && objects[i].SettingId == settingId)
			{
				return objects[i];
			}
		}
		return null;
	}
}
