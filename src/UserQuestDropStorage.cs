/*
 * Stores quest drop rows under two unique indexes and a lazily made shared instance. getDrop
 * gathers every row belonging to one quest.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserQuestDropDataIdIndex : HashUniqueIndex<UserQuestDropData, int>
{
	public override int GetIndexField(UserQuestDropData data)
	{
		return data.Id;
	}
}

public sealed class UserQuestDropDataKeyIndex : HashUniqueIndex<UserQuestDropData, int>
{
	public override int GetIndexField(UserQuestDropData data)
	{
		return data.Id;
	}
}

[DataStorageMetaInfo("user_quest_drops")]
public sealed class UserQuestDropStorage : AbstractWriteableStorage<UserQuestDropData>
{
	private static UserQuestDropStorage _instance;

	public static UserQuestDropStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserQuestDropStorage();
			}
			return _instance;
		}
	}

	public UserQuestDropStorage()
	{
		AddIndex(new UserQuestDropDataIdIndex());
		AddIndex(new UserQuestDropDataKeyIndex());
	}

	public List<UserQuestDropData> getDrop(int questId)
	{
		List<UserQuestDropData> result = new List<UserQuestDropData>();
		// No index keys on questId, so every row is scanned. The list keeps storage order, is new
		// on each call and is empty when the quest has no drops, so callers may change it without
		// touching the storage.
		for (int i = 0; i < objects.Count; i++)
		{
			if (objects[i].questId == questId)
			{
				result.Add(objects[i]);
			}
		}
		return result;
	}
}
