/*
 * Stores the player's content group overrides with unique indexes on Id (0) and contentGroupId
 * (1).
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserContentGroupOverrideDataIdIndex : HashUniqueIndex<UserContentGroupOverrideData, int>
{
	public override int GetIndexField(UserContentGroupOverrideData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Unique, so a content group has at most one override row for lookups to find.
/// </summary>
public sealed class UserContentGroupOverrideDataKeyIndex : HashUniqueIndex<UserContentGroupOverrideData, int>
{
	public override int GetIndexField(UserContentGroupOverrideData data)
	{
		return data.contentGroupId;
	}
}

[DataStorageMetaInfo("user_content_group_overrides")]
public sealed class UserContentGroupOverrideStorage : AbstractWriteableStorage<UserContentGroupOverrideData>
{
	private static UserContentGroupOverrideStorage _instance;

	public static UserContentGroupOverrideStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserContentGroupOverrideStorage();
			}
			return _instance;
		}
	}

	public UserContentGroupOverrideStorage()
	{
		AddIndex(new UserContentGroupOverrideDataIdIndex());
		AddIndex(new UserContentGroupOverrideDataKeyIndex());
	}

	public UserContentGroupOverrideData GetOverride(int contentGroupId)
	{
		// Null when the group has no override row.
		return SearchItemIntKey(1, contentGroupId);
	}
}
