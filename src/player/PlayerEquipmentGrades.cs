/*
 * Computes equipment upgrade (grade) data for an artikul by combining its static definition from
 * ArtikulsStorage with the player's saved grade from UserArtikulsStorage. Most methods resolve the
 * current grade, taking 0 when the player has no record, and collect per-grade skill values
 * through GetUpgradeSkills. They then either compare two grades or turn the values into localized
 * text through PlayerSkills and LocalizationStorage token patterns. GetNextGradeData finds the
 * grade one above the saved grade and feeds both the eligibility checks and UpgradeArtikul.
 * UpgradeArtikul is the only method here that changes state: it raises and saves the grade, then
 * notifies energy, quests, stats, events and the top-grade map.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace player
{
/// <summary>
/// Holds only static methods, keeps no state of its own and reads everything from the storage
/// singletons on each call.
/// </summary>
public sealed class PlayerEquipmentGrades
{

    /// <summary>
    /// получить данные о следующей стадии улучшения
    /// </summary>
    public static ArtikulGrade GetNextGradeData(int artikulId)
    {
        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
        UserArtikulData artikulUser = UserArtikulsStorage.Get.GetArtikul(artikulId);
        // Both the static definition and the player's record must exist; an artikul the player has
        // no record of has no next grade.
        if (artikulData == null || artikulUser == null) return null;
        if (artikulData.grades == null || artikulData.grades.Count == 0) return null;
        // The wanted entry is the one exactly one above the saved grade, e.g. saved grade 2 looks
        // for grade 3; entries are matched by their grade value, not by list position.
        int reqTargetGrade = artikulUser.grade + 1;
        for (int i = 0; i < artikulData.grades.Count; i++)
        {
            if (artikulData.grades[i].grade == reqTargetGrade)
            {
                return artikulData.grades[i];
            }
        }
        // Reached when no entry has that grade, which is also how the top grade shows up: with
        // entries 1 to 3 and saved grade 3, nothing matches grade 4.
        return null;
    }

    /// <summary>
    /// может ли игрок купить предложенное улучшение
    /// (проверяет золото)
    /// </summary>
    public static bool IsPlayerCanUpgradeEquip(int artikulId)
    {
        ArtikulGrade targetGradeData = GetNextGradeData(artikulId);
        if (targetGradeData == null) return false;

        // The price is read in the currency the grade names, so each grade can cost a different
        // money type.
        int currentUserMoney = PlayerMoney.Get.GetMoneyTyped(targetGradeData.moneyType);
        // Only money is checked here; the level and honor requirements are checked by
        // CanUpgradeToNextGrade.
        if (currentUserMoney < targetGradeData.money) return false;

        return true;

    }

    /// <summary>
    /// Looks among the grade-0 skills for one that PlayerSkills marks as ignoring grade and returns
    /// its id with its value; the pair (null, -1) means none was found.
    /// </summary>
    public static Pair<string, int> GetBuffSkill(int artikulId)
    {
        Dictionary<string, int> targetGrade = GetUpgradeSkills(artikulId, 0);
        List<string> skills = new List<string>(targetGrade.Keys);
        // Keys are scanned in the dictionary's enumeration order and the first match wins, so when
        // there are several such skills only one is returned.
        for (int i = 0; i < skills.Count; i++)
        {
            // если нашли id скила, который выдается всегда
            if (PlayerSkills.Get.IsSkillIgnoreGrade(skills[i]))
            {
                return new Pair<string, int>(skills[i], targetGrade[skills[i]]);
            }
        }
        return new Pair<string, int>(null, -1);
    }

    /// <summary>
    /// Fills the skill's localized pattern with val in place of %delta_value%; returns null when
    /// the skill has no pattern, so callers must handle a missing description.
    /// </summary>
    public static string GetBuffDescription(string skill, int val)
    {
        string skillPattern = PlayerSkills.GetPatternBySkill(skill);
        if (string.IsNullOrEmpty(skillPattern)) return null;

        List<Pair<string, string>> tokenDatas = new List<Pair<string, string>>();
        tokenDatas.Add(new Pair<string, string>("%delta_value%", val.ToString()));
        return LocalizationStorage.tokenText(skillPattern, tokenDatas);
    }

    /// <summary>
    /// получить список навыков (id) для target стадии апгрейда
    /// </summary>
    public static Dictionary<string, int> GetUpgradeSkills(int artikulId, int grade)
    {
        // An empty dictionary, never null, is returned for an unknown artikul, so callers can read
        // Keys and Count without a null check.
        Dictionary<string, int> retDictionary = new Dictionary<string, int>();

        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
        if (artikulData == null) return retDictionary;

        for (int i = 0; i < artikulData.skills.Count; i++)
        {
            // Skills flagged as ignoring grade are taken whatever grade is asked for, so they
            // appear in the result for every grade, including grade 0.
            if (artikulData.skills[i].grade == grade ||
                PlayerSkills.Get.IsSkillIgnoreGrade(artikulData.skills[i].skillId))
            {
                // Add throws if a skill id matches twice, for example a grade-ignoring skill
                // listed under several grades, so each matching id must occur once in the
                // artikul's skill list.
                retDictionary.Add(artikulData.skills[i].skillId, artikulData.skills[i].value);
            }


        }
        return retDictionary;
    }

    /// <summary>
    /// получить значение навыка (skillId) для стадии апгрейда (user.grade)
    /// </summary>
    public static int GetArtikulGradeValue(int artikulId, string skillId)
    {
        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);

        if(artikulData == null)
        {
            return -1;
        }

        // A player with no record of the artikul is treated as grade 0.
        int currentArtGrade  = 0;
        UserArtikulData user = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        if (user != null) currentArtGrade = user.grade;

        // Delegates to the overload, which loads the artikul again; -1 comes back both for an
        // unknown artikul and for a skill absent at that grade.
        return PlayerEquipmentGrades.GetArtikulGradeValue(artikulId, currentArtGrade, skillId);
    }

    public static int GetArtikulGradeValue(int artikulId, int grade, string skillId)
    {
        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);

        if (artikulData == null)
        {
            return -1;
        }     

        for (int i = 0; i < artikulData.skills.Count; i++)
        {
            int skillDataGrade = artikulData.skills[i].grade;
            string skillDataId = artikulData.skills[i].skillId;
            // Needs an exact match on both grade and id; unlike GetUpgradeSkills, grade-ignoring
            // skills are not matched at other grades.
            if (skillDataGrade == grade && skillDataId == skillId)
            {
                return artikulData.skills[i].value;
            }
        }
        return -1;
    }


    /// <summary>
    /// получить разницу для каждого скилла
    /// </summary>
    public static Dictionary<string, int> GetSkillIncrements(int artikulId, int targetGrade)
    {
        // Compares the grade just below targetGrade with targetGrade; for targetGrade 1 that is
        // grade 0.
        Dictionary<string, int> currentGradeStats = GetUpgradeSkills(artikulId, targetGrade - 1);
        Dictionary<string, int> targetGradeStats = GetUpgradeSkills(artikulId, targetGrade);
        Dictionary<string, int> retMap = new Dictionary<string, int>();

        // сначала вычитаем старое из новых значений
        List<string> skills = new List<string>(currentGradeStats.Keys);
        for (int i = 0; i < skills.Count; i++)
        {
            // Every previous-grade value goes in negated first, so a skill dropped at the target
            // grade stays as a negative delta.
            retMap.Add(skills[i], -currentGradeStats[skills[i]]);
        }

        skills = new List<string>(targetGradeStats.Keys);
        // затем добавляем новые
        for (int i = 0; i < skills.Count; i++)
        {
            string skillId = skills[i];
            if (retMap.ContainsKey(skillId))
            {
                // Example: grade 1 attack 10, grade 2 attack 15 and defense 3 gives attack -10 +
                // 15 = 5, and defense 3 from the else branch. A grade-ignoring skill has the same
                // value on both sides, so it comes out as 0.
                retMap[skillId] += targetGradeStats[skillId];
            }
            else
            {
                retMap.Add(skillId, targetGradeStats[skillId]);
            }
        }
        return retMap;
    }

    /// <summary>
    /// анкупит новый уровень артикула
    /// </summary>
    public static bool UpgradeArtikul(int artikulId)
    {
        // GetNextGradeData returns null when this record is missing, so once the check below
        // passes, userArtikulData is known to be set.
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulId);

        ArtikulGrade targetGradeData = GetNextGradeData(artikulId);
        if (targetGradeData == null) return false;

        // Only the player level is checked before applying the grade; money and honor are neither
        // tested nor charged in this method.
        if(targetGradeData.level > Player.Get.playerData.userLevel)
        {
            return false;
        }

        // Saved before any notification, so the calls that receive userArtikulData work from the
        // new grade.
        userArtikulData.grade += 1;
        UserArtikulsStorage.Get.SaveObject(userArtikulData);

        // выдаем энергию
        EnergyHelper.Get.SetMaxEnergyAfterUpgrade(userArtikulData);

        PlayerQuest.Instance.CheckAddNewUserQuest();
        // сообщаем, что изменились статы
        PlayerLevelInfo.Get.ModifyAllPlayerStats();

        evbenia.EventManager.Get.FireEvent(evbeNiaHooks.UpgradeArtikul, new evbenia.EventData(userArtikulData.artikulId));
        evbenia.EventManager.Get.CommitSyncEvents();
        
        PlayerEquipment.Get.UpdateTopGradesMap(userArtikulData);
        // true means the grade was raised and saved; false means there is no next grade or the
        // player level is too low, and nothing was changed.
        return true;
    }

    /// <summary>
    /// получить описание для окошка, которое описывает, на сколько улучшит навыки
    /// следующая стадия улучшения
    /// </summary>
    public static string GetArtikulUpgradeDescription(ArtikulData artikulData, ArtikulGrade artikulGrade)
    {
        // A null grade, meaning there is no next stage, and a grade with no skill changes both
        // show the same localized text.
        if (artikulGrade == null) return LocalizationStorage.text("equipment.grade_is_equal");

        Dictionary<string, int> increments = GetSkillIncrements(artikulData.id, artikulGrade.grade);
        // Count is 0 only when neither grade has any skill entry; zero deltas still count, so a
        // grade-ignoring skill on its own keeps the result non-empty.
        if (increments.Count == 0) return LocalizationStorage.text("equipment.grade_is_equal");

        return PlayerSkills.GetDescriptionByDiff(increments, true);
    }

    /// <summary>
    /// получить навыки (id) для текущей стадии апгрейда
    /// </summary>
    public static Dictionary<string, int> GetCurrentGradeSkills(ArtikulData artikulData)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;
        // Uses the same grade resolution as elsewhere: no player record means grade 0.
        Dictionary<string, int> upgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);
        return upgradeScils;
    }

    /// <summary>
    /// получить описание для текущей или таргспецифик стадии улучшения
    /// </summary>
    public static string GetCurrentGradeDescription(ArtikulData artikulData, int targetGrade = -1, bool isNeedPlus = false)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;
        // The default -1 means use the saved grade; any other value, even 0, overrides it.
        currentGrade = (targetGrade != -1) ? targetGrade : currentGrade;
        Dictionary<string, int> upgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);

        return PlayerSkills.GetDescriptionByDiff(upgradeScils, isNeedPlus);
    }

    public static string GetGradeLastDescription(ArtikulData artikulData, int targetGrade=-1)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;
        currentGrade = (targetGrade != -1) ? targetGrade : currentGrade;
        Dictionary<string, int> upgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);

        string tempDesc = PlayerSkills.GetDescriptionByDiff(upgradeScils, false);
        // Keeps only the text after the last line break; with no break the whole description is
        // returned, e.g. "A\nB" gives "B".
        string[] tempStr = tempDesc.Split(new[] { '\n' });
        string lastString = tempStr[tempStr.Length-1];
        

        return lastString;
    }
    /// <returns> массив значений для скилов
    /// первое значение - текущее
    /// второе значение -следующее
    /// </returns>
    public static List<Pair<string, int>[]> GetNextGradeDiffDescription2(ArtikulData artikulData, int targetGrade)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;
        Dictionary<string, int> currentUpgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);
        
        
        Dictionary<string, int> targetUpgradeScils = GetUpgradeSkills(artikulData.id, targetGrade);

        List<Pair<string, int>[]> retList = new List<Pair<string, int>[]>();

        List<string> skills = new List<string>(targetUpgradeScils.Keys);
        for (int i = 0; i < skills.Count; i++)
        {
            // Only skills present at both grades are kept; skills that are new at the target grade
            // and skills it drops are skipped.
            if (!currentUpgradeScils.ContainsKey(skills[i]) ||
                !targetUpgradeScils.ContainsKey(skills[i]))
            {
                continue;
            }

            int currentValue;
            int targetValue;

            int diff = targetUpgradeScils[skills[i]] - currentUpgradeScils[skills[i]];
            // Only growth is reported, so a skill whose value stays the same or drops at
            // targetGrade is left out. Example: current 10 and target 15 yield the pairs (name,
            // 10) and (name, 15).
            if (currentUpgradeScils.ContainsKey(skills[i]) && diff > 0)
            {
                currentValue = currentUpgradeScils[skills[i]];
                targetValue = targetUpgradeScils[skills[i]];
            }
            else continue;

            // Both array entries carry the skill's display name, and a skill without a name is
            // left out of the list.
            string skillPattern = PlayerSkills.GetSkillName(skills[i]);
            if (string.IsNullOrEmpty(skillPattern)) continue;

            Pair<string, int>[] pairArr = new Pair<string, int>[2];
            pairArr[0] = new Pair<string, int>(skillPattern, currentValue);
            pairArr[1] = new Pair<string, int>(skillPattern, targetValue);
            retList.Add(pairArr);
        }
        
        return retList;
    }

    public static string[] GetNextGradeDiffDescription(ArtikulData artikulData, int targetGrade)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;
        Dictionary<string, int> currentUpgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);
        Dictionary<string, int> targetUpgradeScils = GetUpgradeSkills(artikulData.id, targetGrade);

        // Expected to return two strings, current then target; only the last line of each is kept,
        // as in GetGradeLastDescription.
        string[] comparedValues = PlayerSkills.GetNextGradeDescriptionByDiff(currentUpgradeScils, targetUpgradeScils);
        string currentStr = comparedValues[0];
        string targetStr = comparedValues[1];
        
        // возвращаем только последние строчки
        string[] currentB = currentStr.Split(new[] { '\n' });
        string[] targetB = targetStr.Split(new[] { '\n' });
        string[] retStr = new string[2];
        retStr[0] = currentB[currentB.Length-1];
        retStr[1] = targetB[targetB.Length - 1];
        return retStr;
    }

    /// <summary>
    /// получить полный список скилов после апгрейда
    /// </summary>
    public static Dictionary<string, int> GetUpgradedSkills(ArtikulData artikulData)
    {
        Dictionary<string, int> retSkills = new Dictionary<string, int>();

        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;

        // At grade 0 there is no lower grade to compare with, so the full grade-0 list is
        // returned; from grade 1 on, only the deltas from the grade below are returned.
        if (currentGrade < 1)
        {
            retSkills = GetUpgradeSkills(artikulData.id, currentGrade);
        }
        else
        {
            retSkills = GetSkillIncrements(artikulData.id, currentGrade);
        }
        return retSkills;
    }

    /// <summary>
    /// получить значение для улучшенного навыка
    /// </summary>
    public static int GetUpgradedSkillValue(ArtikulData artikulData, string skill)
    {
        Dictionary<string, int> retSkills = GetUpgradedSkills(artikulData);
        if (!retSkills.ContainsKey(skill))
        {
            // -1 marks a skill absent from the result; a skill that is present returns its real
            // delta, even when that is 0 or negative.
            return -1;
        }

        int retValue = retSkills[skill];
        return retValue;
    }
    public static string GetUpgradedSkillDescription(ArtikulData artikulData, string skill)
    {
        int val = GetUpgradedSkillValue(artikulData, skill);
        // Both -1 for a missing skill and zero or negative deltas give null, so only a gain
        // produces text.
        if( val <= 0 )
        {
            return null;
        }

        string skillPattern = PlayerSkills.GetPatternBySkill(skill);

        List<Pair<string, string>> tokenDatas = new List<Pair<string, string>>();
        tokenDatas.Add(new Pair<string, string>("%delta_value%", val.ToString()));

        return LocalizationStorage.tokenText(skillPattern, tokenDatas); ;
    }

    /// <summary>
    /// получить описание для окошка, которое описывает насколько улучшились навыки
    /// </summary>
    public static string GetUpgradeDiffDescription(ArtikulData artikulData)
    {
        UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        int currentGrade = 0;
        if (userArtikulData != null) currentGrade = userArtikulData.grade;

        // Grade 0 has nothing to compare with and returns an empty string, unlike the localized
        // fallback at the end.
        if (currentGrade < 1) return string.Empty;

        Dictionary<string, int> currentUpgradeScils = GetUpgradeSkills(artikulData.id, currentGrade-1);
        Dictionary<string, int> targetUpgradeScils = GetUpgradeSkills(artikulData.id, currentGrade);

        // сравниваем какие статы отличаются
        List<string> skills = new List<string>(targetUpgradeScils.Keys);

        StringBuilder retSB = new StringBuilder(1000);

        for (int i = 0; i < skills.Count; i++)
        {
            string diffStr = string.Empty;
            // A skill missing from the previous grade is skipped; the other skills are still
            // described.
            if (!currentUpgradeScils.ContainsKey(skills[i]) ||
                !targetUpgradeScils.ContainsKey(skills[i]))
            {
                continue;
            }

            int diff = targetUpgradeScils[skills[i]] - currentUpgradeScils[skills[i]];
            if (currentUpgradeScils.ContainsKey(skills[i]) && diff > 0)
            {
                // Only argument {1} is used, so the text is the delta with a plus sign: current 10
                // and target 15 give "+5".
                diffStr = string.Format("+{1}", currentUpgradeScils[skills[i]], diff);
            }
            else continue;

            string skillPattern = PlayerSkills.GetPatternBySkill(skills[i]);
            if (string.IsNullOrEmpty(skillPattern)) continue;

            List<Pair<string, string>> tokenDatas = new List<Pair<string, string>>();
            tokenDatas.Add(new Pair<string, string>("%delta_value%", diffStr));

            // Each described skill becomes its own line, with no break before the first line or
            // after the last.
            if (retSB.Length > 0) retSB.Append('\n');
            retSB.Append(LocalizationStorage.tokenText(skillPattern, tokenDatas));
        }


        string retStr = retSB.ToString();

        // Returned when no skill grew between the two grades, so from grade 1 on the window always
        // has some text.
        return (string.IsNullOrEmpty(retStr))? LocalizationStorage.text("equipment.grade_is_equal") : retStr;
    }


    /// <summary>
    /// (облегченный метод, только параметр по уровню расчитывается)
    /// может ли игрок применить улучшения на артефакте
    /// </summary>
    public static bool CanUpgradeToNextGrade(int artikulId)
    {
        ArtikulGrade targetGradeData = GetNextGradeData(artikulId);
        if (targetGradeData == null) return false;

        // The next grade needs both the player level and the house authority level; money is
        // checked separately in IsPlayerCanUpgradeEquip.
        if (targetGradeData.level > Player.Get.GetUserLevel()) return false;
        if (targetGradeData.needHonor > PlayerHouse.GetHouseLevelAutority()) return false;

        return true;
    }
}
}
