/*
 * Loads the prefab rows, indexed uniquely by Id and by Title, behind a lazily created shared
 * instance. Lookups by id, by name and by a list of ids all go through these two indexes.
 */
using System.Collections.Generic;
using evbenia;

public sealed class PrefabIdIndex : HashUniqueIndex<PrefabData, int>
{
	public override int GetIndexField(PrefabData data)
	{
		return data.Id;
	}
}

public sealed class PrefabTitleIndex : HashUniqueIndex<PrefabData, string>
{
	public override string GetIndexField(PrefabData data)
	{
		return data.Title ?? string.Empty;
	}
}

[DataStorageMetaInfo("prefabs")]
public sealed class PrefabStorage : AbstractDataStorage<PrefabData>
{
	private static PrefabStorage _instance;

	public static PrefabStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PrefabStorage();
			}
			return _instance;
		}
	}

	public PrefabStorage()
	{
		AddIndex(new PrefabIdIndex());
		AddIndex(new PrefabTitleIndex());
	}

	public PrefabData GetPrefabById(int id)
	{
		return SearchItemIntKey(0, id);
	}

	public PrefabData GetPrefabByName(string name)
	{
		// A null name becomes the empty string, which finds a prefab whose Title is null or empty,
		// because those are indexed under that key.
		return SearchItemStringKey(1, name ?? string.Empty);
	}

	/// <summary>
	/// The prefabs of the ids, skipping unknown ones.
	/// </summary>
	public List<PrefabData> GetPrefabListByIdList(List<int> ids)
	{
		List<PrefabData> result = new List<PrefabData>();
		// A null list yields an empty result. Unknown ids are left out, so the result can be
		// shorter than the input and keeps the input order.
		if (ids == null)
		{
			return result;
		}
		for (int i = 0; i < ids.Count; i++)
		{
			PrefabData data = GetPrefabById(ids[i]);
			if (data != null)
			{
				result.Add(data);
			}
		}
		return result;
	}
}
