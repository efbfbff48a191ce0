using evbenia;
using evbenia.network;

/// <summary>
/// Объект, связанный с группой контента
/// </summary>
public sealed class ContentGroupItemData : AbstractStorageData
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ContentGroupItemData(){
    }

    /// <summary>
    /// Тип объекта
    /// </summary>
    [DataStorageMetaInfo("object_type")]
    public string ObjectType { get; set; }

    /// <summary>
    /// ID объекта
    /// </summary>
    [DataStorageMetaInfo("object_id")]
    public int ObjectId { get; set; }

    /// <summary>
    /// ID группы контента
    /// </summary>
    [DataStorageMetaInfo("content_group_id")]
    public int ContentGroupId { get; set; }
}

/// <summary>
/// Группы контента
/// </summary>
public sealed class ContentGroupData  : AbstractStorageData
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ContentGroupData(){
        // Created empty so rows from content_group_items can be attached by the storage's parent
        // finder.
        listItemsData = new SubStorage<ContentGroupItemData>();
    }

    /// <summary>
    /// ID группы
    /// </summary>
    [DataStorageMetaInfo("id")]
    public int Id { get; set; }

    /// <summary>
    /// Название группы
    /// </summary>
    [DataStorageMetaInfo("title")]
    public string Title { get; set; }

    /// <summary>
    /// Связанные с группой объекты
    /// </summary>
    public SubStorage<ContentGroupItemData> listItemsData {get; private set;}

}
