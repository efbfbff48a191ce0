using evbenia;

/// <summary>
/// A wearable gear: the item (ArtikulId) it is made from, its slot type (PuppetSlotType) and its
/// gear type (EquipmentType).
/// </summary>
public sealed class EquipmentData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("artikul_id")] public int ArtikulId { get; set; }
	[DataStorageMetaInfo("slot_type")] public int SlotType { get; set; }
	[DataStorageMetaInfo("type")] public int Type { get; set; }
}
