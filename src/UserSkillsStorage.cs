/*
 * Keeps the player's skill rows indexed by Id and mirrors them in the public skills map keyed by
 * skillId. Object reads, Clear and SyncStorage each update the map, so after any of them it
 * matches the rows. Rows saved in other ways do not reach the map here.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserSkillIdIndex : HashUniqueIndex<UserSkillData, int>
{
	public override int GetIndexField(UserSkillData data)
	{
		return data.Id;
	}
}

/// <summary>
/// The player's skills, also kept by skill id in skills; PlayerSkills keeps that map in step.
/// </summary>
[DataStorageMetaInfo("user_skills")]
public sealed class UserSkillsStorage : AbstractWriteableStorage<UserSkillData>
{
	private static UserSkillsStorage _instance;

	public static UserSkillsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserSkillsStorage();
			}
			return _instance;
		}
	}

	public Dictionary<string, UserSkillData> skills = new Dictionary<string, UserSkillData>();

	public UserSkillsStorage()
	{
		AddIndex(new UserSkillIdIndex());
	}

	public override void ObjectReaded(UserSkillData obj)
	{
		// A later object with the same skillId replaces the earlier one in the map.
		skills[obj.skillId] = obj;
	}

	public override void Clear(bool db = false)
	{
		base.Clear(db);
		skills.Clear();
	}

	public override void SyncStorage(Amf.Amf3Array data)
	{
		base.SyncStorage(data);
		// Rebuilds the map from scratch after the base sync, so skills the sync removed also leave
		// the map.
		skills.Clear();
		for (int i = 0; i < Size(); i++)
		{
			skills[ObjectAt(i).skillId] = ObjectAt(i);
		}
	}
}
