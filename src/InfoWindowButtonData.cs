using evbenia;

/// <summary>
/// A button of the info windows (info_window_buttons row), named by code from info_windows.
/// </summary>
public sealed class InfoWindowButtonData : AbstractStorageData
{
	[DataStorageMetaInfo("code")] public string code { get; set; }
	[DataStorageMetaInfo("title")] public string title { get; set; }
	[DataStorageMetaInfo("action")] public string action { get; set; }
}
