using evbenia;

/// <summary>
/// Элемент скидки
/// </summary>
public sealed class DiscountElementData : AbstractStorageData 
{
    /// <summary>
    /// Тип скидки
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Скидка на арматикул
        /// </summary>
        STORE_DISCOUNT_TYPE_ARTIKUL = 1,

        /// <summary>
        /// Скидка на тип аритикула
        /// </summary>
        STORE_DISCOUNT_TYPE_ARTIKUL_TYPE = 2
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public DiscountElementData()
    {
    }

    /// <summary>
    /// ID элемента скидки
    /// </summary>
    [DataStorageMetaInfo("id")]
    public int Id { get; set; }

    /// <summary>
    /// ID скидки
    /// </summary>
    [DataStorageMetaInfo("store_discount_id")]
    public int StoreDiscountId { get; set; }

    /// <summary>
    /// Тип
    /// </summary>
    [DataStorageMetaInfo("type")]
    public int Type { get; set; }

    /// <summary>
    /// Значение
    /// </summary>
    [DataStorageMetaInfo("value")]
    public int Value { get; set; }
}

/// <summary>
/// Данные скидок
/// </summary>
public sealed class DiscountData : AbstractStorageData, IContentGroupItem
{
    /// <summary>
    /// Иконки скидок
    /// </summary>
    private static readonly string DIRECTORY_DISCOUNT_ICONS = "StreamingAssets/images/discount/icons/";

    /// <summary>
    /// Конструктор
    /// </summary>
    public DiscountData()
    {
        // Created empty so discount element rows can be attached after load.
        Elements = new SubStorage<DiscountElementData>();
    }

    /// <summary>
    /// Идентификатор.
    /// </summary>
    [DataStorageMetaInfo("id")]
    public int Id { get; set; }

    /// <summary>
    /// Название.
    /// </summary>
    [DataStorageMetaInfo("title")]
    public string Title
    {
        // Localised on every read. The setter keeps the raw table value, so the loaded field stays
        // a key.
        get { return LocalizationStorage.text(_title); }
        set { _title = value; }
    }
    /// <summary>
    /// Holds the unlocalised title as loaded.
    /// </summary>
    private string _title;

    /// <summary>
    /// Скидка
    /// </summary>
    [DataStorageMetaInfo("discount")]
    public int Discount { get; set; }

    /// <summary>
    /// Уровень
    /// </summary>
    [DataStorageMetaInfo("level")]
    public int Level { get; set; }

    /// <summary>
    /// Конец времени существования скидки
    /// </summary>
    [DataStorageMetaInfo("time_end")]
    public double TimeEnd { get; set; }

    /// <summary>
    /// Начало времени существования скидки
    /// </summary>
    [DataStorageMetaInfo("time_start")]
    public double TimeStart { get; set; }

    /// <summary>
    /// Рестарт...
    /// </summary>
    [DataStorageMetaInfo("time_restart")]
    public double TimeRestart { get; set; }

    /// <summary>
    /// ID квеста, требуемого для доступности скидки
    /// </summary>
    [DataStorageMetaInfo("need_quest_id")]
    public int NeedQuestId { get; set; }

    /// <summary>
    /// ID арматикула требуемого для доступности скидки
    /// </summary>
    [DataStorageMetaInfo("need_artikul_id")]
    public int NeedArtikulId { get; set; }

    /// <summary>
    /// ID арматикула, который требуется при пропущенной покупке аритикула
    /// </summary>
    [DataStorageMetaInfo("missed_artikul_id")]
    public int MissedArtikulId { get; set; }

    /// <summary>
    /// ID арматикула, который требуется, когда надо показать скидку в магазине
    /// </summary>
    [DataStorageMetaInfo("missed_grade_artikul_id")]
    public int MissedGradeArtikulId { get; set; }

    /// <summary>
    /// Таймаут
    /// </summary>
    [DataStorageMetaInfo("timeout")]
    public double Timeout { get; set; }

    /// <summary>
    /// Флаги
    /// </summary>
    [DataStorageMetaInfo("flags")]
    public int Flags { get; set; }

    /// <summary>
    /// Иконка
    /// </summary>
    [DataStorageMetaInfo("icon")]
    public string Icon { get; set; }

    /// <summary>
    /// Элементы скидки
    /// </summary>
    public SubStorage<DiscountElementData> Elements { get; private set; }
    
    /// <summary>
    /// Иконка с указанием пути
    /// </summary>
    public string IconWithPath
    {
        get
        {
            // An Icon of "a.png" gives "StreamingAssets/images/discount/icons/a.png". An empty
            // Icon gives only the directory.
            return DIRECTORY_DISCOUNT_ICONS + Icon;
        }
    }

    /// <summary>
    /// Яляется ли группы блокированным контентом
    /// </summary>
    public bool isBlockedGroupContent { get; set; }
}
