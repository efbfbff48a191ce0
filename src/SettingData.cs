/*
 * One game_settings row: name is its lookup key, and settingValue keeps the raw text that
 * SettingsStorage returns or parses.
 */
using evbenia;

// Объект для хранения
public sealed class SettingData : AbstractStorageData
{
    public SettingData()
    {
    }

    [DataStorageMetaInfo("name")] public string name { get; set; }

    [DataStorageMetaInfo("value")] public string settingValue { get; set; }
}
