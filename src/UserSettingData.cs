using evbenia;

/// <summary>
/// One local user setting: a key and its value as text.
/// </summary>
public sealed class UserSettingData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("key")] public string key { get; set; }
	[DataStorageMetaInfo("value")] public string value { get; set; }
}
