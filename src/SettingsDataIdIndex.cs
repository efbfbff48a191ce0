/*
 * Unique hash index that keys each SettingData by its name.
 */
using System;
using evbenia;

public sealed class SettingsDataIdIndex : HashUniqueIndex<SettingData, String>
{
    public override string GetIndexField(SettingData data)
    {
        return data.name;
    }
}
