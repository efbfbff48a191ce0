using evbenia;

/// <summary>
/// A need to enter a location (location_needs row), e.g. need "ARTIFACT" with the item id and count.
/// </summary>
public sealed class LocationNeedsData : AbstractStorageData
{
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("need")] public string need { get; set; }
	[DataStorageMetaInfo("value1")] public string value1 { get; set; }
	[DataStorageMetaInfo("value2")] public string value2 { get; set; }
}
