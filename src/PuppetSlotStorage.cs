/*
 * Keeps the puppet_slots rows behind a shared instance that Get creates on first use, with a hash
 * index on slot id added at construction. GetObjectBySlotType skips that index and scans every row
 * in table order, so the first row matching both type and order wins.
 */
using evbenia;

public sealed class PuppetSlotIdIndex : HashUniqueIndex<PuppetSlotData, int>
{
	public override int GetIndexField(PuppetSlotData data)
	{
		return data.Id;
	}
}

[DataStorageMetaInfo("puppet_slots")]
public sealed class PuppetSlotStorage : AbstractDataStorage<PuppetSlotData>
{
	private static PuppetSlotStorage _instance;

	public static PuppetSlotStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PuppetSlotStorage();
			}
			return _instance;
		}
	}

	public PuppetSlotStorage()
	{
		AddIndex(new PuppetSlotIdIndex());
	}

	/// <summary>
	/// The slot of that type with that order (0 for the first slot of the type).
	/// </summary>
	public PuppetSlotData GetObjectBySlotType(PuppetSlotType slotType, int slotOrder)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			if (objects[i].SlotType == (int)slotType && objects[i].SlotOrder == slotOrder)
			{
				return objects[i];
			}
		}
		return null;
	}
}
