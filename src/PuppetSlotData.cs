using evbenia;

/// <summary>
/// One equipment slot of a puppet (a hero body); the Need* and unlock fields gate the slot.
/// </summary>
public sealed class PuppetSlotData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("puppet_id")] public int PuppetId { get; set; }
	[DataStorageMetaInfo("slot_type")] public int SlotType { get; set; }
	[DataStorageMetaInfo("slot_order")] public int SlotOrder { get; set; }
	[DataStorageMetaInfo("disabled")] public int Disabled { get; set; }
	[DataStorageMetaInfo("need_min_player_level")] public int NeedMinPlayerLevel { get; set; }
	[DataStorageMetaInfo("need_artikul_id")] public int NeedArtikulId { get; set; }
	[DataStorageMetaInfo("need_wear_artikul_id")] public int NeedWearArtikulId { get; set; }
	[DataStorageMetaInfo("unlock_money_amount")] public int UnlockMoneyAmount { get; set; }
}
