/*
 * Keeps reward definitions keyed by id, each with child item rows from "bonus_items", and grants
 * them to the player. run copies the caller's modifier and raises its probMod by the DROP_CHANCE
 * skill and dropChanceMod. checkAvailable then rolls the bonus as a whole, and internalRun applies
 * its items: unweighted ones (or all of them under getAllItems) at once, weighted ones by draws
 * without repeats. applyItem dispatches on item type, recursing into nested bonuses, and writes
 * records into the CommandResult writers. The query methods return item lists that skip
 * content-group-blocked entries.
 */
using System.Collections.Generic;
using evbenia;
using evbenia.network;
using player;
using UnityEngine;

/**
* Хранилище бонусов (наград) при переходах
*/
[DataStorageMetaInfo("bonuses")]
public sealed class BonusesStorage : AbstractDataStorage<BonusData>
{
    /// <summary>
    /// ID is 0 and is passed as the index selector to SearchItemIntKey; the constructor registers
    /// only the id index.
    /// </summary>
    public enum INDICES
    {
        ID
    }

    /// <summary>
    /// Results travel as plain ints in CommandResult.result, and code in this class tests success
    /// by comparing with 0, so OK must stay 0.
    /// </summary>
    public enum BONUS_RESULT
    {
        OK = 0,
        NOTFOUND,
        LEVEL_BLOCKED,
        SKILL_BLOCKED,
        CG_BLOCKED,
        PROB_FAIL,
        BAD_PARAMS
    };

    /// <summary>
    /// Bit flags tested against BonusItemData.flags for SKILL items in applyItem; RELATIVE marks
    /// the change as a bonus, while CTIME_RELATIVE adds the current Time.time to the value and
    /// clears that bonus mark even when RELATIVE is also set.
    /// </summary>
    public const int BONUS_ITF_RELATIVE = 2;
    public const int BONUS_ITF_HAVESKILL = 4;   // Бонус (SKILL) добавляется, если у пользователя есть указанный навык
    public const int BONUS_ITF_CTIME_RELATIVE = 8;

    public static readonly string DIRECTORY_BONUS_ICONS = "StreamingAssets/images/bonus/";

    private static BonusesStorage _instance = null;

    /// <summary>
    /// Shared presets; run works on a copy of whatever modifier it gets, so these are not changed
    /// by use. nullModifier adds no chance or money and leaves saveCommandResult off.
    /// </summary>
    public readonly BonusApplyModifier nullModifier = new BonusApplyModifier(0, 0, 0, 0, false, false);
    /// <summary>
    /// Same as nullModifier but with saveCommandResult on, so applied items are recorded into the
    /// command result.
    /// </summary>
    public readonly BonusApplyModifier saveResultModifier = new BonusApplyModifier(0, 0, 0, 0, true, false);
    /// <summary>
    /// Adds 100 to probMod both directly and again through dropChanceMod, and getAllItems applies
    /// every available item instead of drawing weighted ones.
    /// </summary>
    public readonly BonusApplyModifier allItemsModifier = new BonusApplyModifier(0, 0, 100, 100, true, true);

    // Получить
    public static BonusesStorage Get {
        get{
            // Created lazily on first access; later calls return the same instance.
            if ( _instance == null ) _instance = new BonusesStorage();
            return _instance;
        }
    }

    /// <summary>
    /// Sums value1 of every SKILL item whose field is "SCORE", adding nested BONUS items
    /// recursively; an item SCORE "10" plus a nested bonus holding SCORE "5" gives 15. Weights,
    /// probabilities and availability checks are ignored, and a nested id with no bonus adds 0.
    /// </summary>
    public int CalcScoreInBonus(BonusData iBonusData)
    {
        if ( iBonusData == null ) return 0;

        int lScore = 0;
        for ( int i =0 ; i < iBonusData.items.Count ; ++i)
        {
            if (iBonusData.items[i].type == "SKILL" && iBonusData.items[i].field == "SCORE")
            {
                // int.Parse throws if value1 is not a number.
                lScore += int.Parse(iBonusData.items[i].value1);

            }
            else if (iBonusData.items[i].type == "BONUS")
            {
                BonusData lBonusData = BonusesStorage.Get.getBonus(int.Parse(iBonusData.items[i].field));
                lScore += CalcScoreInBonus(lBonusData);
            }
        }

        return lScore;
    }

    // Конструктор
    public BonusesStorage() : base() {
        AddIndex(new BonusDataIdIndex());
        // Attaches each loaded BonusItemData to the bonus whose id equals its bonusID, using the
        // id index added just above.
        ParentFinderDelegate parenter = delegate(AbstractStorageData data) {
            BonusItemData cdata = data as BonusItemData;
            return SearchItemIntKey((int)BonusesStorage.INDICES.ID, cdata.bonusID);
        };

        // Rows from "bonus_items" end up in BonusData.items.
        AddSubStorageInfo(new SubStorageMetaInfo("bonus_items", typeof(BonusItemData), "items", parenter));

    }

    /**
    * Найти и получить данные бонуса
    */
    public BonusData getBonus(int bonusId) {
        return this.SearchItemIntKey((int)INDICES.ID, bonusId);
    }

    /**
    * Получить бонус
    * возвращаем результат с капчей бонуса
    */
    public CommandResult apply(int bonusId, int mastery = -1) {
        // Uses nullModifier and CommandResult.defaultApplyParams: no extra money or chance, no
        // recorded result.
        return apply(bonusId, nullModifier, CommandResult.defaultApplyParams, mastery);
    }

    public CommandResult apply(int bonusId, BonusApplyModifier modifier, CommandResult.ApplyParams applyParams, int mastery = -1) {
        // run reports failure through res.result rather than null, so res.apply also runs for
        // NOTFOUND and the other failure codes.
        CommandResult res = this.run(bonusId, modifier, mastery);
        if ( res != null ) {
            res.apply(applyParams);
        }

        return res;
    }

    /**
    * Получить бонус
    * возвращаем результат с капчей бонуса
    */
    public CommandResult run(int bonusId) {
        // No mastery: items come straight from the bonus, not filtered by mastery level.
        return this.run(bonusId, nullModifier);
    }

    public CommandResult run(int bonusId, BonusApplyModifier modifier, int mastery = -1)
    {
        // These additions are written into a copy, so the passed modifier object is not changed.
        modifier = new BonusApplyModifier(modifier.moneyMod, modifier.moneyModP, modifier.probMod, modifier.dropChanceMod, modifier.saveCommandResult, modifier.getAllItems);
        // Example: probMod 0, DROP_CHANCE 5 and dropChanceMod 10 give probMod 15, and this copy
        // serves the bonus roll, nested bonuses and artifact rolls alike.
        modifier.probMod += (int)player.PlayerSkills.Get.getSkillWithArtifacts("DROP_CHANCE");
        modifier.probMod += modifier.dropChanceMod;

        // An unknown id returns NOTFOUND without the warning logged below.
        BonusData bonusData = this.getBonus(bonusId);
        if (bonusData == null)
        {
            return new CommandResult((int)BONUS_RESULT.NOTFOUND);
        }

        // checkAvailable performs the bonus's own probability roll, so a PROB_FAIL here is random
        // and may differ between calls.
        CommandResult res = new CommandResult(this.checkAvailable(bonusData, modifier));
        if (res.result == (int)BONUS_RESULT.OK)
        {
            // When saving, everything internalRun writes (bonus_id, bonus_items) goes into
            // sinkWriter, which is then handed to the result as its command result.
            ObjectWriter sinkWriter = new ObjectWriter();
            if (modifier.saveCommandResult)
            {
                res.setCurrentWriter(sinkWriter);
            }

            this.internalRun(bonusData, res, modifier, mastery);

            // Запись результата в общий результат объекта
            if (modifier.saveCommandResult) {
                res.setCommandResult(sinkWriter);
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Bonus {0} not available {1}", bonusId, res.result));
        }

        return res;
    }

    private int internalRun(BonusData bonusData, CommandResult res, BonusApplyModifier modifier, int mastery = -1) {
        // The writer is captured before any item is applied because applyItem switches the current
        // writer per item; bonus_items is written to this captured writer at the end.
        ObjectWriter w = res.currentWriter();
        if (w != null) w.field("bonus_id",bonusData.id);

        ObjectWriter records = new ObjectWriter();

        // dropCnt is uniform over dropCntMin..dropCntMax inclusive, since integer Random.Range
        // excludes its upper bound; min 1, max 3 gives 1 + Range(0, 3), so 1, 2 or 3. If max is
        // not above min, max is used.
        int dropCnt = bonusData.dropCntMax;
        if ( bonusData.dropCntMax > bonusData.dropCntMin)
        {
            dropCnt = bonusData.dropCntMin + Random.Range(0, bonusData.dropCntMax - bonusData.dropCntMin + 1);
        }

        int totalWeight = 0;

        List<BonusItemData> prebonus = new List<BonusItemData>();

        // With a mastery level, only items whose chance at that level is not -1 take part, and
        // ARTIFACT rolls later use that chance.
        List<BonusItemData> itemDataList = (mastery != -1) ? GetMLBonus(bonusData.id, mastery) : bonusData.items;

        for ( int i = 0; i < itemDataList.Count; i++) {
            BonusItemData bid = itemDataList[i];

            if ( !this.checkItemAvailable(bid) ) {
                continue;
            }

            // Items with no positive weight, or every item under getAllItems, are applied
            // immediately in list order; weighted ones wait in prebonus for the draw.
            if (bid.dropWeight > 0 && !modifier.getAllItems) {
                totalWeight += bid.dropWeight;
                prebonus.Add(bid);
            } else {
                this.applyItem(bid, res, modifier, records, mastery);
            }
        }

        // Проверка на предварительные вычисления предметов
        // Выбор предметов
        if ( prebonus.Count > 0 && dropCnt > 0)
        {
            // Each pass picks one weighted item and removes it, so no item is granted twice, and
            // the loop ends early once the pool is empty even if dropCnt is larger.
            for ( int i = 0;i < dropCnt && prebonus.Count > 0 ; ++i)
            {
                // rnd lies in 1..totalWeight and the scan takes the first item whose running sum
                // reaches it; with weights 30 and 70, rnd 1-30 picks the first and 31-100 the
                // second, after which totalWeight drops to 70 and only the second remains.
                int rnd = Random.Range(0, totalWeight) + 1;
                int sum = 0;
                for ( int j =0 ; j < prebonus.Count;++j)
                {
                    BonusItemData bid = prebonus[j];
                    sum += bid.dropWeight;
                    if ( sum < rnd ) continue;
                    // The applyItem result is not checked, so an item that fails its own roll
                    // still uses up this draw.
                    this.applyItem(bid, res, modifier, records, mastery);
                    totalWeight -= bid.dropWeight;
                    prebonus.RemoveAt(j);
                    break;
                }
            }
        }

        // Returns OK regardless of how the individual items turned out.
        if ( w != null ) w.field("bonus_items", records);
        return (int)BONUS_RESULT.OK;
    }

    /// <summary>
    /// Проверка на доступность предмета для пользователя
    /// </summary>
    /// <param name="bid"></param>
    /// <returns></returns>
    private bool checkItemAvailable(BonusItemData bid) {
        // All checks read live player state; a failure drops only this item rather than the whole
        // bonus.
        UserData pd = player.Player.Get.playerData;
        if ( pd.userLevel < bid.needLevel ) {
            return false;
        }

        // At least one of the needUserFlags bits must be set, not all of them.
        if (bid.needUserFlags != 0 && (player.Player.Get.playerData.flags & bid.needUserFlags) == 0)
        {
            return false;
        }

        if ( bid.needArtikulId != 0 && player.PlayerInventory.Get.ItemCount( bid.needArtikulId) == 0)
        {
            return false;
        }

        if ( bid.needSkillId.Length > 0)
        {
            // Reads the skill without artifact contributions; 0 always fails, and a needSkillValue
            // above 0 also demands at least that value.
            int rv = (int)player.PlayerSkills.Get.getSkill( bid.needSkillId);
            if (rv == 0 || (bid.needSkillValue > 0 && rv < bid.needSkillValue)) 
            {
                return false;
            }
        }

        if (CheckBonusItemBlockContentGroup(bid))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The order of checks decides which code comes back when several apply: content-group block,
    /// then level, then blocking skill, then probability.
    /// </summary>
    private int checkAvailable(BonusData b, BonusApplyModifier modifier) {
        UserData pd = player.Player.Get.playerData;
        if (b.isBlockedGroupContent)
        {
            return (int)BONUS_RESULT.CG_BLOCKED;
        }
        if ( pd.userLevel < b.levelMin ) {
            return (int)BONUS_RESULT.LEVEL_BLOCKED;
        }

        // Any nonzero value of the blocking skill, artifacts included, blocks the bonus.
        if ( b.blockSkillID.Length > 0 && player.PlayerSkills.Get.getSkillWithArtifacts(b.blockSkillID) != 0) {
            return (int)BONUS_RESULT.SKILL_BLOCKED;
        }

        // A total of 100 or more skips the roll; otherwise the roll passes when rnd from 0..99 is
        // at most prob + probMod, so prob 30 passes for 31 of the 100 values.
        if (( b.prob + modifier.probMod ) < 100 ) {
            int rnd = Random.Range(0, 100);
            if ( rnd > (b.prob + modifier.probMod) ) {
                return (int)BONUS_RESULT.PROB_FAIL;
            }
        }

        return (int)BONUS_RESULT.OK;
    }

    /// <summary>
    /// Each item gets its own writer t, made current before applying when saving; t is pushed into
    /// wr only at the end, so early returns leave no record of the item.
    /// </summary>
    private int applyItem(BonusItemData bi, CommandResult res, BonusApplyModifier modifier, ObjectWriter wr, int mastery = -1) {
        ObjectWriter t = new ObjectWriter();
        if (modifier.saveCommandResult) {
            t.field("bonus_item_id", bi.id);
            res.setCurrentWriter(t);
        }

        switch (bi.type) {
        case "BONUS":
            // A nested bonus must pass its own checkAvailable, including its probability roll,
            // with the same modifier before any of its items are applied.
            BonusData nbd = this.SearchItemIntKey((int)INDICES.ID, System.Convert.ToInt32(bi.field));
            if (nbd == null) return (int)BONUS_RESULT.NOTFOUND; //not found
            int chk = this.checkAvailable(nbd, modifier);
            if ( chk != 0) return chk;

            ObjectWriter ow = new ObjectWriter();
            if (modifier.saveCommandResult) {
                res.setCurrentWriter(ow);
            }

            // Nested bonuses run without mastery, so all their items take part; internalRun writes
            // its bonus_id and bonus_items into ow, which is stored under bonus_record.
            int rv = this.internalRun(nbd, res, modifier);

            if (rv == 0 && modifier.saveCommandResult) t.field("bonus_record",ow);
            break;
        case "MONEY":
            // Empty strings count as 0; if value1 is 0, value2 is used alone, and if value2 is
            // larger the amount is drawn from value1..value2-1, e.g. 10 and 20 give 10 to 19.
            int v1 = bi.value1.Length > 0 ? System.Convert.ToInt32(bi.value1) : 0;
            int v2 = bi.value2.Length > 0 ? System.Convert.ToInt32(bi.value2) : 0;

            if (v1 == 0 ) v1 = v2;
            if ( v2 > v1) v1 += Random.Range(0, v2 - v1);

            if ( v1 == 0 ) return (int)BONUS_RESULT.BAD_PARAMS;

            // field is the money type passed to changeMoney; only type 1 takes the modifier, flat
            // amount first and then percent: 15 with moneyMod 5 and moneyModP 10 becomes 20 and
            // then 22.
            if ( System.Convert.ToInt32(bi.field) == 1 ) { //with moneyPremmod
                if (modifier.moneyMod != 0 || modifier.moneyModP != 0) {
                    v1 += modifier.moneyMod;
                    v1 += (int)Mathf.Ceil(v1 * modifier.moneyModP / 100);
                }
            }

            res.changeMoney(System.Convert.ToInt32(bi.field), v1);
            break;
        case "ARTIFACT":
            int aid = System.Convert.ToInt32(bi.field);
            v1 = System.Convert.ToInt32(bi.value1);
            // value1 is the count; a negative count skips the chance roll below.
            if (aid <= 0 || v1 == 0) return (int)BONUS_RESULT.BAD_PARAMS;

            int prob = bi.prob;
            if (mastery != -1)
            {
                prob = bi.GetChanceByML(mastery);
            }

            // prob 0 means no roll; otherwise the item fails when the 0..99 roll is at least prob
            // + probMod, so prob 30 passes for 30 of 100 values, and a total of 100 or more always
            // passes.
            if (v1 > 0 && prob != 0 && (prob + modifier.probMod) < 100) {
                if (Random.Range(0, 100) >= (prob + modifier.probMod))
                    return (int)BONUS_RESULT.PROB_FAIL;
            }

            ArtikulData artikulData = ArtikulsStorage.Get.artikul(aid);
            if (artikulData != null && artikulData.isBlockedGroupContent)
            {
                return (int)BONUS_RESULT.CG_BLOCKED;
            }

            res.changeArtikul(aid, v1);
            break;
        case "SKILL":
            bool isBonus = false;
            int skillVal = System.Convert.ToInt32(bi.value1);
            if ((bi.flags & BONUS_ITF_RELATIVE) > 0) { isBonus = true; }
            // CTIME_RELATIVE is checked after RELATIVE, so it overrides the bonus mark; the value
            // becomes an offset from Time.time truncated to whole seconds.
            if ((bi.flags & BONUS_ITF_CTIME_RELATIVE) > 0) { skillVal = skillVal + (int)Time.time; isBonus = false; }
            // HAVESKILL refuses the change when the player's skill named by field is 0.
            if ((bi.flags & BONUS_ITF_HAVESKILL) > 0 && player.PlayerSkills.Get.getSkill(bi.field) == 0) { return (int)BONUS_RESULT.SKILL_BLOCKED; }
            res.changeSkill(bi.field, skillVal, isBonus);
            break;
        case "SKILL_DELETE":
            res.removeSkill(bi.field);
            break;
        // Unknown types change nothing but are still recorded when saving.
        default:
            break;
        }

        if (modifier.saveCommandResult) {
            wr.push(t);
        }

        return (int)BONUS_RESULT.OK;
    }

    /// <summary>
    /// Returns the list from GetBonusItems; no mastery level is applied here.
    /// </summary>
    public List<BonusItemData> GetMLBonus(int bonusId)
    {
        return GetBonusItems(bonusId);
    }

    /// <summary>
    /// Returns a new list; a missing or blocked bonus gives an empty list, and items pointing at
    /// blocked artifacts or bonuses are left out.
    /// </summary>
    public List<BonusItemData> GetBonusItems(int bonusId)
    {
        List<BonusItemData> result = new List<BonusItemData>();

        BonusData bonusData = BonusesStorage.Get.getBonus(bonusId);
        if (bonusData == null || bonusData.isBlockedGroupContent)
        {
            return result;
        }

        List<BonusItemData> items = bonusData.items;
        int itemsCount = items.Count;
        for (int itemIndex = 0; itemIndex < itemsCount; ++itemIndex)
        {
            BonusItemData bonusItemData = items[itemIndex];
            if (CheckBonusItemBlockContentGroup(bonusItemData))
            {
                continue;
            }
            result.Add(bonusItemData);
        }
        return result;
    }

    /// <summary>
    /// Flattens ARTIFACT items through nested BONUS items depth first in list order; an artifact
    /// appearing in several places is listed each time, and blocked nested bonuses contribute
    /// nothing.
    /// </summary>
    public List<BonusItemData> GetAllArtifactsFromBonus(int bonusId)
    {
        List<BonusItemData> result = new List<BonusItemData>();
        BonusData bonusData = Get.getBonus(bonusId);
        if (bonusData == null || bonusData.isBlockedGroupContent)
        {
            return result;
        }
        List<BonusItemData> items = bonusData.items;
        int cnt = items.Count;
        for (int i = 0; i < cnt; i++)
        {
            BonusItemData bonusItemData = items[i];
            if(CheckBonusItemBlockContentGroup(bonusItemData))
            {
                continue;
            }
            if (bonusItemData.type == "ARTIFACT")
            {
                result.Add(bonusItemData);
            }
            else if (bonusItemData.type == "BONUS")
            {
                result.AddRange(GetAllArtifactsFromBonus(bonusItemData.GetBonusId()));
            }
        }
        return result;
    }

    public List<BonusItemData> GetMLBonus(int bonusId, int masteryLevel)
    {
        List<BonusItemData> result = new List<BonusItemData>();

        BonusData bonusData = Get.getBonus(bonusId);
        if (bonusData == null || bonusData.isBlockedGroupContent) return result;

        List<BonusItemData> items = bonusData.items;
        int itemsCount = items.Count;
        for (int itemIndex = 0; itemIndex < itemsCount; ++itemIndex)
        {
            BonusItemData bonusItemData = items[itemIndex];
            if(CheckBonusItemBlockContentGroup(bonusItemData))
            {
                continue;
            }
            // A chance of -1 at this level excludes the item; any other value, including 0, keeps
            // it.
            if (bonusItemData.GetChanceByML(masteryLevel) != -1)
            {
                result.Add(bonusItemData);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns value1 of the first SKILL item for this skill only; later matches and nested bonuses
    /// are not looked at, and no match gives 0.
    /// </summary>
    public int GetSkillValueFromBonus(int bonusId, string skill) {
        BonusData bonusData = getBonus(bonusId);
        if (bonusData == null || bonusData.isBlockedGroupContent) {
            return 0;
        }
        int cnt = bonusData.items.Count;
        for (int i = 0; i < cnt; ++i) {
            BonusItemData bonusItemData = bonusData.items[i];
            if (bonusItemData.type == "SKILL" && bonusItemData.field == skill) {
                int result = System.Convert.ToInt32(bonusItemData.value1);
                return result;
            }
        }
        return 0;
    }

    /// <summary>
    /// Only ARTIFACT and BONUS items can be blocked, and only when the referenced record exists and
    /// is flagged; a reference to a missing record counts as not blocked.
    /// </summary>
    private bool CheckBonusItemBlockContentGroup(BonusItemData data)
    {
        if(data.type == "ARTIFACT")
        {
            ArtikulData art = ArtikulsStorage.Get.artikul(System.Convert.ToInt32(data.field));
            if(art != null && art.isBlockedGroupContent)
            {
                return true;
            }
        }
        else if(data.type == "BONUS")
        {
            BonusData bon = getBonus(System.Convert.ToInt32(data.field));
            if (bon != null && bon.isBlockedGroupContent)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Mutable: run adds to probMod on a copy of the instance it is given.
    /// </summary>
    public sealed class BonusApplyModifier
    {
        /// <summary>
        /// Flat amount added to money of type 1 before moneyModP is applied.
        /// </summary>
        public int moneyMod;
        /// <summary>
        /// Percent of the money amount, applied after moneyMod.
        /// </summary>
        public int moneyModP;
        /// <summary>
        /// Added to bonus and artifact chances; run adds DROP_CHANCE and dropChanceMod to it on its
        /// copy.
        /// </summary>
        public int probMod;
        public int dropChanceMod;
        /// <summary>
        /// Turns on writing into a sink writer handed to the result, with per-item and nested bonus
        /// records.
        /// </summary>
        public bool saveCommandResult;
        /// <summary>
        /// Bypasses the weighted draw so every available item is applied.
        /// </summary>
        public bool getAllItems;

        public BonusApplyModifier(int moneyMod, int moneyModP, int probMod, int dropChanceMod, bool saveCommandResult, bool getAllItems)
        {
            this.moneyMod = moneyMod;
            this.moneyModP = moneyModP;
            this.probMod = probMod;
            this.dropChanceMod = dropChanceMod;
            this.saveCommandResult = saveCommandResult;
            this.getAllItems = getAllItems;
        }
    }
}
