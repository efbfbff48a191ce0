/*
 * Holds artikul rows from the artifact_artikuls table behind five hash indices and links three
 * child tables to them. The constructor registers the indices first, then the sub-storages, whose
 * resolvers find each child row's parent through the ID index. The lookup methods pick an index by
 * its integer position, which follows the INDICES enum and the AddIndex order. The single instance
 * is created on first access to Get.
 */
using System.Collections.Generic;
using evbenia;

/// <summary>
/// Unique index on id; it backs artikul() and the parent lookups of all three sub-storages.
/// </summary>
public sealed class ArtikulDataIdIndex : HashUniqueIndex<ArtikulData, int>
{
	public override int GetIndexField(ArtikulData data)
	{
		return data.id;
	}
}

public sealed class ArtikulTypeIndex : HashIndex<ArtikulData, int>
{
	public override int GetIndexField(ArtikulData data)
	{
		return data.typeID;
	}
}

public sealed class ArtikulSetIndex : HashIndex<ArtikulData, int>
{
	public override int GetIndexField(ArtikulData data)
	{
		return data.setId;
	}
}

/// <summary>
/// Keys on levelMin, so artikulsByLevel(5) returns only artikuls whose levelMin is exactly 5; one
/// with levelMin 3 is not in that list.
/// </summary>
public sealed class ArtikulLevelIndex : HashIndex<ArtikulData, int>
{
	public override int GetIndexField(ArtikulData data)
	{
		return data.levelMin;
	}
}

public sealed class ArtikulDataPacketIdIndex : HashIndex<ArtikulData, int>
{
	/// <summary>
	/// The exclusion value -1 pairs with GetIndexField below: every artikul that PlayerShop reports
	/// as not shop-available is keyed -1, the value this index is told to exclude, which keeps
	/// those rows apart from real packet ids.
	/// </summary>
	public ArtikulDataPacketIdIndex()
	{
		base.hasExclusion = true;
		base.exclusion = -1;
	}

	public override int GetIndexField(ArtikulData data)
	{
		if (!PlayerShop.Get.ShopAvailable(data))
		{
			return -1;
		}
		return data.pktArtikulId;
	}
}

[evbenia.DataStorageMetaInfo("artifact_artikuls", false)]
public sealed class ArtikulsStorage : AbstractDataStorage<ArtikulData>
{
	/// <summary>
	/// These positions must stay in step with the AddIndex order in the constructor and with the
	/// literals 0 to 4 passed by the lookup methods below.
	/// </summary>
	public enum INDICES
	{
		ID,
		TYPE,
		SET,
		LEVEL,
		PACKET_ID
	}

	public const int BuffEagleNormal = 20;

	public const int BuffDoubleLifeNormal = 21;

	public const int BuffGoldMagnetNormal = 533;

	public const int BuffHelpEnemyAttackNormal = 534;

	public static readonly string DIRECTORY_ARTICUL_ICONS = "StreamingAssets/images/artifacts/";

	private static ArtikulsStorage _instance;

	public static ArtikulsStorage Get
	{
		get
		{
			if (ArtikulsStorage._instance == null)
			{
				ArtikulsStorage._instance = new ArtikulsStorage();
			}
			return ArtikulsStorage._instance;
		}
	}

	public ArtikulsStorage()
	{
		this.AddIndex(new ArtikulDataIdIndex());
		this.AddIndex(new ArtikulTypeIndex());
		this.AddIndex(new ArtikulSetIndex());
		this.AddIndex(new ArtikulLevelIndex());
		this.AddIndex(new ArtikulDataPacketIdIndex());
		// Each row of a child table is attached under the given field name ("skills", "actions",
		// "grades") to the artikul found by its artikul id in the ID index, position 0.
		this.AddSubStorageInfo(new SubStorageMetaInfo("artifact_artikul_skills", typeof(ArtikulSkill), "skills", (AbstractStorageData data) => this.SearchItemIntKey(0, ((ArtikulSkill)data).artikul_id)));
		this.AddSubStorageInfo(new SubStorageMetaInfo("artifact_artikul_actions", typeof(ArtikulActionData), "actions", (AbstractStorageData data) => this.SearchItemIntKey(0, ((ArtikulActionData)data).artikulId)));
		this.AddSubStorageInfo(new SubStorageMetaInfo("artifact_artikul_grades", typeof(ArtikulGrade), "grades", (AbstractStorageData data) => this.SearchItemIntKey(0, ((ArtikulGrade)data).artikulId)));
	}

	public ArtikulData artikul(int artikulId)
	{
		return this.SearchItemIntKey(0, artikulId);
	}

	public List<ArtikulData> artikulsByType(int type)
	{
		// The non-unique indices return every matching artikul as a list, not a single row.
		return base.SearchList<int>(1, type);
	}

	public List<ArtikulData> artikulsBySet(int setId)
	{
		return base.SearchList<int>(2, setId);
	}

	public List<ArtikulData> artikulsByLevel(int level)
	{
		return base.SearchList<int>(3, level);
	}

	public List<ArtikulData> artikulsByPacketId(int packetId)
	{
		return base.SearchList<int>(4, packetId);
	}
}
