/*
 * Holds dialogs loaded from "dialogs" with their steps from "dialog_steps" attached by dialog_id.
 * Two indexes serve lookups: a unique one by id and a non-unique one by the trigger type string,
 * so all dialogs sharing a trigger come back together as a list. DialogTrigger supplies the
 * trigger strings that callers pass in.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;

/// <summary>
/// Keys for GetDialogsByTrigger; they must match the tr_type text in the data exactly, since the
/// index hashes the raw string.
/// </summary>
public class DialogTrigger
{
    public const string LEVEL = "LEVEL";
    public const string FLOOR = "FLOOR";
    public const string ARTIFACT_USE = "ARTIFACT_USE";
    public const string MONSTER = "MONSTER";
    public const string ROOM_START = "ROOM_START";
    public const string ROOM_FIN = "ROOM_FIN";
    public const string QUEST_START = "QUEST_START";
    public const string QUEST_FIN = "QUEST_FIN";
}

public sealed class DialogStepData : AbstractStorageData
{
    public DialogStepData() : base()
    {
    }

    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    [DataStorageMetaInfo("dialog_id")]
    public int dialog_id { get; set; }

    [DataStorageMetaInfo("step_num")]
    public int step_num { get; set; }

    [DataStorageMetaInfo("npc1_id")]
    public int npc1_id { get; set; }

    [DataStorageMetaInfo("position")]
    public int position { get; set; }

    [DataStorageMetaInfo("replic")]
    public string replic { get; set; }
}

public sealed class DialogGroupData : AbstractStorageData
{
    public DialogGroupData() : base()
    {
    }

    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    [DataStorageMetaInfo("title")]
    public string title { get; set; }
}

public sealed class DialogData : AbstractStorageData
{
    public DialogData() : base()
    {
        dialogSteps = new SubStorage<DialogStepData>();
    }

    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    [DataStorageMetaInfo("group_id")]
    public int group_id { get; set; }

    [DataStorageMetaInfo("title")]
    public string title { get; set; }

    [DataStorageMetaInfo("comment")]
    public string comment { get; set; }

    [DataStorageMetaInfo("quest_id")]
    public int quest_id { get; set; }

    /// <summary>
    /// Key of DialogTriggerTypeIndex, compared with the DialogTrigger constants.
    /// </summary>
    [DataStorageMetaInfo("tr_type")]
    public string triggerType { get; set; }

    [DataStorageMetaInfo("tr_value")]
    public int triggerValue { get; set; }
    
    [DataStorageMetaInfo("tr_value2")]
    public int triggerValue2 { get; set; }

    [DataStorageMetaInfo("flags")]
    public int flags { get; set; }

    public SubStorage<DialogStepData> dialogSteps { get; private set; }
}

[DataStorageMetaInfo("dialogs")]
public sealed class DialogsStorage : AbstractDataStorage<DialogData>
{
    /// <summary>
    /// ID is 0 and TRIGGER_TYPE is 1, the same order in which the constructor adds the id and
    /// trigger-type indexes.
    /// </summary>
    public enum INDICES
    {
        ID,
        TRIGGER_TYPE
    }

    public DialogsStorage() : base()
    {
        AddIndex(new DialogDataIdIndex());
        AddIndex(new DialogTriggerTypeIndex());

        AddSubStorageInfo(
            new SubStorageMetaInfo("dialog_steps", typeof(DialogStepData), "dialogSteps",
                delegate(AbstractStorageData data)
                {
                    // Each step is attached to the dialog whose id equals its dialog_id.
                    return SearchItemIntKey((int)INDICES.ID, ((DialogStepData)data).dialog_id);
                })
        );

    }

    private static DialogsStorage _instance = null;

    /// <summary>
    /// Created lazily on first access and reused afterwards.
    /// </summary>
    public static DialogsStorage Get
    {
        get
        {
            if(_instance == null)
            {
                _instance = new DialogsStorage();
            }
            return _instance;
        }
    }

    public DialogData GetDialog(int dialogId)
    {
        return SearchItemIntKey((int)INDICES.ID, dialogId);
    }

    /// <summary>
    /// Returns every dialog whose triggerType equals the given string.
    /// </summary>
    public List<DialogData> GetDialogsByTrigger(string trigger_type)
    {
        return SearchList((int)INDICES.TRIGGER_TYPE, trigger_type); 
    }
}

public sealed class DialogDataIdIndex : HashUniqueIndex<DialogData, int>
{
    
    public override int GetIndexField(DialogData data)
    {
        return data.id;
    }
}

/// <summary>
/// Non-unique, unlike the id index, so many dialogs can share one trigger type.
/// </summary>
public sealed class DialogTriggerTypeIndex : HashIndex<DialogData, string>
{
    public override string GetIndexField(DialogData data)
    {
        return data.triggerType;
    }
}
