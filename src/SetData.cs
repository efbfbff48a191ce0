/*
 * Data row for one artifact set, filled from the artifact_sets table by column name; SetStorage
 * attaches its need rows into setNeedDataList. The title and description setters keep the raw
 * stored text, and the getters pass it through LocalizationStorage.text on every read, so a value
 * read back need not equal the one set.
 */
using evbenia;
using play.artikulbox;
using UnityEngine;

public sealed class SetData : AbstractStorageData,  IContentGroupItem
{
    /// <summary>
    /// The setter is private: the list object is created once in the constructor and then filled
    /// through the sub-storage entry named setNeedDataList.
    /// </summary>
    public SubStorage<SetNeedData> setNeedDataList { get; private set; }
    
    public SetData()
    {
        setNeedDataList = new SubStorage<SetNeedData>();
    }

    [DataStorageMetaInfo("sort")] public int sort { get; set; }

    private string _description;
    [DataStorageMetaInfo("description")]
    public string description
    {
        get { return LocalizationStorage.text(_description); }
        set { _description = value; }
    }

    private string _title;
    [DataStorageMetaInfo("title")]
    public string title
    {
        get {  return LocalizationStorage.text(_title); }
        set { _title = value; }
    }

    [DataStorageMetaInfo("type")] public int type { get; set; }

    [DataStorageMetaInfo("level")] public int level { get; set; }

    [DataStorageMetaInfo("v_prod")] public int vProd { get; set; }

    [DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }

    [DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }
    
    [DataStorageMetaInfo("wall_post_picture")] public string wallPostPicture { get; set; }
    
    [DataStorageMetaInfo("flags")] public int flags { get; set; }

    [DataStorageMetaInfo("wall_post_text")]public string wallPostText { get; set; }

    [DataStorageMetaInfo("id")] public int id { get; set; }
    
    [DataStorageMetaInfo("tab_id")] public int tabId { get; set; }

    [DataStorageMetaInfo("group_id")] public int groupId { get; set; }

    /// <summary>
    /// Has no column attribute, so it is not read from the table; SetStorage's list methods can
    /// leave out sets where it is true.
    /// </summary>
    public bool isBlockedGroupContent { get; set; }
    
    /// <summary>
    /// Looks the artikul up by artikulId on every read; nothing is cached.
    /// </summary>
    public Texture2D IconTexture
    {
        get {
            ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
            return artikul.GetTexture();
        }
    }
}
