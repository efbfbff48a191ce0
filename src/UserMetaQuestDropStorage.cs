/*
 * Tracks drops per meta quest and item, unique on that pair through a string key
 * "metaQuestId:artikulId" next to the Id index. GetDropItem rebuilds the same key to find one row
 * through the shared Get instance.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserMetaQuestDropDataIdIndex : HashUniqueIndex<UserMetaQuestDropData, int>
{
	public override int GetIndexField(UserMetaQuestDropData data)
	{
		return data.Id;
	}
}

public sealed class UserMetaQuestDropDataKeyIndex : HashUniqueIndex<UserMetaQuestDropData, string>
{
	public override string GetIndexField(UserMetaQuestDropData data)
	{
		// For meta quest 3 and item 17 the key is "3:17". GetDropItem formats the key the same
		// way, so a change here must be made there too.
		return string.Format("{0}:{1}", data.metaQuestId, data.artikulId);
	}
}

[DataStorageMetaInfo("user_meta_quest_drops")]
public sealed class UserMetaQuestDropStorage : AbstractWriteableStorage<UserMetaQuestDropData>
{
	private static UserMetaQuestDropStorage _instance;

	public static UserMetaQuestDropStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserMetaQuestDropStorage();
			}
			return _instance;
		}
	}

	public UserMetaQuestDropStorage()
	{
		AddIndex(new UserMetaQuestDropDataIdIndex());
		AddIndex(new UserMetaQuestDropDataKeyIndex());
	}

	public UserMetaQuestDropData GetDropItem(int metaQuestId, int artikulId)
	{
		return SearchItemStringKey(1, string.Format("{0}:{1}", metaQuestId, artikulId));
	}
}
