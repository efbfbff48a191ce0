/*
 * Holds one row per equipment slot, where GearId is the gear worn there and 0 means empty. Rows
 * are found by slot id through index 1, by slot type and order via PuppetSlotStorage, or by gear
 * through a scan of every row.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserEquipmentIdIndex : HashUniqueIndex<UserEquipmentData, int>
{
	public override int GetIndexField(UserEquipmentData data)
	{
		return data.Id;
	}
}

public sealed class UserEquipmentSlotIdIndex : HashUniqueIndex<UserEquipmentData, int>
{
	public override int GetIndexField(UserEquipmentData data)
	{
		return data.SlotId;
	}
}

[DataStorageMetaInfo("user_equipment")]
public sealed class UserEquipmentStorage : AbstractWriteableStorage<UserEquipmentData>
{
	private static UserEquipmentStorage _instance;

	public static UserEquipmentStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserEquipmentStorage();
			}
			return _instance;
		}
	}

	public UserEquipmentStorage()
	{
		AddIndex(new UserEquipmentIdIndex());
		AddIndex(new UserEquipmentSlotIdIndex());
	}

	public UserEquipmentData AddSlot(int slotId)
	{
		UserEquipmentData slot = MakeNewObject();
		slot.SlotId = slotId;
		// A new slot starts empty.
		slot.GearId = 0;
		SaveObject(slot);
		return slot;
	}

	public UserEquipmentData GetObjectBySlotId(int slotId)
	{
		return SearchItemIntKey(1, slotId);
	}

	public UserEquipmentData GetObjectBySlotType(PuppetSlotType slotType, int slotOrder)
	{
		PuppetSlotData slot = PuppetSlotStorage.Get.GetObjectBySlotType(slotType, slotOrder);
		// Null when PuppetSlotStorage knows no slot of that type and order.
		return slot != null ? GetObjectBySlotId(slot.Id) : null;
	}

	/// <summary>
	/// The slot that wears the gear, or null.
	/// </summary>
	public UserEquipmentData GetObjectByEquipmentId(int equipmentId)
	{
		// Scans in storage order and returns the first match; asking for gear 0 returns the first
		// empty slot.
		for (int i = 0; i < objects.Count; i++)
		{
			if (objects[i].GearId == equipmentId)
			{
				return objects[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The gear worn in the slot of that type and order, 0 when empty or missing.
	/// </summary>
	public int GetEquipmentInSlot(PuppetSlotType slotType, int slotOrder)
	{
		UserEquipmentData slot = GetObjectBySlotType(slotType, slotOrder);
		return slot != null ? slot.GearId : 0;
	}

	/// <summary>
	/// The gear ids (EquipmentData ids) of every worn gear.
	/// </summary>
	public List<int> GetEquipment()
	{
		List<int> result = new List<int>();
		for (int i = 0; i < objects.Count; i++)
		{
			int gearId = objects[i].GearId;
			// Empty slots (0) and negative ids are left out.
			if (gearId > 0)
			{
				result.Add(gearId);
			}
		}
		return result;
	}
}
