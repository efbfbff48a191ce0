/*
 * Keeps the player's meta quest rows, unique on metaQuestId as well as on Id, in one lazily
 * created instance. GetUserQuest returns the row for one meta quest, or null if none is stored.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserMetaQuestDataIdIndex : HashUniqueIndex<UserMetaQuestData, int>
{
	public override int GetIndexField(UserMetaQuestData data)
	{
		return data.Id;
	}
}

public sealed class UserMetaQuestDataKeyIndex : HashUniqueIndex<UserMetaQuestData, int>
{
	public override int GetIndexField(UserMetaQuestData data)
	{
		return data.metaQuestId;
	}
}

[DataStorageMetaInfo("user_meta_quests")]
public sealed class UserMetaQuestStorage : AbstractWriteableStorage<UserMetaQuestData>
{
	private static UserMetaQuestStorage _instance;

	public static UserMetaQuestStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserMetaQuestStorage();
			}
			return _instance;
		}
	}

	public UserMetaQuestStorage()
	{
		AddIndex(new UserMetaQuestDataIdIndex());
		AddIndex(new UserMetaQuestDataKeyIndex());
	}

	public UserMetaQuestData GetUserQuest(int metaQuestId)
	{
		// Position 1 names the metaQuestId index, the second one added.
		return SearchItemIntKey(1, metaQuestId);
	}
}
