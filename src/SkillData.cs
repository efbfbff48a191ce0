/*
 * Data row for one skill, read by column name and identified by a string id. Unlike SetData, its
 * title and description are returned as stored, without going through LocalizationStorage.
 */
using evbenia;
using player;

//---------------------------------------------------------------
// Data format
public sealed class SkillData : AbstractStorageData
{
    public SkillData()
    {
    }
    
    [DataStorageMetaInfo("id")] public string id { get; set; }
    
    [DataStorageMetaInfo("description")] public string description { get; set; }
    
    [DataStorageMetaInfo("title")] public string title { get; set; }
    
    [DataStorageMetaInfo("group_id")] public int group_id { get; set; }
    
    [DataStorageMetaInfo("type")] public int type { get; set; }
}
