/*
 * Loads the equipment table and indexes every row four ways: uniquely by id and by artikul id, and
 * in groups by slot type and by equipment type. The constructor registers the indexes in a fixed
 * order, and each lookup addresses its index by that position: 0 is id, 1 is artikul id, 2 is slot
 * type and 3 is equipment type. One shared instance is created the first time Get is read.
 */
using System.Collections.Generic;
using evbenia;

public sealed class EquipmentIdIndex : HashUniqueIndex<EquipmentData, int>
{
	public override int GetIndexField(EquipmentData data)
	{
		return data.Id;
	}
}

public sealed class EquipmentArtikulIdIndex : HashUniqueIndex<EquipmentData, int>
{
	public override int GetIndexField(EquipmentData data)
	{
		return data.ArtikulId;
	}
}

public sealed class EquipmentSlotTypeIndex : HashIndex<EquipmentData, int>
{
	public override int GetIndexField(EquipmentData data)
	{
		return data.SlotType;
	}
}

public sealed class EquipmentTypeIndex : HashIndex<EquipmentData, int>
{
	public override int GetIndexField(EquipmentData data)
	{
		return data.Type;
	}
}

[DataStorageMetaInfo("equipment")]
public sealed class EquipmentStorage : AbstractDataStorage<EquipmentData>
{
	private static EquipmentStorage _instance;

	public static EquipmentStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EquipmentStorage();
			}
			return _instance;
		}
	}

	public EquipmentStorage()
	{
		AddIndex(new EquipmentIdIndex());
		AddIndex(new EquipmentArtikulIdIndex());
		AddIndex(new EquipmentSlotTypeIndex());
		AddIndex(new EquipmentTypeIndex());
	}

	public EquipmentData GetObjectById(int id)
	{
		// Position 0 is the first index the constructor adds, EquipmentIdIndex. If the AddIndex
		// calls are reordered, this lookup would silently search a different field.
		return SearchItemIntKey(0, id);
	}

	public EquipmentData GetObjectByArtikulId(int artikulId)
	{
		return SearchItemIntKey(1, artikulId);
	}

	/// <summary>
	/// Never null: an empty list when the slot type has no gear.
	/// </summary>
	public List<EquipmentData> GetObjectsBySlotType(PuppetSlotType slotType)
	{
		// The enum is cast to int because the slot and type indexes are keyed on int fields. A
		// null result is replaced by a new empty list, so callers can iterate without a null
		// check.
		List<EquipmentData> list = SearchList<int>(2, (int)slotType);
		return list != null ? list : new List<EquipmentData>();
	}

	public List<EquipmentData> GetObjectsByEquipmentType(EquipmentType type)
	{
		List<EquipmentData> list = SearchList<int>(3, (int)type);
		return list != null ? list : new List<EquipmentData>();
	}
}
