/*
 * Static helpers that combine the catalog of house cards and floors (HouseCardStorage,
 * HouseFloorStorage) with the player's owned records (UserHouseCardStorage, UserHouseFloorStorage)
 * to answer grade, skill, safety, description and upgrade questions. Skill values flow from
 * per-card, per-grade catalog rows through GetHouseCardSkills into GetUserHouseSkills, which sums
 * them across owned cards; GetHouseSafety then divides those sums by catalog maxima. A missing
 * owned record is treated as grade 0, and "next grade" lookups use the owned grade plus one, or 0
 * when nothing is owned. StartShowHomeWindow stores its arguments in static fields that
 * ShowHomeWindow reads later, so the two must run in that order. The remaining members are small
 * queries over the same storages and the current maze's PvP load info.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace player {
    /// <summary>
    /// Main AI for player house
    /// </summary>
    public sealed class PlayerHouse
    {
        /// <summary>
        /// Floor that FillFakeHouseData seeds, and whose localized title GetHouseFloorProduction
        /// uses as the default floor name.
        /// </summary>
        public const int BASE_FLOOR_ID = 4;

        /// <summary>
        /// Shared between StartShowHomeWindow and ShowHomeWindow; because the window may open only
        /// after an asynchronous house load, a second StartShowHomeWindow call before that callback
        /// overwrites these, and the window opens with the latest values.
        /// </summary>
        private static int _cardId;
        private static bool _withHelp;

        private static System.Action mg;
        private static Dictionary<string, int> mh;

        /// <summary>
        /// Get safety of player hause
        /// </summary>
        /// <returns></returns>
        public static HouseSafety GetHouseSafety()
        {
            // Each of the five components uses the same three-way rule: the player has no such
            // skill gives 0, the catalog has no maximum for it gives 1, otherwise the player's
            // summed value divided by the catalog maximum.
            var safety = new HouseSafety();
            var skills = PlayerHouse.GetUserHouseSkills();
            // Only the safety component keeps the raw summed value in totalCount alongside the
            // ratio; the other components store just the ratio.
            if (!skills.ContainsKey(PlayerSkills.PVP_INFO_HOUSE_SAFETY))
            {
                safety.total     = 0;
                safety.totalCount = 0;
            }
            else if (!HouseCardStorage.Get.MaxSkills.ContainsKey(PlayerSkills.PVP_INFO_HOUSE_SAFETY))
            {
                safety.total      = 1;
                safety.totalCount = skills[PlayerSkills.PVP_INFO_HOUSE_SAFETY];
            }
            else
            {
                // Both operands are cast to float so the ratio is fractional: a summed value of 3
                // against a maximum of 12 gives 0.25, whereas integer division would give 0.
                safety.total      = (float)skills[PlayerSkills.PVP_INFO_HOUSE_SAFETY] / (float)HouseCardStorage.Get.MaxSkills[PlayerSkills.PVP_INFO_HOUSE_SAFETY];
                safety.totalCount = skills[PlayerSkills.PVP_INFO_HOUSE_SAFETY];
            }

            // Same rule as above for the length skill, but without a raw count.
            if (!skills.ContainsKey(PlayerSkills.PVP_LEVEL_LENGHT))
            {
                safety.lenght = 0;
            }
            else if (!HouseCardStorage.Get.MaxSkills.ContainsKey(PlayerSkills.PVP_LEVEL_LENGHT))
            {
                safety.lenght = 1;
            }
            else
            {
                safety.lenght = (float)skills[PlayerSkills.PVP_LEVEL_LENGHT] / (float)HouseCardStorage.Get.MaxSkills[PlayerSkills.PVP_LEVEL_LENGHT];
            }

            // Looked up by string literal rather than a PlayerSkills constant;
            // GetPercentProgressSkill uses the same key.
            if (!skills.ContainsKey("PVP_INFO_HOUSE_DIFFICULT"))
            {
                safety.difficult = 0;
            }
            else if (!HouseCardStorage.Get.MaxSkills.ContainsKey("PVP_INFO_HOUSE_DIFFICULT"))
            {
                safety.difficult = 1;
            }
            else
            {
                safety.difficult = (float)skills["PVP_INFO_HOUSE_DIFFICULT"] / (float)HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_DIFFICULT"];
            }

            if (!skills.ContainsKey(PlayerSkills.PVP_INFO_HOUSE_TRAPS))
            {
                safety.traps = 0;
            }
            else if (!HouseCardStorage.Get.MaxSkills.ContainsKey(PlayerSkills.PVP_INFO_HOUSE_TRAPS))
            {
                safety.traps = 1;
            }
            else
            {
                safety.traps = (float)skills[PlayerSkills.PVP_INFO_HOUSE_TRAPS] / (float)HouseCardStorage.Get.MaxSkills[PlayerSkills.PVP_INFO_HOUSE_TRAPS];
            }

            // The sentinel skill fills the persequtor field.
            if (!skills.ContainsKey("PVP_INFO_HOUSE_SENTINEL"))
            {
                safety.persequtor = 0;
            }
            else if (!HouseCardStorage.Get.MaxSkills.ContainsKey("PVP_INFO_HOUSE_SENTINEL"))
            {
                safety.persequtor = 1;
            }
            else
            {
                safety.persequtor = (float)skills["PVP_INFO_HOUSE_SENTINEL"] / (float)HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_SENTINEL"];
            }

            return safety;
        }

        /// <summary>
        /// Get production of player floor
        /// (grade shift for TooltipFloorTip)
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="gradeShift"></param>
        /// <returns></returns>
        public static HouseFloorProduction GetHouseFloorProduction(int floorId, int gradeShift = 0)
        {
            // Defaults returned when any lookup below fails: gold, a count of 0, and the base
            // floor's title regardless of the requested floorId.
            var production = new HouseFloorProduction();
            production.floorId        = floorId;
            production.floorName      = LocalizationStorage.text("house_floors." + BASE_FLOOR_ID + ".title");
            production.productionType = HouseProductionType.GOLD;
            production.productionCount = 0;

            // The floor must exist in the catalog and be owned by the player before any grade data
            // is read.
            HouseFloorData fdata = HouseFloorStorage.Get.GetFloorById(floorId);
            if (fdata == null)
            {
                return production;
            }

            UserHouseFloorData ufdata = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(floorId);
            if (ufdata == null)
            {
                return production;
            }

            // Passes an explicit grade, so with gradeShift 0 this yields the owned grade's own
            // data, not the next one; owned grade 2 with shift 1 gives grade 3's data. If grade
            // plus shift equals -1 (owned 0, shift -1), the lookup instead takes its "next grade"
            // path and returns grade 1.
            HouseFloorGradeData fgdata = PlayerHouse.GetNextFloorGradeData(floorId, ufdata.grade + gradeShift);
            if (fgdata == null)
            {
                return production;
            }

            production.floorId        = floorId;
            production.floorName      = fgdata.title;
            production.productionType = (HouseProductionType)fgdata.rewardType;
            production.productionCount = fgdata.rewardCount;

            return production;
        }

        /// <summary>
        /// Get can upgrade floor
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static bool IsCanUpgradeFloor(int floorId)
        {
            // Upgrading a floor is allowed exactly when the catalog has a row for the owned grade
            // plus one (or grade 0 if unowned); no level or prerequisite is checked, unlike
            // IsCanUpgradeCard.
            var gdata = PlayerHouse.GetNextFloorGradeData(floorId);
            if (gdata == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get floor grade data for next grade
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="targetGrade"> =-1 - calculate next grade based on player data</param>
        /// <returns></returns>
        public static HouseFloorGradeData GetNextFloorGradeData(int floorId, int targetGrade = -1)
        {
            // -1 is the sentinel for "next grade": owned grade plus one, or 0 when the floor is
            // not owned, so grade 0 is the first purchase.
            int grade = targetGrade;
            if (targetGrade == -1)
            {
                var upFloorData = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(floorId);
                if (upFloorData != null)
                {
                    grade = upFloorData.grade + 1;
                }
                else
                {
                    grade = 0;
                }
            }

            // An unknown floor logs a warning and yields null, which callers such as
            // IsCanUpgradeFloor read as "cannot upgrade".
            var floorData = HouseFloorStorage.Get.GetFloorById(floorId);
            if (floorData == null)
            {
                Debug.LogWarning("Don't have data about house floor with id = " + floorId);
                return null;
            }

            // Grades are matched by their grade value, not list position, so the list need not be
            // sorted; the first matching row wins.
            var num = floorData.grades.Count;
            for (int i = 0; i < num; i++)
            {
                var data = floorData.grades[i];
                if (data.grade == grade)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Get current grade of floor
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static int GetFloorCurrentGrade(int floorId)
        {
            // An unowned floor and a floor owned at grade 0 both report 0.
            var data = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(floorId);
            if (data == null)
            {
                return 0;
            }

            return data.grade;
        }

        /// <summary>
        /// Get upgrage skill for next grade
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="grade"></param>
        /// <returns></returns>
        public static Dictionary<string, int> GetUpgradeSkills(int cardId, int grade)
        {
            // Keeps the card's skills whose grade equals the requested grade, plus every skill
            // PlayerSkills flags as grade-independent regardless of its row's grade. Add requires
            // that the kept rows name each skillId once; a repeated id throws.
            var upSkills = new Dictionary<string, int>();

            // An unknown card yields an empty dictionary, which the description helpers treat as
            // having no skills.
            var cd = HouseCardStorage.Get.GetCardById(cardId);
            if (cd == null)
            {
                return upSkills;
            }

            var num = cd.skills.Count;
            for (int i = 0; i < num; i++)
            {
                if (cd.skills[i].grade != grade && !PlayerSkills.Get.IsSkillIgnoreGrade(cd.skills[i].skillId))
                {
                    // skipign, skill not valid for current grade
                    continue;
                }
                
                upSkills.Add(cd.skills[i].skillId, cd.skills[i].value);
            }

            return upSkills;
        }

        /// <summary>
        /// Get last skill of next grade description
        /// </summary>
        /// <param name="houseCardData"></param>
        /// <param name="targetGrade"></param>
        /// <returns></returns>
        public static string[] GetNextGradeDiffLastDescription(HouseCardData houseCardData, int targetGrade)
        {
            // Compares the skills at the card's owned grade (0 if unowned) with those at
            // targetGrade, then keeps only the last newline-separated line of each of the two
            // texts from GetNextGradeDescriptionByDiff.
            var userHouseCard = UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id);
            int curGrade = 0;
            if (userHouseCard != null)
            {
                curGrade = userHouseCard.grade;
            }
            
            var curUpgradeSkills = GetUpgradeSkills(houseCardData.id, curGrade);
            var nextUpgradeSkills = GetUpgradeSkills(houseCardData.id, targetGrade);

            string[] rdesc = PlayerSkills.GetNextGradeDescriptionByDiff(curUpgradeSkills, nextUpgradeSkills);

            string description = rdesc[0];
            string descriptionNext = rdesc[1];

            // StringSplitOptions.None keeps empty pieces, so a text ending in "\n" yields an empty
            // last line; a text with no newline is returned whole.
            string[] splitting= {"\n"};
            string[] s1 = description.Split(splitting, StringSplitOptions.None);
            string[] s2 = descriptionNext.Split(splitting, StringSplitOptions.None);

            string[] result = new string[2];
            // result[0] comes from the current-grade text and result[1] from the target-grade
            // text; for "A\nB" the kept line is "B".
            result[0] = s1[s1.Length-1];
            result[1] = s2[s2.Length-1];

            return result;
        }

        /// <summary>
        /// Get description difference for upgrade card
        /// </summary>
        /// <param name="houseCardData"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetUpgradeDiffDescriptions(HouseCardData houseCardData)
        {
            // Describes what the owned grade added over the grade just below it, keyed by skillId.
            var userHouseCard = UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id);
            int curGrade = 0;
            if (userHouseCard != null)
            {
                curGrade = userHouseCard.grade;
            }

            int targetGrade = curGrade;
            // An unowned card or one at grade 0 has no previous grade to compare with, so the
            // method returns null rather than an empty dictionary.
            if (targetGrade < 1)
            {
                return null;
            }

            var prevUpgradeSkills = GetUpgradeSkills(houseCardData.id, targetGrade - 1);
            var curUpgradeSkills  = GetUpgradeSkills(houseCardData.id, targetGrade);

            // extract full differences
            List<string> descSkills = new List<string>(curUpgradeSkills.Keys);
            // Keys are skill ids taken from the current grade's dictionary, so each Add below is
            // unique.
            Dictionary<string, string> ddesc = new Dictionary<string, string>();
            int num2 = descSkills.Count;
            for (int j = 0; j < num2; j++)
            {
                string desc = string.Empty;
                // A skill absent from the previous grade is skipped; the other skills are still
                // described.
                if (!prevUpgradeSkills.ContainsKey(descSkills[j]) || !curUpgradeSkills.ContainsKey(descSkills[j]))
                {
                    continue;
                }

                // Only increases are described: previous 5 and current 8 give diff 3 and the text
                // "+3"; an unchanged or lowered value skips the skill.
                int diff = curUpgradeSkills[descSkills[j]] - prevUpgradeSkills[descSkills[j]];
                if (prevUpgradeSkills.ContainsKey(descSkills[j]) && diff > 0)
                {
                    // Only argument {1} is used, so the text is the plus sign and the difference;
                    // the previous value is not shown.
                    desc = string.Format("+{1}", prevUpgradeSkills[descSkills[j]], diff);
                }
                else
                {
                    continue;
                }

                // A skill with no localized pattern produces no entry.
                var pattern = PlayerSkills.GetPatternBySkill(descSkills[j]);
                if (string.IsNullOrEmpty(pattern))
                {
                    continue;
                }

                // The pattern's %delta_value% token is replaced by the "+N" text built above.
                List<Pair<string, string>> tcr = new List<Pair<string, string>>();
                tcr.Add(new Pair<string, string>("%delta_value%", desc));
                ddesc.Add(descSkills[j], LocalizationStorage.tokenText(pattern, tcr));
            }

            return ddesc;
        }

        /// <summary>
        /// Returns every line of the target-grade text except the last, each followed by "\n",
        /// which is the part GetNextGradeDiffLastDescription drops: "A\nB\nC" gives "A\nB\n", and a
        /// single-line text gives an empty string.
        /// </summary>
        public static string GetNextGradeDiffFullDescription(HouseCardData houseCardData, int targetGrade)
        {
            var userHouseCard = UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id);
            int curGrade = 0;
            if (userHouseCard != null)
            {
                curGrade = userHouseCard.grade;
            }
            
            var curUpgradeSkills = PlayerHouse.GetUpgradeSkills(houseCardData.id, curGrade);
            var nextUpgradeSkills = PlayerHouse.GetUpgradeSkills(houseCardData.id, targetGrade);

            string[] rdesc = PlayerSkills.GetNextGradeDescriptionByDiff(curUpgradeSkills, nextUpgradeSkills);
            string description = rdesc[0];
            string descriptionNext = rdesc[1];
            string[] splitting= {"\n"};
            string[] s1 = description.Split(splitting, StringSplitOptions.None);
            string[] s2 = descriptionNext.Split(splitting, StringSplitOptions.None);
            string[] result = new string[2];
            result[0] = s1[s1.Length-1];
            result[1] = s2[s2.Length-1];

            string fulldescription = string.Empty;
            // Stops before the final piece, so that line is excluded.
            for(int i = 0;i <s2.Length-1;i++){
                fulldescription =  fulldescription + s2[i] + "\n";
            }

            return fulldescription;
        }

        /// <summary>
        /// Get description for current grade of card
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public static string GetCurrentGradeCardDesctription(HouseCardData card)
        {
            // The card description holds segments separated by "||"; the second segment is the
            // current-grade text, and without a separator this returns an empty string.
            var descriptions = card.description.Split(new string[] {"||"}, StringSplitOptions.None);
            if (descriptions.Count() > 1)
            {
                return descriptions[1];
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns the first "||" segment; Split always yields at least one element, so a
        /// description with no separator comes back whole.
        /// </summary>
        public static string GetCurrentGradeCardShortDesctription(HouseCardData card)
        {
            var descriptions = card.description.Split(new string[] {"||"}, StringSplitOptions.None);
            if (descriptions.Count() > 0)
            {
                return descriptions[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// Get can upgrade player house card based on current level of user and needed items
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public static bool IsCanUpgradeCard(int cardId)
        {
            // Upgrading a card requires, in order: a catalog row for the next grade, a player
            // level of at least needLevel, and, when needCard is set, that card owned at needGrade
            // or higher.
            var gdata = PlayerHouse.GetNextCardGradeData(cardId);
            if (gdata == null)
            {
                return false;
            }

            if (gdata.needLevel > Player.Get.GetUserLevel())
            {
                return false;
            }

            // needCard 0 means no prerequisite card; with needCard set and needGrade 2, owning
            // that card at grade 1, or not at all, blocks the upgrade.
            if (gdata.needCard != 0)
            {
                var needCardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(gdata.needCard);
                if (needCardData == null || needCardData.grade < gdata.needGrade)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get current description for current grade or targetGrade
        /// </summary>
        /// <param name="houseCardData"></param>
        /// <param name="targetGrade">- if =-1 - using current grade</param>
        /// <param name="isNeedPlus"> =true - add '+' char into digits</param>
        /// <returns></returns>
        public static string GetCurrentGradeDescription(HouseCardData houseCardData, int targetGrade = -1, bool isNeedPlus = false)
        {
            // The owned grade, or 0 when the card is not owned, is used unless targetGrade is
            // given.
            UserHouseCardData cardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id);
            int curGrade = 0;
            if (cardData != null)
            {
                curGrade = cardData.grade;
            }

            curGrade = (targetGrade != -1) ? targetGrade : curGrade;

            // The skill set, including grade-independent skills, is handed to PlayerSkills for
            // formatting; isNeedPlus only changes how numbers are printed there.
            Dictionary<string, int> curUpgradeSkills = GetUpgradeSkills(houseCardData.id, curGrade);
            return PlayerSkills.GetDescriptionByDiff(curUpgradeSkills, isNeedPlus);
        }

        ///  <summary>
        ///  Get current description for current grade or targetGrade
        ///  </summary>
        ///  <param name="houseCardData"></param>
        ///  <param name="targetGrade">- if =-1 - using current grade</param>
        ///  <param name="isNeedPlus"> =true - add '+' char into digits</param>
        ///  <returns></returns>
        public static string GetNonBasicGradeDescription(HouseCardData houseCardData, int targetGrade = -1, bool isNeedPlus = false)
        {
            // Same grade selection as GetCurrentGradeDescription, but the last key of the skill
            // dictionary is dropped before formatting.
            UserHouseCardData cardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id);
            int curGrade = 0;
            if (cardData != null)
            {
                curGrade = cardData.grade;
            }
            curGrade = (targetGrade != -1) ? targetGrade : curGrade;
            Dictionary<string, int> curUpgradeSkills = GetUpgradeSkills(houseCardData.id, curGrade);
            // Requires a non-empty skill set: Last() on no keys throws InvalidOperationException,
            // which happens for an unknown card or a grade with no skills.
            curUpgradeSkills.Remove(curUpgradeSkills.Keys.Last());
            return PlayerSkills.GetDescriptionByDiff(curUpgradeSkills, isNeedPlus);
        }

        /// <summary>
        /// Get card grade data for next grade
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="targetGrade"> =-1 - calculate next grade based on player data</param>
        /// <returns></returns>
        public static HouseCardGradeData GetNextCardGradeData(int cardId, int targetGrade = -1)
        {
            // Same sentinel rule as GetNextFloorGradeData: -1 means owned grade plus one, or 0
            // when the card is not owned.
            int grade = targetGrade;
            if (targetGrade == -1)
            {
                var upCardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(cardId);
                if (upCardData != null)
                {
                    grade = upCardData.grade + 1;
                }
                else
                {
                    grade = 0;
                }
            }

            // An unknown card logs a warning and yields null, which IsCanUpgradeCard reads as
            // "cannot upgrade".
            var cardData = HouseCardStorage.Get.GetCardById(cardId);
            if (cardData == null)
            {
                Debug.LogWarning("Don't have data about house card with id = " + cardId);
                return null;
            }

            // Matched by grade value; the first matching row wins.
            var num = cardData.grades.Count;
            for (int i = 0; i < num; i++)
            {
                var data = cardData.grades[i];
                if (data.grade == grade)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Get house card skills for concrete card(not user)
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="grade"></param>
        /// <returns></returns>
        public static Dictionary<string, int> GetHouseCardSkills(int cardId, int grade = 0)
        {
            // Unlike GetUpgradeSkills, only rows with exactly this grade count; grade-independent
            // skills are not added. An unknown card gives an empty dictionary, and a skillId
            // repeated within one grade makes Add throw.
            var userSkillList = new Dictionary<string, int>();
            var cardData = HouseCardStorage.Get.GetCardById(cardId);
            if (cardData != null)
            {
                var num1 = cardData.skills.Count;
                for (int i = 0; i < num1; i++)
                {
                    var skillData = cardData.skills[i];
                    if (skillData.grade == grade)
                    {
                        userSkillList.Add(skillData.skillId, skillData.value);
                    }
                }
            }

            return userSkillList;
        }

        /// <summary>
        /// Get all house skills from all user cards
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, int> GetUserHouseSkills()
        {
            // Sums each skill over every owned card at that card's grade: card A at grade 1 with
            // traps 2 and card B at grade 0 with traps 3 give traps 5. GetHouseSafety builds its
            // ratios from this result.
            var skillDict = new Dictionary<string, int>();
            var houseCardStorage = UserHouseCardStorage.Get;
            var num = houseCardStorage.Size();
            for (int i = 0; i < num; i++)
            {
                var cardData = houseCardStorage.ObjectAt(i);
                var cardSkills = PlayerHouse.GetHouseCardSkills(cardData.cardId, cardData.grade);
                // Keys.Count is read and ElementAt walks the keys on every iteration; the per-card
                // dictionary is not changed inside the loop.
                for (int j = 0; j < cardSkills.Keys.Count; j++)
                {
                    string key = cardSkills.Keys.ElementAt(j);
                    if (skillDict.ContainsKey(key))
                    {
                        // A skill already seen from an earlier card is added to, not replaced.
                        skillDict[key] += cardSkills[key];
                    }
                    else
                    {
                        skillDict.Add(key, cardSkills[key]);
                    }
                }
            }

            return skillDict;
        }

        /// <summary>
        /// Get value of house card skill or 0 if cardId card dont have such skill
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="skillId"></param>
        /// <param name="grade"></param>
        /// <returns></returns>
        public static int GetHouseCardSkill(int cardId, string skillId, int grade = 0)
        {
            // Returns the first row matching both skill and grade; an unknown card or missing row
            // gives 0, so callers cannot tell "absent" from a value of 0.
            var cardData = HouseCardStorage.Get.GetCardById(cardId);
            if (cardData != null)
            {
                var num = cardData.skills.Count;
                for (int i = 0; i < num; i++)
                {
                    var skillData = cardData.skills[i];
                    if (skillId == skillData.skillId && grade == skillData.grade)
                    {
                        return skillData.value;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Get total value of usered house skill from all user cards or 0 if user don't have such skill
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public static int GetUserHouseSkill(string skillId)
        {
            // Same total as GetUserHouseSkills gives for one key, computed per card through
            // GetHouseCardSkill; an unowned skill sums to 0.
            int sumValue = 0;
            var storage = UserHouseCardStorage.Get;
            var num = storage.Size();
            for (int i = 0; i < num; i++)
            {
                var userHouseCardData = storage.ObjectAt(i);
                sumValue += PlayerHouse.GetHouseCardSkill(userHouseCardData.cardId, skillId, userHouseCardData.grade);
            }

            return sumValue;
        }

        /// <summary>
        /// Get powever window (start)
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="withHelp"></param>
        public static void StartShowHomeWindow(int cardId = -1, bool withHelp = false)
        {
            // Stored before the branch because the asynchronous path reads them only when the
            // house load calls back.
            _cardId   = cardId;
            _withHelp = withHelp;

            // When the loaded house is already the player's own, the window opens at once;
            // otherwise InitHouse loads it first and opens the window from its callback.
            if (PlayerHouseNetwork.Get.IsAtualUserHouse)
            {
                PlayerHouse.ShowHomeWindow();
            }
            else
            {
                PlayerHouseNetwork.Get.InitHouse(
                    delegate () {
                        PlayerHouse.ShowHomeWindow();
                    }
                );
            }
        }

        /// <summary>
        /// Get powever window (final callback - Don't call it anywhere)
        /// </summary>
        public static void ShowHomeWindow()
        {
            // Uses whatever StartShowHomeWindow stored last; called directly, it shows the
            // defaults or values from an earlier call.
            HomeWindow.Show(_cardId, _withHelp);
        }

        /// <summary>
        /// Get card state
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="gradeId"></param>
        /// <returns></returns>
        public static bool IsCardGradeBought(int cardId, int gradeId)
        {
            // Owning a higher grade counts as owning every lower one: owned grade 2 asked about
            // grade 1 gives true, and an unowned card gives false even for grade 0.
            var cardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(cardId);
            if (cardData == null)
            {
                return false;
            }

            return (cardData.grade >= gradeId);
        }

        /// <summary>
        /// Get card state
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public static bool IsUnlockBought(int cardId)
        {
            var unlockCard = UserHouseCardUnlockStorage.Get.GetHouseCardUnlockDataByCardId(cardId);
            // An unlock counts as bought when any unlock record exists for the card.
            return unlockCard != null;
        }

        /// <summary>
        /// Get floor state
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="gradeId"></param>
        /// <returns></returns>
        public static bool IsFloorBought(int floorId, int gradeId)
        {
            // Same rule as IsCardGradeBought, applied to owned floors.
            var floorData = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(floorId);
            if (floorData == null)
            {
                return false;
            }

            return (floorData.grade >= gradeId);
        }

        /// <summary>
        /// Rebuilds local house data without the network: clears owned cards, adds an owned record
        /// for the base floor, and adds each default card of that floor at grade 0. Existing floor
        /// records are not cleared first.
        /// </summary>
        public static void FillFakeHouseData()
        {
            UserHouseCardStorage.Get.Clear(true);

            int floorId = BASE_FLOOR_ID;

            var houseCards = HouseCardStorage.Get.GetCardsByFloorId(floorId);

            var upFLoorData = UserHouseFloorStorage.Get.MakeNewObject();
            upFLoorData.floorId = floorId;
            UserHouseFloorStorage.Get.SaveObject(upFLoorData);

            var num = houseCards.Count;
            for (int i = 0; i < num; i++)
            {
                var cardData = houseCards[i];
                // Any non-zero isDefault marks a card to seed.
                if (cardData.isDefault != 0)
                {
                    var upCardData = UserHouseCardStorage.Get.MakeNewObject();
                    upCardData.cardId = cardData.id;
                    upCardData.floorId = floorId;
                    upCardData.grade = 0;
                    UserHouseCardStorage.Get.SaveObject(upCardData);
                }
            }
        }

        /// <summary>
        /// Level of autority for player
        /// </summary>
        /// <returns></returns>
        public static int GetHouseLevelAutority()
        {
            // Reads the honor value that PlayerPVPRaiting.ModifyPlayerStat caches after each
            // change, so the level follows the last cached honor, not a fresh server value.
            int honor = UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_CACHED_HONOR);
            int lvl = AuthorityLevelStorage.Get.levelForAuthority(honor);

            return lvl;
        }

        /// <summary>
        /// Check is player running own house
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningOnSelfHouse()
        {
            // With no maze generator or no PvP load info, the player is treated as not running
            // their own house.
            if (MazeGenerator.Get == null)
            {
                return false;
            }

            if (MazeGenerator.Get.PvPLoadInfo == null)
            {
                return false;
            }

            return MazeGenerator.Get.PvPLoadInfo.isAttackSelf;
        }

        /// <summary>
        /// Get texture of NPC on dialog
        /// </summary>
        /// <returns></returns>
        public static Texture2D GetNpcImageForEnterName()
        {
            // A missing character record yields null instead of a texture.
            var npcMonica = QuestCharacterStorage.Get.getCharacter(47);
            if (npcMonica == null)
            {
                return null;
            }

            return npcMonica.GetTexture(TypeNpcImage.DIALOG);
        }

        /// <summary>
        /// Get reward for completing Pvp tutor
        /// </summary>
        /// <returns></returns>
        public static List<ExitLocationRewardElementData> GetRewardForPvPTutor()
        {
            // Only runs with PvP load info get a reward list; otherwise null is returned.
            if (MazeGenerator.Get == null || MazeGenerator.Get.PvPLoadInfo == null)
            {
                return null;
            }

            // Only the tutorial run yields these fixed rewards, 20 honor and 10 rating, both shown
            // with the gold icon.
            if (!MazeGenerator.Get.PvPLoadInfo.isTutorFake)
            {
                return null;
            }

            var results = new List<ExitLocationRewardElementData>();

            var honourReward = new ExitLocationRewardElementData();
            honourReward.isPvP = true;
            var honourItem = new BonusItemData();
            honourItem.type   = "HONOR";
            honourItem.iconId = QuestIconStorage.GOLD_ICON;
            honourReward.ItemData = honourItem;
            honourReward.Count = 20;
            results.Add(honourReward);

            var ratingReward = new ExitLocationRewardElementData();
            ratingReward.isPvP = true;
            var ratingItem = new BonusItemData();
            ratingItem.type   = "RATING";
            ratingItem.iconId = QuestIconStorage.GOLD_ICON;
            ratingReward.ItemData = ratingItem;
            ratingReward.Count = 10;
            results.Add(ratingReward);

            return results;
        }

        /// <summary>
        /// Check is player house has alive shield
        /// </summary>
        /// <returns></returns>
        public static bool IsShieldForSelfHouse()
        {
            // The comparison is strict, so a shield ending exactly at the current system time
            // already counts as expired.
            long shieldEnd = UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END);
            // The shield lives until its stored end passes the server time; 0 means none.
            return shieldEnd > evbenia.GameInfo.Get.systemTime;
        }

        /// <summary>
        /// Get user card garde or 0 if don't have this
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public static int GetUserCardGarde(int cardId)
        {
            // Same lookup as GetFloorCurrentGrade but for cards: unowned gives 0.
            var uCard = UserHouseCardStorage.Get.GetHouseCardDataByCardId(cardId);
            if (uCard == null)
            {
                return 0;
            }

            return uCard.grade;
        }

        /// <summary>
        /// Get progress text
        /// </summary>
        /// <param name="skillId"></param>
        /// <param name="skillValue"></param>
        /// <returns></returns>
        public static string GetPercentProgressSkill(string skillId, int skillValue)
        {
            // Only these three skill ids have a maximum; any other id leaves maxSkill at 0 and
            // returns an empty string. The MaxSkills indexer requires the key to be present for
            // the three listed ids.
            int maxSkill = 0;
            switch (skillId)
            {
                case "PVP_INFO_HOUSE_DIFFICULT":
                    maxSkill = HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_DIFFICULT"];
                    break;
                case "PVP_INFO_HOUSE_TRAPS":
                    maxSkill = HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_TRAPS"];
                    break;
                case "PVP_INFO_HOUSE_SENTINEL":
                    maxSkill = HouseCardStorage.Get.MaxSkills["PVP_INFO_HOUSE_SENTINEL"];
                    break;
            }

            if (maxSkill > 0)
            {
                // Multiplying before the int cast truncates: 5 of 12 gives 41.67, shown as "41%".
                float percent = (float)skillValue / maxSkill * 100.0f;
	            return string.Format("{0}%", (int)percent);
            }

            return string.Empty;
        }

        /// <summary>
        /// Ico for loading screen d_house
        /// </summary>
        /// <returns></returns>
        public static Texture2D GetHouseIcon()
        {
            // Returns null when the icon code has no entry, so callers must handle a missing
            // texture.
            var icon = QuestIconStorage.Get.getIconByCode(QuestIconStorage.PVP_HOUSE_ICON);
            if (icon == null)
            {
                return null;
            }

            return icon.GetTexture();
        }

    }
}
