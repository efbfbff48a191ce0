/*
 * Describes one object prefab row, tying an object to a prefab within a setting, with a line and a
 * damage range. Its prefab sub-storage starts empty in the constructor, ready for a storage to
 * attach rows.
 */
using System;
using evbenia;
using UnityEngine;

/// <summary>
/// Object prefabs.
/// </summary>
public sealed class ObjectPrefabsData : AbstractStorageData
{
    public ObjectPrefabsData()
    {
        prefabData = new SubStorage<PrefabData>();
    }

    [evbenia.DataStorageMetaInfo("id")]
    public int Id { get; set; }

    [evbenia.DataStorageMetaInfo("setting_id")]
    public int SettingId { get; set; }

    [evbenia.DataStorageMetaInfo("object_id")]
    public int ObjectId { get; set; }

    [evbenia.DataStorageMetaInfo("prefab_id")]
    public int PrefabId { get; set; }

    [evbenia.DataStorageMetaInfo("line")]
    public int LineId { get; set; }

    /// <summary>
    /// Maps the "damage" column and pairs with DamageMax from "damage_max".
    /// </summary>
    [evbenia.DataStorageMetaInfo("damage")]
    public int Damage { get; set; }

    [evbenia.DataStorageMetaInfo("damage_max")]
    public int DamageMax { get; set; }

    public SubStorage<PrefabData> prefabData
    { get; private set; }
}
