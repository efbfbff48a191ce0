/*
 * Stores artifact sets keyed by id and attaches each artifact_set_needs row to the set whose id
 * equals its setId. Its list methods return sets, optionally leaving out those flagged
 * isBlockedGroupContent. Lists by type come back sorted by the sort field, while the full list
 * keeps storage order.
 */
using UnityEngine;    
using evbenia;
using System.Collections.Generic;  
using System;
using player.farm;
using farm.machine;


[DataStorageMetaInfo("artifact_sets", false)]
public sealed class SetStorage : AbstractDataStorage<SetData> 
{  
    public enum INDICES
    {
        ID
    }
    
    public SetStorage()
    {
        AddIndex(new SetDataIdIndex());
        
        // Finds the parent set of a need row through the ID index.
        var id_set_parent_finder =  new ParentFinderDelegate(delegate (AbstractStorageData data) 
            {
                SetNeedData set_need = data as SetNeedData;
                return SearchItemIntKey((int)INDICES.ID, set_need.setId);
            }
        );
        AddSubStorageInfo(new SubStorageMetaInfo("artifact_set_needs", typeof(SetNeedData), "setNeedDataList", id_set_parent_finder));
	}

    private static SetStorage _instance = null;

    /// <summary>
    /// Created on first read and reused afterwards.
    /// </summary>
    public static SetStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SetStorage();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Builds a new list on each call, so callers may change it without touching the storage.
    /// </summary>
    public List<SetData> getSetsList(bool isExcludeContentGroupBlocking = false)
    {
        List<SetData> list = new List<SetData>();

        int size = Size();

        for (int i=0; i<size; ++i)
        {
            SetData set = ObjectAt(i);
            if (isExcludeContentGroupBlocking)
            {
                if (!set.isBlockedGroupContent)
                {
                    list.Add(set);
                }
            }
            else
            {
                list.Add(set);
            }
        }

        return list;
    }

    /// <summary>
    /// Filters by type, then sorts by sort in ascending order; List.Sort is not stable, so sets
    /// with equal sort values may come back in any order. Sort values 5, 1, 5 come back as 1, 5, 5.
    /// </summary>
    public List<SetData> getSetsListByType(int type, bool isExcludeContentGroupBlocking = false)
    {
        List<SetData> list = new List<SetData>();

        int size = Size();

        for (int i=0; i<size; ++i)
        {
            SetData set = ObjectAt(i);
            if (isExcludeContentGroupBlocking)
            {
                if (!set.isBlockedGroupContent && set.type == type)
                {
                    list.Add(set);
                }
            }
            else
            {
                if (set.type == type)
                {
                    list.Add(set);
                }
            }
        }

        list.Sort(CompareItems);
        return list;
    }
    
    /// <summary>
    /// Returns 1, -1 or 0 from plain comparisons, so extreme sort values cannot overflow as a
    /// subtraction could.
    /// </summary>
    private int CompareItems(SetData item1, SetData item2)
    {
        if (item1.sort > item2.sort)
            return 1;
        if (item1.sort < item2.sort)
            return -1;
        return 0;
    }


    /// <summary>
    /// Looks the set up through the ID index.
    /// </summary>
    public SetData getSet(int setId)
    {
        return SearchItemIntKey((int)INDICES.ID, setId);
    }
}
