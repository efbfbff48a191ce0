using evbenia;

/// <summary>
/// Тип урона (DamageType)
/// </summary>
public sealed class DamageTypeData : AbstractStorageData {
    /// <summary>
    /// Конструктор
    /// </summary>
    public DamageTypeData(){
    }

    /// <summary>
    /// ID игрового типа урона
    /// </summary>
    [DataStorageMetaInfo("id")]
    public int Id { get; set; }

    /// <summary>
    /// Название типа урона
    /// </summary>
    [DataStorageMetaInfo("title")]
    public string Title { get; set; }
    
    /// <summary>
    /// ID игрового навыка
    /// </summary>
    [DataStorageMetaInfo("skill_id")]
    public string SkillId { get; set; }

    /// <summary>
    /// Привязанный эффект
    /// </summary>
    [DataStorageMetaInfo("effect_id")]
    public int EffectId { get; set; }

    /// <summary>
    /// Вероятность дебаффа
    /// </summary>
    [DataStorageMetaInfo("probability")]
    public int Probability { get; set; }

    /// <summary>
    /// Минимум урона дебаффа.
    /// </summary>
    [DataStorageMetaInfo("min_damage")]
    public int MinDamage { get; set; }
}

/// <summary>
/// Индекс типа урона
/// </summary>
public sealed class DamageTypeIdIndex : HashUniqueIndex<DamageTypeData, int> {
    /// <summary>
    /// Конструктор
    /// </summary>
    public DamageTypeIdIndex() : base() {
    }

    /// <summary>
    /// Поиск типа урона по ID игрового типа урона
    /// </summary>
    /// <param name="data">Тип урона</param>
    /// <returns></returns>
    public override int GetIndexField(DamageTypeData data) {
        // Key of a unique index: damage type ids must not repeat.
        return data.Id;
    }
}

/// <summary>
/// Хранилище типов урона
/// </summary>
[DataStorageMetaInfo("damage_types")]
public sealed class DamageTypeStorage : AbstractDataStorage<DamageTypeData> 
{
    /// <summary>
    /// Индексы
    /// </summary>
    public enum INDICES {
		ID
	}

    /// <summary>
    /// Конструктор
    /// </summary>
    public DamageTypeStorage() : base() {
        // The only index, matching INDICES.ID = 0 used in GetByDamageTypeId.
        this.AddIndex(new DamageTypeIdIndex());
    }

    /// <summary>
    /// Статический экземпляр класса
    /// </summary>
    private static DamageTypeStorage _instance = null;

    /// <summary>
    /// Получить статический экземпляр класса
    /// </summary>
    public static DamageTypeStorage Get {
        // Created on first access and reused afterwards.
        get {
            if (_instance == null) {
                _instance = new DamageTypeStorage();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Получить тип урона по ID типа урона
    /// </summary>
    /// <param name="damageTypeId"></param>
    /// <returns></returns>
    public DamageTypeData GetByDamageTypeId(int damageTypeId)
    {
        // Looks up by the id column, not by SkillId or EffectId.
        return this.SearchItemIntKey((int)DamageTypeStorage.INDICES.ID, damageTypeId);
    }
}
