using evbenia;

/// <summary>
/// Данные DLC
/// </summary>
public sealed class DLCData : AbstractStorageData {
    /// <summary>
    /// Конструктор
    /// </summary>
    public DLCData() {
    }

    /// <summary>
    /// ID DLC
    /// </summary>
    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    /// <summary>
    /// ID DLC в Steam
    /// </summary>
    [DataStorageMetaInfo("steam_dlc_id")]
    public int appId { get; set; }

    /// <summary>
    /// ID бонуса, который надо применить
    /// </summary>
    [DataStorageMetaInfo("bonus_id")]
    public int bonusId { get; set; }

    /// <summary>
    /// Описание DLC
    /// </summary>
    [DataStorageMetaInfo("description")]
    public string decription { get; set; }

    /// <summary>
    /// Название DLC
    /// </summary>
    [DataStorageMetaInfo("title")]
    public string title { get; set; }
}

/// <summary>
/// Индекс DLC по его ID в Steam
/// </summary>
public sealed class DLCAppIdIndex : HashIndex<DLCData, int> {
    /// <summary>
    /// Конструктор
    /// </summary>
    public DLCAppIdIndex() : base() {
    }

    /// <summary>
    /// Поиск DLC в хранилище
    /// </summary>
    /// <param name="data">Данные DLC</param>
    /// <returns></returns>
    public override int GetIndexField(DLCData data) {
        // Keyed by the Steam id, not by the id column. A HashIndex does not require this key to be
        // unique.
        return data.appId;
    }
}

/// <summary>
/// Хранилище DLC
/// </summary>
[DataStorageMetaInfo("steam_dlc")]
public sealed class DLCStorage : AbstractDataStorage<DLCData> {
    
    /// <summary>
    /// Индексы
    /// </summary>
    public enum INDICES {
        /// <summary>
        /// Эта константа определяет запись по ключу ID DLC в Steam
        /// </summary>
        DLC_ID
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public DLCStorage() : base() {
        // The only index, matching INDICES.DLC_ID = 0.
        this.AddIndex(new DLCAppIdIndex());
    }

    /// <summary>
    /// Статический экземпляр класса
    /// </summary>
    private static DLCStorage _instance = null;

    /// <summary>
    /// Получить статический экземпляр класса
    /// </summary>
    public static DLCStorage Get {
        // Created on first access and reused afterwards.
        get {
            if (_instance == null) {
                _instance = new DLCStorage();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Получить DLC по его ID в Steam
    /// </summary>
    /// <param name="appId"></param>
    /// <returns></returns>
    public DLCData getDlc(int appId)
    {
        // appId is the Steam DLC id from steam_dlc_id, not the table's id.
        return this.SearchItemIntKey((int)INDICES.DLC_ID, appId);
    }
}
