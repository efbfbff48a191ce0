/*
 * Maps a stored row's id and two tab strings onto typed properties through storage field
 * attributes.
 */
using evbenia;

public sealed class ArtikulSkillData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("bag_tab")] public string bagTab { get; set; }
	[DataStorageMetaInfo("store_tab")] public string storeTab { get; set; }
}
