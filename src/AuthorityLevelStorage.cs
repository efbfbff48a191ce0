/*
 * Loads authority level rows, each giving an id, the authority for that level and a bonus id, and
 * converts between level and authority. Once loading is done, StorageLoaded copies the rows into a
 * dictionary keyed by id, which the three query methods read.
 */
using System.Collections.Generic;
using evbenia;

public sealed class AuthorityLevelData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("authority")] public int authority { get; set; }
	[DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }
}

public sealed class AuthorityLevelDataIdIndex : HashUniqueIndex<AuthorityLevelData, int>
{
	public override int GetIndexField(AuthorityLevelData data)
	{
		return data.id;
	}
}

[evbenia.DataStorageMetaInfo("authority_levels", false)]
public sealed class AuthorityLevelStorage : AbstractDataStorage<AuthorityLevelData>
{
	public enum INDICES
	{
		ID
	}

	private Dictionary<int, AuthorityLevelData> levels = new Dictionary<int, AuthorityLevelData>();

	private static AuthorityLevelStorage _instance = null;

	public static AuthorityLevelStorage Get
	{
		get
		{
			if (AuthorityLevelStorage._instance == null)
			{
				AuthorityLevelStorage._instance = new AuthorityLevelStorage();
			}
			return AuthorityLevelStorage._instance;
		}
	}

	public AuthorityLevelStorage()
	{
		this.AddIndex(new AuthorityLevelDataIdIndex());
	}

	public override void StorageLoaded()
	{
		// The dictionary is cleared before rebuilding; Dictionary.Add throws if two rows share an
		// id.
		this.levels.Clear();
		for (int i = 0; i < base.Size(); i++)
		{
			this.levels.Add(this.ObjectAt(i).id, this.ObjectAt(i));
		}
	}

	public int authorityForLevel(int level)
	{
		int result = 0;
		// Reads the row one below the requested level: authorityForLevel(3) returns row 2's
		// authority, and a missing row gives 0.
		if (this.levels.ContainsKey(level - 1))
		{
			result = this.levels[level - 1].authority;
		}
		return result;
	}

	public int levelForAuthority(int authority)
	{
		int num = 0;
		// Ids 1 to Count-1 are used as dictionary keys. The method returns the first id whose
		// authority exceeds the value while the previous threshold does not; with thresholds 100
		// and 250, a value of 150 maps to 2. Values at or past the last threshold give 0.
		for (int i = 1; i < this.levels.Count; i++)
		{
			if (authority >= num && authority < this.levels[i].authority)
			{
				return this.levels[i].id;
			}
			num = this.levels[i].authority;
		}
		return 0;
	}

	public int levelBonus(int level)
	{
		// Unlike authorityForLevel, this uses the level itself as the key, and it gives 0 when no
		// row exists.
		if (this.levels.ContainsKey(level))
		{
			return this.levels[level].bonusId;
		}
		return 0;
	}
}
