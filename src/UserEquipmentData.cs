using evbenia;

/// <summary>
/// One equipment slot of the player (SlotId, a PuppetSlotData id) and the gear worn in it
/// (GearId, an EquipmentData id; 0 when empty).
/// </summary>
public sealed class UserEquipmentData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("slot_id")] public int SlotId { get; set; }
	[DataStorageMetaInfo("gear_id")] public int GearId { get; set; }

	/// <summary>
	/// The item of the worn gear, 0 when the slot is empty.
	/// </summary>
	public int LinkedArtikulID
	{
		get
		{
			EquipmentData gear = GearId > 0 ? EquipmentStorage.Get.GetObjectById(GearId) : null;
			return gear != null ? gear.ArtikulId : 0;
		}
	}
}
