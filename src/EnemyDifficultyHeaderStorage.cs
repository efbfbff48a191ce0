/*
 * Holds enemy difficulty headers keyed by id, as a lazily created singleton. Each header owns body
 * rows from the "enemy_difficulty_body" table, attached by their HeaderId. Each body row carries a
 * player level range and a weight. A caller fetches a header by id, then asks it for the body rows
 * that apply to a given player level.
 */
using System.Collections.Generic;
using evbenia;
using UnityEngine;

public sealed class EnemyDifficultyBodyData : AbstractStorageData
{
    public EnemyDifficultyBodyData()
    {
    }

    [DataStorageMetaInfo("id")]
    public int Id
    { get; set; }

    [DataStorageMetaInfo("header_id")]
    public int HeaderId
    { get; set; }

    [DataStorageMetaInfo("enemy_difficulty_id")]
    public int EnemyDifficultyId
    { get; set; }

    [DataStorageMetaInfo("level_min")]
    public int LevelMin
    { get; set; }

    [DataStorageMetaInfo("level_max")]
    public int LevelMax
    { get; set; }

    [DataStorageMetaInfo("weight")]
    public int Weight
    { get; set; }
}

public sealed class EnemyDifficultyHeaderData : AbstractStorageData
{
    public EnemyDifficultyHeaderData()
    {
        // The sub-storage starts empty here so filtering works on headers without bodies. Its
        // property name is the one passed as "EnemyDifficultyBody" in the storage's sub-storage
        // info.
        EnemyDifficultyBody = new SubStorage<EnemyDifficultyBodyData>();
    }

    [DataStorageMetaInfo("id")]
    public int Id
    { get; set; }

    public SubStorage<EnemyDifficultyBodyData> EnemyDifficultyBody
    { get; set; }

    public List<EnemyDifficultyBodyData> GetDifficultyBodyDatasByUserLevel(int iUserLevel)
    {
        // Filters a copy, so removing rows never changes the header's stored sub-storage.
        List<EnemyDifficultyBodyData> bodyDatas = new List<EnemyDifficultyBodyData>(EnemyDifficultyBody);
        for (int i = 0; i < bodyDatas.Count; i++)
        {
            // A row is kept when LevelMin <= level and either LevelMax >= level or LevelMax <= 0,
            // which means no upper bound. With level 10, a row of 5..0 is kept and a row of 5..8
            // is removed.
            if (bodyDatas[i].LevelMin > iUserLevel || (bodyDatas[i].LevelMax < iUserLevel && bodyDatas[i].LevelMax > 0))
            {
                bodyDatas.RemoveAt(i);
                // Steps back after RemoveAt so the element that shifted into index i is also
                // checked.
                i--;
            }
        }

        return bodyDatas;
    }
}

public sealed class EnemyDifficultyHeaderIdIndex : HashUniqueIndex<EnemyDifficultyHeaderData, int>
{
    public EnemyDifficultyHeaderIdIndex()
    {
    }

    public override int GetIndexField(EnemyDifficultyHeaderData data)
    {
        return data.Id;
    }
}

[DataStorageMetaInfo("enemy_difficulty_header")]
public class EnemyDifficultyHeaderStorage : AbstractDataStorage<EnemyDifficultyHeaderData>
{
    public EnemyDifficultyHeaderStorage()
         : base()
    {
        AddIndex(new EnemyDifficultyHeaderIdIndex());

        // Attaches each body row to the header whose Id equals its HeaderId, found through the id
        // index.
        ParentFinderDelegate bodyFinder = delegate (AbstractStorageData data)
        {
            EnemyDifficultyBodyData castedData = data as EnemyDifficultyBodyData;

            return SearchItemIntKey((int)INDICES.ID, castedData.HeaderId);
        };

        AddSubStorageInfo(new SubStorageMetaInfo("enemy_difficulty_body", typeof(EnemyDifficultyBodyData), "EnemyDifficultyBody", bodyFinder));
    }

    private static EnemyDifficultyHeaderStorage _instance = null;

    public static EnemyDifficultyHeaderStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnemyDifficultyHeaderStorage();
            }

            return _instance;
        }
    }

    public enum INDICES
    {
        ID
    }

    public EnemyDifficultyHeaderData GetHeaderDataById(int iId)
    {
        return SearchItemIntKey((int)INDICES.ID, iId);
    }
}
