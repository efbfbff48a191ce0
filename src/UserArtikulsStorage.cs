/*
 * Holds the player's item records with six indexes, added in the order of INDICES. ObjectReaded
 * keeps lasRef at the highest refId read, and Clear resets it to 0. GetArtikul looks records up in
 * the ARTIKUL_ID index.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserArtikulIdIndex : HashUniqueIndex<UserArtikulData, int>
{
	public override int GetIndexField(UserArtikulData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Unique, so each refId leads to one record.
/// </summary>
public sealed class UserArtikulRefIndex : HashUniqueIndex<UserArtikulData, int>
{
	public override int GetIndexField(UserArtikulData data)
	{
		return data.refId;
	}
}

/// <summary>
/// Unique, so GetArtikul gets one record for an artikulId.
/// </summary>
public sealed class UserArtikulArtikulIdIndex : HashUniqueIndex<UserArtikulData, int>
{
	public override int GetIndexField(UserArtikulData data)
	{
		return data.artikulId;
	}
}

/// <summary>
/// Files an item under the id of its first skill.
/// </summary>
public sealed class UserArtikulSkillIndex : HashIndex<UserArtikulData, string>
{
	public override string GetIndexField(UserArtikulData data)
	{
		ArtikulData artikul = data.artikulData;
		if (artikul == null || artikul.skills.Count == 0)
		{
			// Items without artikul data or without skills all share the empty key.
			return string.Empty;
		}
		return artikul.skills[0].skillId;
	}
}

public sealed class UserArtikulTypeIndex : HashIndex<UserArtikulData, int>
{
	public override int GetIndexField(UserArtikulData data)
	{
		ArtikulData artikul = data.artikulData;
		// Items without artikul data are filed under type 0.
		return artikul != null ? artikul.typeID : 0;
	}
}

/// <summary>
/// Same key as ARTIKUL_ID, but in a non-unique index.
/// </summary>
public sealed class UserArtikulAmuletIndex : HashIndex<UserArtikulData, int>
{
	public override int GetIndexField(UserArtikulData data)
	{
		return data.artikulId;
	}
}

[DataStorageMetaInfo("user_artikuls")]
public sealed class UserArtikulsStorage : AbstractWriteableStorage<UserArtikulData>
{
	/// <summary>
	/// The positions match the AddIndex calls in the constructor; reordering either one points
	/// lookups at the wrong index.
	/// </summary>
	public enum INDICES
	{
		ID,
		REF,
		ARTIKUL_ID,
		SKILL,
		TYPE,
		AMULET
	}

	private static UserArtikulsStorage _instance;

	public static UserArtikulsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserArtikulsStorage();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The highest refId handed out; PlayerInventory raises it for each new record.
	/// </summary>
	public int lasRef;

	public UserArtikulsStorage()
	{
		AddIndex(new UserArtikulIdIndex());
		AddIndex(new UserArtikulRefIndex());
		AddIndex(new UserArtikulArtikulIdIndex());
		AddIndex(new UserArtikulSkillIndex());
		AddIndex(new UserArtikulTypeIndex());
		AddIndex(new UserArtikulAmuletIndex());
	}

	/// <summary>
	/// Reading refIds 3, 9 and 5 leaves lasRef at 9.
	/// </summary>
	public override void ObjectReaded(UserArtikulData obj)
	{
		if (obj.refId > lasRef)
		{
			lasRef = obj.refId;
		}
	}

	public override void Clear(bool db = false)
	{
		base.Clear(db);
		lasRef = 0;
	}

	public UserArtikulData GetArtikul(int artikulId)
	{
		return SearchItemIntKey((int)INDICES.ARTIKUL_ID, artikulId);
	}
}
