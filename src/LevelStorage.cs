using System.Collections.Generic;
using evbenia;
using UnityEngine;

/// <summary>
/// Level.
/// </summary>
public sealed class LevelData : AbstractStorageData
{
    public LevelData()
    {
    }

    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    [DataStorageMetaInfo("exp")]
    public int exp { get; set; }

    [DataStorageMetaInfo("bonus_id")]
    public int bonusId { get; set; }
}

public sealed class LevelDataIdIndex : HashUniqueIndex<LevelData, int>
{
    public LevelDataIdIndex()
    {
    }

    public override int GetIndexField(LevelData data)
    {
        return data.id;
    }
}


[DataStorageMetaInfo("levels")]
public sealed class LevelStorage : AbstractDataStorage<LevelData>
{

    /// <summary>
    /// Stays 0 until loadLevelInfo runs; 0 is also taken to mean the formula is off and every level
    /// comes from the table.
    /// </summary>
    int levelCalcFirst = 0; // уровневый индекс первого уравненного уровня
    int levelCalcExpAdd = 0;
    int levelCalcIntervalExpAdd = 0; // набавка опыта за каждый следующий уровень
    /// <summary>
    /// Only levelForExp applies this cap; expForLevel will compute any level asked for.
    /// </summary>
    int levelMax = 0; // наивысший уровень, при нулевом значении ограничение отсутствует
    Dictionary<int, LevelData> levels = new Dictionary<int, LevelData>();
    /// <summary>
    /// Cache of computed levels: First is the previous level's table exp (0 if absent), Second is
    /// the required exp.
    /// </summary>
    Dictionary<int, Pair<int, int>> calcLevels = new Dictionary<int, Pair<int, int>>();

    public LevelStorage() : base()
    {
        AddIndex(new LevelDataIdIndex());
    }

    private static LevelStorage _instance = null;

    public static LevelStorage Get
    {
        get
        {
            if (_instance == null )
            {
                _instance = new LevelStorage();
            }

            return _instance;
        }
    }

    public enum INDICES
    {
        ID
    }


    /// <summary>
    /// Rebuilds the id lookup after each load; a duplicate id would make Add throw.
    /// </summary>
    public override void StorageLoaded()
    {
        levels.Clear();
        for (int i = 0; i < Size(); i++)
        {
            levels.Add( ObjectAt( i ).id, ObjectAt( i ) );
        }
    }

    /// <summary>
    /// Exp needed to reach the given level, from the table below levelCalcFirst and from the
    /// formula at or above it.
    /// </summary>
    public int expForLevel(int level)
    {
        if (levelCalcFirst == 0) // конфиг ещё не загружен
        {
            loadLevelInfo();
        }

        // With the formula off or a level below the first computed one, the level must exist in
        // the table or the lookup throws.
        if (level < levelCalcFirst || levelCalcFirst == 0) // если уровень меньше первого уравненного, выщитываем без формулы
        {
            return levels[level].exp;
        }

        if (calcLevels.ContainsKey(level))
        {
            return calcLevels[level].Second;
        }

        int result = calcExpForLevel(level);

        int prev = 0;
        if (levels.ContainsKey(level - 1))
        {
            prev = levels[level - 1].exp;
        }
        else
        {
            // The result of this call is discarded, so prev stays 0.
            calcExpForLevel(level);
        }

        calcLevels[level] = new Pair<int, int>(prev, result);

        return calcLevels[level].Second;
    }

    /// <summary>
    /// For tl = level - levelCalcFirst + 1, returns tl*tl*add/2 + tl*(add/2 + expAdd) + exp of
    /// level levelCalcFirst-1, all in integer math before the float store. Example: first 10, add
    /// 100, expAdd 50, level 11: tl 2, 200 + 200 + base.
    /// </summary>
    private int calcExpForLevel(int level)
    {
        // выщитываем опыт необходимый для указанного уровня
        int ml = level;
        int exp_add = levelCalcExpAdd;
        int interval_exp_add = levelCalcIntervalExpAdd;
        int first_lvl = levelCalcFirst;

        // Requires levelCalcFirst - 1 to be a row in the table.
        int tl = ml - (first_lvl - 1);

        // вычисляем дельту по арифметической прогрессии и квадратичной прогрессии
        float result = ((tl * tl) * interval_exp_add / 2 + tl * ((interval_exp_add / 2) + exp_add) + levels[first_lvl - 1].exp);

        return (int)result;
    }

    private void loadLevelInfo()
    {
        levelMax = SettingsStorage.Get.getInt(SETTING.LEVEL_MAX);
        levelCalcFirst = SettingsStorage.Get.getInt(SETTING.LEVEL_CALC_FIRST);
        levelCalcIntervalExpAdd = SettingsStorage.Get.getInt(SETTING.LEVEL_CALC_INTERVAL_EXP_ADD);
        levelCalcExpAdd = SettingsStorage.Get.getInt(SETTING.LEVEL_CALC_EXP_ADD);
    }

    /// <summary>
    /// Returns the first level whose required exp is above exp, counting from 1 and stopped at
    /// levelMax when that is non-zero, or at the last table level when the formula is off.
    /// </summary>
    public int levelForExp(int exp)
    {
        if (levelCalcFirst == 0) // конфиг ещё не загружен
        {
            loadLevelInfo();
        }

        int level = 1;

        // Each step calls expForLevel; with the formula off the search stops at the last table level.
        while (expForLevel(level) <= exp && (level < levelMax || levelMax == 0)
            && (levelCalcFirst != 0 || levels.ContainsKey(level + 1)))
        {
            level++;
        }

        return level;

    }

    /// <summary>
    /// Table levels only; computed levels and unknown ids give 0.
    /// </summary>
    public int levelBonus(int level)
    {
        if (levels.ContainsKey(level))
        {
            return levels[level].bonusId;
        }

        return 0;
    }
}
