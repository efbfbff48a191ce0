/*
 * Holds one row of master-level settings for a location as plain properties. Each property carries
 * a DataStorageMetaInfo attribute that names its source column. Most names are camelCase forms of
 * their column, but the last three are not, so always look up a column by its attribute string,
 * not by the property name.
 */
using evbenia;

/// <summary>
/// One master level of a location (location_master_levels row): the experience and gold pools of a
/// run, the weights of the drops, the energy it costs and what it needs.
/// </summary>
public sealed class LocationMLData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("master_level")] public int masterLevel { get; set; }
	[DataStorageMetaInfo("title")] public string title { get; set; }
	[DataStorageMetaInfo("experience_pool")] public int experiencePool { get; set; }
	[DataStorageMetaInfo("gold_pool")] public int goldPool { get; set; }
	[DataStorageMetaInfo("level_experience")] public int levelExperience { get; set; }
	[DataStorageMetaInfo("level_gold")] public int levelGold { get; set; }
	[DataStorageMetaInfo("experience_weight")] public int experienceWeight { get; set; }
	[DataStorageMetaInfo("gold_weight")] public int goldWeight { get; set; }
	[DataStorageMetaInfo("mana_weight")] public int manaWeight { get; set; }
	[DataStorageMetaInfo("energy_need")] public int energyNeed { get; set; }
	[DataStorageMetaInfo("need_artikul_id")] public int needArtikulId { get; set; }
	[DataStorageMetaInfo("need_artikul_cnt")] public int needArtikulCnt { get; set; }
	[DataStorageMetaInfo("damage_modifier")] public int damageModifier { get; set; }
	[DataStorageMetaInfo("difficulty_header_id")] public int difficultyHeaderId { get; set; }
	/// <summary>
	/// The energy_pool column is stored as energyElementsCount. Below it, energy_bottle is stored
	/// as energyInElement and energy_weight as energyElementWeight.
	/// </summary>
	[DataStorageMetaInfo("energy_pool")] public int energyElementsCount { get; set; }
	[DataStorageMetaInfo("energy_bottle")] public int energyInElement { get; set; }
	[DataStorageMetaInfo("energy_weight")] public int energyElementWeight { get; set; }
}
