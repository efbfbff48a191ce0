/*
 * Loads a four-level tree of hall groups, halls, hall views and hall prefabs. Each child table
 * attaches to its parent through a finder delegate that scans rows already attached. Prepare must
 * run after loading. It builds two lookup maps: per setting, the views that have prefabs, and each
 * view's owning group. It also writes one maze direction entry per group into
 * LevelResourceManager. The lookup methods read only those maps and return null or 0 before
 * Prepare or for unknown ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using evbenia;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Hall views
/// </summary>
public sealed class HallViewsData : AbstractStorageData
{
    public HallViewsData()
    {
        hallPrefabsData = new SubStorage<HallPrefabsData>();
    }

    [DataStorageMetaInfo("id")]
    public int Id
    {
        get;
        set;
    }

    [DataStorageMetaInfo("hall_id")]
    public int HallId
    {
        get;
        set;
    }

    /// <summary>
    /// Filled from the "hall_prefabs" table by HallGroupsStorage, matching each prefab's HallViewId
    /// to this view's Id.
    /// </summary>
    public SubStorage<HallPrefabsData> hallPrefabsData
    {
        get;
        private set;
    }
}

/// <summary>
/// Halls
/// </summary>
public sealed class HallsData : AbstractStorageData
{
    public HallsData()
    {
        hallViewsData = new SubStorage<HallViewsData>();
    }

    [DataStorageMetaInfo("id")]
    public int Id
    {
        get;
        set;
    }

    [DataStorageMetaInfo("title")]
    public string Title
    {
        get;
        set;
    }

    [DataStorageMetaInfo("size")]
    public int Size
    {
        get;
        set;
    }

    [DataStorageMetaInfo("group_id")]
    public int GroupId
    {
        get;
        set;
    }

    [DataStorageMetaInfo("subgroup_id")]
    public int SubGroupId
    {
        get;
        set;
    }

    /// <summary>
    /// Filled from the "hall_views" table by HallGroupsStorage, matching each view's HallId to this
    /// hall's Id.
    /// </summary>
    public SubStorage<HallViewsData> hallViewsData
    {
        get;
        private set;
    }
}

/// <summary>
/// Hall prefabs
/// </summary>
public sealed class HallPrefabsData : AbstractStorageData
{
    public HallPrefabsData()
    {
    }

    [DataStorageMetaInfo("id")]
    public int Id
    {
        get;
        set;
    }

    [DataStorageMetaInfo("setting_id")]
    public int SettingId
    {
        get;
        set;
    }

    [DataStorageMetaInfo("hall_view_id")]
    public int HallViewId
    {
        get;
        set;
    }

    [DataStorageMetaInfo("prefab_id")]
    public int PrefabId
    {
        get;
        set;
    }

    /// <summary>
    /// Maps the "damage" column and pairs with DamageMax from "damage_max".
    /// </summary>
    [DataStorageMetaInfo("damage")]
    public int DamageMin
    {
        get;
        set;
    }

    [DataStorageMetaInfo("damage_max")]
    public int DamageMax
    {
        get;
        set;
    }
}

/// <summary>
/// Hall groups
/// </summary>
public sealed class HallGroupsData : AbstractStorageData
{
    public HallGroupsData()
    {
        hallsData = new SubStorage<HallsData>();
    }

    [DataStorageMetaInfo("id")]
    public int Id
    {
        get;
        set;
    }

    [DataStorageMetaInfo("title")]
    public string Title
    {
        get;
        set;
    }

    /// <summary>
    /// FillDirections reads bit 0x1 as forward, 0x2 as backward, 0x4 as left and 0x8 as right.
    /// </summary>
    [DataStorageMetaInfo("gate_flags")]
    public int GateFlags
    {
        get;
        set;
    }

    [DataStorageMetaInfo("minX")]
    public int MinX
    {
        get;
        set;
    }

    [DataStorageMetaInfo("maxX")]
    public int MaxX
    {
        get;
        set;
    }

    [DataStorageMetaInfo("minZ")]
    public int MinZ
    {
        get;
        set;
    }

    [DataStorageMetaInfo("maxZ")]
    public int MaxZ
    {
        get;
        set;
    }

    [DataStorageMetaInfo("init_forward")]
    public int InitForward
    {
        get;
        set;
    }

    [DataStorageMetaInfo("init_backward")]
    public int InitBackward
    {
        get;
        set;
    }

    [DataStorageMetaInfo("init_left")]
    public int InitLeft
    {
        get;
        set;
    }
    [DataStorageMetaInfo("init_right")]
    public int InitRight
    {
        get;
        set;
    }

    /// <summary>
    /// Filled from the "halls" table by HallGroupsStorage, matching each hall's GroupId to this
    /// group's Id.
    /// </summary>
    public SubStorage<HallsData> hallsData
    {
        get;
        private set;
    }
}

[DataStorageMetaInfo("hall_groups")]
public sealed class HallGroupsStorage : AbstractDataStorage<HallGroupsData>
{
    /// <summary>
    /// Maps setting id to a second map of view id to view. It holds only views with at least one
    /// prefab in that setting and is rebuilt by Prepare.
    /// </summary>
    private Dictionary<int, Dictionary<int, HallViewsData>> _hallViewsDataDict;
    /// <summary>
    /// Maps a hall view id to the whole group record that contains it; rebuilt by Prepare.
    /// </summary>
    private Dictionary<int, HallGroupsData> _hallViewsIdToGroupId;

    public HallGroupsStorage()
        : base()
    {
        AddIndex(new HallGroupsIdIndex());

        // Does a linear scan of loaded groups by GroupId. Rows of another type return null, and an
        // orphan hall logs an error and returns null.
        ParentFinderDelegate hallFinder = delegate (AbstractStorageData data)
        {
            HallsData lHallsData = data as HallsData;
            if (lHallsData == null)
            {
                return null;
            }
            for (int iPos = 0; iPos < Size(); iPos++)
            {
                if (ObjectAt(iPos).Id == lHallsData.GroupId)
                {
                    return ObjectAt(iPos);
                }
            }
            Debug.LogError( "Not found parent for hall.GroupId=" + lHallsData.GroupId);
            return null;
        };

        AddSubStorageInfo(new SubStorageMetaInfo("halls", typeof(HallsData), "hallsData", hallFinder));

        // Can find a parent only among halls already attached to groups, so it depends on halls
        // being attached before views.
        ParentFinderDelegate hallViewsFinder = delegate (AbstractStorageData data)
        {
            HallViewsData lHallViewsData = data as HallViewsData;
            if (lHallViewsData == null)
            {
                return null;
            }
            for (int i = 0; i < Size(); i++)
            {
                foreach (HallsData lHallData in ObjectAt(i).hallsData)
                {
                    if (lHallData.Id == lHallViewsData.HallId)
                    {
                        return lHallData;
                    }
                }
            }
            Debug.LogError("Not found parent for hallViews.HallId=" + lHallViewsData.HallId);
            return null;
        };

        AddSubStorageInfo(new SubStorageMetaInfo("hall_views", typeof(HallViewsData), "hallViewsData", hallViewsFinder));

        // Searches three levels deep: group, then hall, then view. It finds a parent only among
        // views already attached to halls.
        ParentFinderDelegate hallPrefabsFinder = delegate (AbstractStorageData data)
        {
            HallPrefabsData lHallPrefabsData = data as HallPrefabsData;
            if (lHallPrefabsData == null)
            {
                return null;
            }
            for (int i = 0; i < Size(); i++)
            {
                foreach (HallsData lHallData in ObjectAt( i ).hallsData)
                {
                    foreach (HallViewsData lHallViewsData in lHallData.hallViewsData)
                    {
                        if (lHallViewsData.Id == lHallPrefabsData.HallViewId)
                        {
                            return lHallViewsData;
                        }
                    }
                }
            }
            Debug.LogError("Not found parent for hallPrefab.HallViewId=" + lHallPrefabsData.HallViewId);
            return null;
        };

        AddSubStorageInfo(new SubStorageMetaInfo("hall_prefabs", typeof(HallPrefabsData), "hallPrefabsData", hallPrefabsFinder));

        // The maps start empty, so every lookup method returns null or 0 until Prepare has run.
        _hallViewsDataDict = new Dictionary<int, Dictionary<int, HallViewsData>>();
        _hallViewsIdToGroupId = new Dictionary<int, HallGroupsData>();
    }

    private static HallGroupsStorage _instance = null;

    public static HallGroupsStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HallGroupsStorage();
            }

            return _instance;
        }
    }

    public enum INDEXES
    {
        ID
    }

    /// <summary>
    /// Clears and rebuilds both maps, so it can be called again after a reload. It needs the
    /// groups, all their sub-rows and SettingListStorage loaded first.
    /// </summary>
    public void Prepare()
    {
        _hallViewsDataDict.Clear();
        _hallViewsIdToGroupId.Clear();

        int lSettingId;
        Dictionary<int, HallViewsData> lHallViewsDataDict;
        for (int i = 0; i < SettingListStorage.Get.Size(); ++i)
        {
            lSettingId = SettingListStorage.Get.ObjectAt(i).Id;
            lHallViewsDataDict = new Dictionary<int, HallViewsData>();

            for (int j = 0; j < Size(); ++j)
            {
                foreach (HallsData lHallsData in ObjectAt(j).hallsData)
                {
                    foreach (HallViewsData lHallViewsData in lHallsData.hallViewsData)
                    {
                        foreach (HallPrefabsData lHallPrefabsData in lHallViewsData.hallPrefabsData)
                        {
                            // The first prefab of the setting adds the view, and break stops a
                            // second Add for the same view. View ids must be unique across halls,
                            // since Dictionary.Add throws on a repeated key.
                            if (lHallPrefabsData.SettingId == lSettingId && lHallPrefabsData.HallViewId == lHallViewsData.Id)
                            {
                                lHallViewsDataDict.Add(lHallViewsData.Id, lHallViewsData);
                                break;
                            }
                        }
                    }
                }
            }

            // A setting with no matching views still gets an empty inner map, and setting ids must
            // be unique. For an unknown setting, the lookups return null rather than failing.
            _hallViewsDataDict.Add(lSettingId, lHallViewsDataDict);
        }

        for (int i = 0; i < Size(); ++i)
        {
            foreach (HallsData lHallsData in ObjectAt(i).hallsData)
            {
                foreach (HallViewsData lHallViewsData in lHallsData.hallViewsData)
                {
                    // If a view id repeats, the first group in storage order keeps it.
                    if (!_hallViewsIdToGroupId.ContainsKey(lHallViewsData.Id))
                    {
                        _hallViewsIdToGroupId.Add(lHallViewsData.Id, ObjectAt(i));
                    }
                }
            }
        }

        // Runs last, so the maze settings come from the same loaded groups as the maps.
        FillDirections();
    }
    //------------------------------------------------------------------------------------------------
    public void FillDirections()
    {
        // Cleared first so repeated calls do not hit duplicate keys. Keys are group ids as
        // invariant-culture strings.
        LevelResourceManager.DefaultMazeSettingsDict.Clear();
        for (int i = 0; i < Size(); ++i)
        {
            // Each set bit adds an enter angle and an exit angle 180 degrees apart. GateFlags 5
            // (0x1|0x4) gives enter {180, 90} and exit {0, 270}.
            int iForward = (ObjectAt(i).GateFlags & 0x1);
            int iBackward = (ObjectAt(i).GateFlags & 0x2);
            int iLeft = (ObjectAt(i).GateFlags & 0x4);
            int iRight = (ObjectAt(i).GateFlags & 0x8);

            DefaultMazeSettings defaultMazeSettings = new DefaultMazeSettings();
            if (iForward > 0)
            {
                defaultMazeSettings.DirectionsEnter.Add(180);
                defaultMazeSettings.DirectionsExit.Add(0);
            }
            if (iBackward > 0)
            {
                defaultMazeSettings.DirectionsEnter.Add(0);
                defaultMazeSettings.DirectionsExit.Add(180);
            }
            if (iLeft > 0)
            {
                defaultMazeSettings.DirectionsEnter.Add(90);
                defaultMazeSettings.DirectionsExit.Add(270);
            }
            if (iRight > 0)
            {
                defaultMazeSettings.DirectionsEnter.Add(270);
                defaultMazeSettings.DirectionsExit.Add(90);
            }
            LevelResourceManager.DefaultMazeSettingsDict.Add(ObjectAt(i).Id.ToString(CultureInfo.InvariantCulture), defaultMazeSettings);
        }
    }

    public int GetHallGroupIdByHallViewId(int iHallViewId)
    {
        // Returns 0 when the view is unknown or Prepare has not run.
        if (_hallViewsIdToGroupId.ContainsKey(iHallViewId))
        {
            return _hallViewsIdToGroupId[iHallViewId].Id;
        }
        return 0;
    }

    public HallGroupsData GetHallGroupByHallViewId(int iHallViewId)
    {
        if (_hallViewsIdToGroupId.ContainsKey(iHallViewId))
        {
            return _hallViewsIdToGroupId[iHallViewId];
        }

        return null;
    }

    public HallsData GetHallDataByHallViewId(int iSettingId, int iHallViewId)
    {
        if (!_hallViewsDataDict.ContainsKey(iSettingId))
        {
            return null;
        }

        if (!_hallViewsDataDict[iSettingId].ContainsKey(iHallViewId))
        {
            return null;
        }

        // The view came from the per-setting map, which Prepare fills from the same tree as the
        // group map. The group lookup therefore finds a group, and the hall is then matched by
        // HallId inside it.
        int lHallId = _hallViewsDataDict[iSettingId][iHallViewId].HallId;
        HallGroupsData lHallGroupsData = GetHallGroupByHallViewId(iHallViewId);
        foreach (HallsData lHallsData in lHallGroupsData.hallsData)
        {
            if (lHallsData.Id == lHallId)
            {
                return lHallsData;
            }
        }

        return null;
    }

    public List<int> GetPrefabIdList(int iSettingId, int iHallViewId)
    {
        List<int> lPrefabIdList = new List<int>();
        // Returns null for an unknown setting or view. A view is only in the map when it has a
        // prefab for that setting, so a non-null list holds at least one id.
        if (!_hallViewsDataDict.ContainsKey(iSettingId))
        {
            return null;
        }

        if (!_hallViewsDataDict[iSettingId].ContainsKey(iHallViewId))
        {
            return null;
        }

        foreach (HallPrefabsData lHallPrefabsData in _hallViewsDataDict[iSettingId][iHallViewId].hallPrefabsData)
        {
            // Drops repeated prefab ids and rows of other settings. For setting 1, rows (1,7),
            // (1,7), (2,9) give [7].
            if (!lPrefabIdList.Contains(lHallPrefabsData.PrefabId) && lHallPrefabsData.SettingId == iSettingId)
            {
                lPrefabIdList.Add(lHallPrefabsData.PrefabId);
            }
        }

        return lPrefabIdList;
    }

    /// <summary>
    /// Get random hall prefab id.
    /// </summary>
    /// <returns>The random hall prefab identifier.</returns>
    /// <param name="iSettingId">Setting identifier.</param>
    /// <param name="iHallViewId">Hall view identifier.</param>
    /// <param name="iLevelId">Level identifier.</param>
    public int GetRandomPrefabId(int iSettingId, int iHallViewId, int iLevelId)
    {
        List<int> lPrefabIdList = GetPrefabIdList(iSettingId, iHallViewId);
        if (lPrefabIdList == null)
        {
            // Returns 0 when the setting or view is not in the prepared map.
            return 0;
        }

        // Random.Range(int, int) excludes its upper bound, so the pick is among the first
        // prefabCount ids. With [7,8,9] and prefabCount 2, it returns 7 or 8.
        int prefabCount = LocationLevelData.GetBlockCount(iLevelId, lPrefabIdList.Count);

        return lPrefabIdList[UnityEngine.Random.Range(0, prefabCount)];
    }
}

public sealed class HallGroupsIdIndex : HashUniqueIndex<HallGroupsData, int>
{
    public HallGroupsIdIndex()
    {
    }

    public override int GetIndexField(HallGroupsData data)
    {
        return data.Id;
    }
}
