using evbenia;

/// <summary>
/// A tab of the shop or the inventory, shown in sort order.
/// </summary>
public sealed class ArtikulTabData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("sort")] public int sort { get; set; }

	[DataStorageMetaInfo("title")]
	public string title
	{
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("description")]
	public string description
	{
		get { return LocalizationStorage.text(_description); }
		set { _description = value; }
	}
	private string _description;
}
