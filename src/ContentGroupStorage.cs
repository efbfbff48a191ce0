using evbenia;
using UnityEngine;


/// <summary>
/// Индексы группы контента с ID
/// </summary>
public sealed class ContentGroupDataIdIndex : HashUniqueIndex<ContentGroupData, int>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ContentGroupDataIdIndex(){
    }

    /// <summary>
    /// Поиск группы. Деление на группы
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override int GetIndexField(ContentGroupData data){
        // Key of a unique index: group ids must not repeat.
        return data.Id;
    }
}

/// <summary>
/// Хранилище группы контента
/// </summary>
[DataStorageMetaInfo("content_groups")]
public sealed class ContentGroupStorage : AbstractDataStorage<ContentGroupData>
{
    /// <summary>
    /// Индексы
    /// </summary>
    public enum INDEX {
        ID
    }

    /// <summary>
    /// Статический экземпляр класса
    /// </summary>
    private static ContentGroupStorage _instance;

    /// <summary>
    /// Private: use Get. The ID index is added first, matching INDEX.ID = 0.
    /// </summary>
    private ContentGroupStorage(){
        AddIndex(new ContentGroupDataIdIndex());
        ParentFinderDelegate parenter = delegate(AbstractStorageData data) {
            // A direct cast: a row of another type throws here instead of being skipped.
            ContentGroupItemData cdata = (ContentGroupItemData)data;
            return SearchItemIntKey((int)INDEX.ID, cdata.ContentGroupId);
        };

        AddSubStorageInfo(new SubStorageMetaInfo("content_group_items", typeof(ContentGroupItemData), "listItemsData", parenter));
    }

    /// <summary>
    /// Получить статический экземпляр класса
    /// </summary>
    public static ContentGroupStorage Get {
        get { 
            if (_instance == null)
            {
                _instance = new ContentGroupStorage();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Получить игровые группы
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public ContentGroupData GetContentGroup(int groupId)
    {
        return SearchItemIntKey((int)INDEX.ID, groupId);
    }

    /// <summary>
    /// Загрузка хранилища
    /// </summary>
    public override void StorageLoaded()
    {
        // Runs after the table finishes loading. Every load ends with all groups closed through
        // ContentGroups.
        ContentGroups.Get.CloseAllGroups();
    }
}
