/*
 * Serves game settings by name through a single unique index, returning the stored text or parsing
 * it to int.
 */
using evbenia;
using UnityEngine;

[DataStorageMetaInfo("game_settings", false)]
public sealed class SettingsStorage : AbstractDataStorage<SettingData>
{
    private static SettingsStorage _instance = null;

    public enum INDICES
    {
        ID
    }

    public SettingsStorage()
    {
        AddIndex(new SettingsDataIdIndex());
    }

    public static SettingsStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingsStorage();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A missing name returns an empty string, so callers cannot tell it apart from a stored empty
    /// value.
    /// </summary>
    public string getString(string name)
    {
        SettingData data = SearchItemStringKey((int) INDICES.ID, name);

        if (data == null)
            return string.Empty;
        return data.settingValue;
    }

    /// <summary>
    /// Returns 0 both when the name is missing and when the value fails to parse, such as "abc",
    /// "2.5" or a number beyond int range, so a stored 0 looks the same as either case.
    /// </summary>
    public int getInt(string name)
    {
        SettingData data = SearchItemStringKey((int) INDICES.ID, name);

        if (data == null)
        {
            return 0;
        }

        int value;

        try
        {
            value = int.Parse(data.settingValue);
        }
        catch
        {
            value = 0;
        }

        return value;
    }
}
