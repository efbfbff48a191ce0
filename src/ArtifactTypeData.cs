using evbenia;

/// <summary>
/// An item type (ArtikulData.typeID) and the shop and inventory tabs it is listed under.
/// </summary>
public sealed class ArtifactTypeData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("store_tab")] public int storeTab { get; set; }
	[DataStorageMetaInfo("bag_tab")] public int bagTab { get; set; }
}
