/*
 * Holds cut-scene records from "videos", each with dialog lines and conditions attached by videoId
 * through the id index. A scene fits a moment only when it has at least one condition and every
 * condition has the asked type and passes both its quest and location needs, so one condition of
 * another type rules the scene out.
 */
using UnityEngine;
using evbenia;

/// <summary>
/// Values compared with CusSceneConditionData.conditionType when isConditions is called.
/// </summary>
public static class CONDITION_TYPE
{
    public static readonly int BEFORE_LEVEL = 1;
    public static readonly int AFTER_LEVEL = 2;
}

public sealed class CutSceneDialogData : AbstractStorageData
{
    [DataStorageMetaInfo("video_id")]
    public int videoId {get; set;}
    [DataStorageMetaInfo("text")]
    public string text { get; set; }
}

public sealed class CusSceneConditionData : AbstractStorageData
{
    [DataStorageMetaInfo("video_id")]
    public int videoId {get; set;}
    [DataStorageMetaInfo("condition_type")]
    public int conditionType { get; set; }
    [DataStorageMetaInfo("value1")]
    public int value1 {get; set;}
    [DataStorageMetaInfo("value2")]
    public int value2 {get; set;}

    /// <summary>
    /// value1 is checked as a quest need and value2 as a location need; both must pass.
    /// </summary>
    public bool isCondition(int type)
    {
        if (type != conditionType)
        {
            return false;
        }

        return Need.CheckNeed(Need.NeedsType.NeedQuest, 0, value1) && 
                Need.CheckNeed(Need.NeedsType.NeedLocation, 0, value2); 
    }
}

public sealed class CutSceneData : AbstractStorageData
{
    public CutSceneData()
    {
        cutSceneConditions = new SubStorage<CusSceneConditionData>();
        cutSceneDialogs = new SubStorage<CutSceneDialogData>();
    }

    [DataStorageMetaInfo("code")]
    public string code {get; set;}
    [DataStorageMetaInfo("id")]
    public int id {get; set;}
    [DataStorageMetaInfo("title")]
    public string title {get; set;}

    public SubStorage<CutSceneDialogData> cutSceneDialogs {get; private set;}
    public SubStorage<CusSceneConditionData> cutSceneConditions {get; private set;}

    /// <summary>
    /// A scene with no conditions never matches, so there are no unconditional scenes.
    /// </summary>
    public bool isConditions(int type) {
        int cnt = cutSceneConditions.Count;
        if (cnt == 0)
        {
            return false;
        }

        for (int i = 0; i < cnt; ++i) { 
            if (!cutSceneConditions[i].isCondition(type))
            {
                return false;
            }
        }
        return true;
    }
}

public sealed class CutSceneDataIdIndex : HashUniqueIndex<CutSceneData, int>
{
    public override int GetIndexField(CutSceneData data)
    {
        return data.id;
    }
}

[DataStorageMetaInfo("videos")]
public sealed class CutScenesStorage : AbstractDataStorage<CutSceneData>
{
    public enum INDEX
    {
        ID
    }

    private static CutScenesStorage _instance;

    /// <summary>
    /// Both child tables find their parent scene by videoId through the id index added first.
    /// </summary>
    private CutScenesStorage()
    {
        AddIndex(new CutSceneDataIdIndex());
        AddSubStorageInfo(
            new SubStorageMetaInfo("video_dialogs", typeof(CutSceneDialogData),
                "cutSceneDialogs",
                delegate(AbstractStorageData data)
                {
                    CutSceneDialogData cdata = (CutSceneDialogData) data;
                    return SearchItemIntKey((int) INDEX.ID, cdata.videoId);
                }));

        AddSubStorageInfo(
            new SubStorageMetaInfo("video_conditions", typeof(CusSceneConditionData),
                "cutSceneConditions",
                delegate(AbstractStorageData data)
                {
                    CusSceneConditionData cdata = (CusSceneConditionData)data;
                    return SearchItemIntKey((int)INDEX.ID, cdata.videoId);
                }));
    }

    /// <summary>
    /// Created lazily on first access and reused afterwards.
    /// </summary>
    public static CutScenesStorage Get
    {
        get
        {
            if(_instance == null)
            {
                _instance = new CutScenesStorage();
            }

            return _instance;
        }
    }

    public CutSceneData GetCutScene(int id)
    {
        return SearchItemIntKey((int)INDEX.ID, id);
    }
}
