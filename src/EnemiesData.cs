/*
 * Describes enemy rows for the data storage: each property maps to a named column through its
 * DataStorageMetaInfo attribute. Each enemy also owns a sub-storage of kill conditions.
 * GetConditionsByType filters those conditions by ConditionKillEnemyType, and GetNeedWeaponPower
 * builds on it to read a single number. EnemiesIdIndex makes the enemy id the key of a unique hash
 * index.
 */
using System.Collections.Generic;
using System;
using evbenia;
using UnityEngine;

/// <summary>
/// One kill condition of an enemy; Type holds the int value of a ConditionKillEnemyType.
/// </summary>
public sealed class EnemiesConditionData : AbstractStorageData
{
    public EnemiesConditionData()
    {
    }

    [evbenia.DataStorageMetaInfo("id")]
    public int Id { get; set; }

    [evbenia.DataStorageMetaInfo("enemy_id")]
    public int EnemyId { get; set; }

    /// <summary>
    /// Maps to ConditionKillEnemyType.
    /// </summary>
    [evbenia.DataStorageMetaInfo("type")]
    public int Type { get; set; }

    [evbenia.DataStorageMetaInfo("value1")]
    public int Value1 { get; set; }

    [evbenia.DataStorageMetaInfo("value2")]
    public int Value2 { get; set; }
}

/// <summary>
/// One enemy row; its conditions sub-storage is created empty and filled by the storage loader.
/// </summary>
public sealed class EnemiesData : AbstractStorageData
{
    /// <summary>
    /// Each member takes the int value of the matching EnemyTypes member, so casting between the
    /// two keeps the value.
    /// </summary>
    public enum ObjectType { COMMON = (int)EnemyTypes.COMMON, BOSS = (int)EnemyTypes.BOSS, ELITE = (int)EnemyTypes.ELITE, COMPANION = (int)EnemyTypes.COMPANION }

    public EnemiesData()
    {
        Conditions = new SubStorage<EnemiesConditionData>();
    }

    [evbenia.DataStorageMetaInfo("id")]
    public int Id { get; set; }

    [evbenia.DataStorageMetaInfo("group_id")]
    public int GroupId { get; set; }

    [evbenia.DataStorageMetaInfo("type")]
    public int Type { get; set; }

    [evbenia.DataStorageMetaInfo("title")]
    public String Title { get; set; }

    [evbenia.DataStorageMetaInfo("strafe")]
    public int Strafe { get; set; }

    [evbenia.DataStorageMetaInfo("chase")]
    public int Chase { get; set; }

    [evbenia.DataStorageMetaInfo("attack_type")]
    public int AttackType { get; set; }

    [evbenia.DataStorageMetaInfo("lefthand")]
    public int LeftHand { get; set; }

    [evbenia.DataStorageMetaInfo("righthand")]
    public int RightHand { get; set; }

    [evbenia.DataStorageMetaInfo("prefab_id")]
    public int PrefabId { get; set; }

    /// <summary>
    /// The chase columns are kept as strings, not numbers, so their text stays as read.
    /// </summary>
    [evbenia.DataStorageMetaInfo("chase_time")]
    public String ChaseTime { get; set; }

    [evbenia.DataStorageMetaInfo("chase_normal_time")]
    public String ChaseNormalTime { get; set; }

    [evbenia.DataStorageMetaInfo("chase_max_distance")]
    public String ChaseMaxDistance { get; set; }

    [evbenia.DataStorageMetaInfo("chase_delta_distance")]
    public String ChaseDeltaDistance { get; set; }

    [evbenia.DataStorageMetaInfo("chase_atack_distance")]
    public String ChaseAttackDistance { get; set; }

    [evbenia.DataStorageMetaInfo("damage")]
    public int Damage { get; set; }

    [evbenia.DataStorageMetaInfo("damage_max")]
    public int DamageMax { get; set; }

    [evbenia.DataStorageMetaInfo("damage_type_id")]
    public int DamageTypeId { get; set; }

    [evbenia.DataStorageMetaInfo("destroy_type")]
    public int DestroyType { get; set; }

    [evbenia.DataStorageMetaInfo("life")]
    public int Life { get; set; }

    [evbenia.DataStorageMetaInfo("bonus")]
    public int Bonus { get; set; }

    [evbenia.DataStorageMetaInfo("qte_bonus")]
    public int QTEBonus { get; set; }

    [evbenia.DataStorageMetaInfo("ability_grade")]
    public int AbilityGrade { get; set; }

    [evbenia.DataStorageMetaInfo("difficulty_id")]
    public int Difficulty { get; set; }

    [evbenia.DataStorageMetaInfo("setting_id")]
    public int SettingId { get; set; }

    [evbenia.DataStorageMetaInfo("score")]
    public int score { get; set; }

    [evbenia.DataStorageMetaInfo("skill_pvp")]
    public String PVPSkill { get; set; }

    [evbenia.DataStorageMetaInfo("size")]
    public int Size { get; set; }

    /// <summary>
    /// Created empty by the constructor, so it is non-null unless something replaces it through the
    /// public setter.
    /// </summary>
    public SubStorage<EnemiesConditionData> Conditions { get; set; }

    /// <summary>
    /// Returns a new list in storage order; it is empty when nothing matches, never null.
    /// </summary>
    public List<EnemiesConditionData> GetConditionsByType(ConditionKillEnemyType type)
    {
        List<EnemiesConditionData> result = new List<EnemiesConditionData>();
        // Compares the raw int Type with the enum's int value, so a row whose type number has no
        // enum member never matches.
        for (int i = 0; i < Conditions.Count; ++i)
        {
            EnemiesConditionData condData = Conditions[i];

            if (condData.Type == ( int )type)
            {
                result.Add(condData);
            }
        }

        return result;
    }

    /// <summary>
    /// Value1 of the first NEED_WEAPON_POWER condition, or 0 when there is none; extra conditions
    /// are only logged and ignored.
    /// </summary>
    public int GetNeedWeaponPower()
    {
        const string NEED_WEAPON_POWER_WARNING_MESSAGE = "Too many weapon power conditions for enemy!";

        int result = 0;

        List<EnemiesConditionData> conditions = GetConditionsByType(ConditionKillEnemyType.NEED_WEAPON_POWER);
        if (conditions.Count > 0)
        {
            // Only the first match counts: with values 50 and 80 the result is 50, and a warning
            // is logged.
            result = conditions[0].Value1;
            if (conditions.Count > 1)
            {
                Debug.LogWarning(NEED_WEAPON_POWER_WARNING_MESSAGE);
            }
        }

        return result;
    }
}

public sealed class EnemiesIdIndex : HashUniqueIndex<EnemiesData, int>
{
    public EnemiesIdIndex()
    {
    }

    public override int GetIndexField(EnemiesData data)
    {
        return data.Id;
    }
}
