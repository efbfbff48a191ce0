using evbenia;

/// <summary>
/// A level object (objects row): its damage, size, bonus and timings; the numbers the level parses
/// are kept as text.
/// </summary>
public sealed class ObjectsData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }
	[DataStorageMetaInfo("duration")] public string Duration { get; set; }
	[DataStorageMetaInfo("crossbar_damage_cooldown")] public string CrossbarDamageCooldown { get; set; }
	[DataStorageMetaInfo("pvp_skill")] public string PVPSkill { get; set; }
	[DataStorageMetaInfo("damage")] public int Damage { get; set; }
	[DataStorageMetaInfo("damage_max")] public int DamageMax { get; set; }
	[DataStorageMetaInfo("height")] public string Height { get; set; }
	[DataStorageMetaInfo("radius")] public int Radius { get; set; }
	[DataStorageMetaInfo("run_after_crossbar")] public int RunAfterCrossbar { get; set; }
}
