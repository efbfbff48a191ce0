/// <summary>
/// Gear slot types of EquipmentData.SlotType, numbered as PuppetSlotType.
/// </summary>
public static class EquipSlot
{
	public const int SKIN = (int)PuppetSlotType.SLOT_HEAD;
	public const int CLOTHES = (int)PuppetSlotType.SLOT_SUIT;
	public const int FIST = (int)PuppetSlotType.SLOT_WEAPON;
	public const int RING = (int)PuppetSlotType.SLOT_RING;
}
