/*
 * Queues looted items, money and skill gains, splits them into fixed-size packs and plays them as
 * HUD drop animations. It also tracks per-quest experience and gold pools, which are handed out
 * during a quest and settled at its end. Drops flow from the add methods into the waiting queue;
 * startDropItems waits, drop splits the queue into currentDrop and creates HUD items, and
 * startAnimationDrop starts each item's animation. A CommandResult passed to startDropItems is
 * held until every pack's animation has reported completion. The two pool controllers are lazily
 * created singletons whose StartQuest resets them and whose final getters settle the quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AMF;
using evbenia.plugins;
using evbenia.network;
using ZipCore;
using evbenia.release;
using evbenia.gamestate;
using evbenia.ui;
using evbenia;
using Orienteer;
using Pvp;
using UnityEngine;


public class DropManager
{
    /// <summary>
    /// Settings for one drop run; the pack sizes decide how many HUD items each queued entry
    /// becomes.
    /// </summary>
    public class DropParams
    {
        /// <summary>
        /// Pack sizes per drop type; each must be above zero, because processDrop divides the
        /// amount by it.
        /// </summary>
        public struct Pack
        {
            public int artikulPacks;
            public int moneyPacks;
            public int skillPacks;
        }

        public Pack packs;
        public float delay;
        public Vector3 startPosition;
        public bool playAdvanceDrop;
    }


    /// <summary>
    /// Items waiting for drop
    /// </summary>
	List<DropData> waitingDrop;
    /// <summary>
    /// Received items
    /// </summary>
	List<DropData> currentDrop;

    Dictionary<int, string> moneyTextures;
    Dictionary<string, string> skillTextures;

    /// <summary>
    /// Running total per money type of amounts added through addMoney; drop subtracts each entry
    /// and adds its packs back, so the total is unchanged for positive amounts.
    /// </summary>
    Dictionary<int, int> moneyValues;
    Dictionary<string, int> skillValues;

	/// <summary>
	/// Number of pack animations that have reported completion in the current run.
	/// </summary>
	private int _dropCnt = 0;
	/// <summary>
	/// True from the moment drop starts animations until the last pack finishes; while true, an
	/// empty drop call leaves the pending result alone.
	/// </summary>
	public bool isPlaying = false;

    /// <summary>
    /// Null when nothing is pending; it is set back to null whenever it is applied.
    /// </summary>
    private CommandResult _delayedResult;
	
	public DropManager()
	{
        waitingDrop = new List<DropData>();
        moneyValues = new Dictionary<int, int>();
        skillValues = new Dictionary<string, int>();
        currentDrop = new List<DropData>();
	}

	private static DropManager _instance = null;
	/// <summary>
	/// Created on first access and shared afterwards.
	/// </summary>
	public static DropManager Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DropManager();
			}
		    return _instance;
		}
	}

    private List<DropData> processDrop(DropData drop, DropParams param)
    {
        List<DropData> result = new List<DropData>();
        // Returns an empty list for an unknown artikul, for an amount of zero and for any other
        // type.
        switch (drop.getType())
        {
            case DropDataType.ARTIKUL:

                ArtikulData tmpArtikul = ArtikulsStorage.Get.artikul(drop.getIntId());
                if (tmpArtikul != null)
                {
                    // Splits the amount into full packs plus a remainder pack; with pack size 50
                    // and amount 120 this gives 3 packs of 50, 50 and 20.
                    int resultCount = drop.getAmount() / param.packs.artikulPacks + 1;
                    int lastCount = drop.getAmount() % param.packs.artikulPacks;
                    // An exact multiple leaves no remainder pack: amount 100 gives 3 then 2 packs,
                    // both 50; amount 0 gives 0 packs.
                    if (lastCount == 0)
                    {
                        resultCount--;
                        lastCount = param.packs.artikulPacks;
                    }

                    for (int i = 0; i < resultCount; i++)
                    {
                        DropData newDrop = new DropData(drop.getType(), drop.getIntId(), drop.getAmount());
                        if (i == resultCount - 1)
                        {
                            newDrop.setAmount(lastCount);
                        }
                        else
                        {
                            newDrop.setAmount(param.packs.artikulPacks);
                        }
                        result.Add(newDrop);
                    }

                }
                break;
            case DropDataType.MONEY:

                // Same split as artikuls, using the money pack size; default settings turn 120
                // coins into 50, 50 and 20.
                int resultCount1 = drop.getAmount() / param.packs.moneyPacks + 1;
                int lastCount1 = drop.getAmount() % param.packs.moneyPacks;
                if (lastCount1 == 0)
                {
                    resultCount1--;
                    lastCount1 = param.packs.moneyPacks;
                }

                for (int i = 0; i < resultCount1; i++)
                {
                    DropData newDrop = new DropData(drop.getType(), drop.getIntId(), drop.getAmount());
                    if (i == resultCount1 - 1)
                    {
                        newDrop.setAmount(lastCount1);
                    }
                    else
                    {
                        newDrop.setAmount(param.packs.moneyPacks);
                    }
                    result.Add(newDrop);
                }
                break;
            case DropDataType.SKILL:

                int resultCount2 = drop.getAmount() / param.packs.skillPacks + 1;
                int lastCount2 = drop.getAmount() % param.packs.skillPacks;
                if (lastCount2 == 0)
                {
                    resultCount2--;
                    lastCount2 = param.packs.skillPacks;
                }

                for (int i = 0; i < resultCount2; i++)
                {
                    // Skill packs carry the string id, which drop and the skill totals key on.
                    DropData newDrop = new DropData(drop.getType(), drop.getStringId(), drop.getAmount());
                    if (i == resultCount2 - 1)
                    {
                        newDrop.setAmount(lastCount2);
                    }
                    else
                    {
                        newDrop.setAmount(param.packs.skillPacks);
                    }
                    result.Add(newDrop);
                }
                break;
        }
        return result;
    }

    public void Clear()
    {
        waitingDrop.Clear();
        currentDrop.Clear();
    }
	
    public void addArtikul(int artikulId, int amount)
    {
        waitingDrop.Add(new DropData(DropDataType.ARTIKUL, artikulId, amount));
    }

    public void addMoney(int moneyType, int amount)
    {
        waitingDrop.Add(new DropData(DropDataType.MONEY, moneyType, amount));
        if (!moneyValues.ContainsKey(moneyType))
        {
            moneyValues.Add(moneyType, 0);
        }
        moneyValues[moneyType] += amount;
    }

    public void addSkill(string skillId, int amount)
    {
        waitingDrop.Add(new DropData(DropDataType.SKILL, skillId, amount));
        if (!skillValues.ContainsKey(skillId))
        {
            skillValues.Add(skillId, 0);
        }
        skillValues[skillId] += amount;
    }
	
    void drop(DropParams dropParams)
    {
        currentDrop.Clear();

        if (waitingDrop.Count == 0)
        {
            // With nothing queued, a pending result is applied here only if no animation is still
            // running; otherwise onDropAnimationComplete applies it.
            if (!isPlaying && _delayedResult != null)
            {
                _delayedResult.apply(CommandResult.defaultApplyParams);
                _delayedResult = null;
            }
            return;
        }

        for (int i = 0; i < waitingDrop.Count; i++)
        {
            DropData drop = waitingDrop[i];

            // Money and skill entries always have a key here, since addMoney and addSkill create
            // it when they queue the entry.
            if (drop.getType() == DropDataType.MONEY)
            {
                moneyValues[drop.getIntId()] -= drop.getAmount();
            }
            else if (drop.getType() == DropDataType.SKILL)
            {
                skillValues[drop.getStringId()] -= drop.getAmount();
            }

            List<DropData> dropResult = processDrop(drop, dropParams);
            for (int j = 0; j < dropResult.Count; j++)
            {
                DropData result = dropResult[j];
                currentDrop.Add(result);
                if (result.getType() == DropDataType.MONEY)
                {
                    moneyValues[result.getIntId()] += result.getAmount();
                } else
                    if (drop.getType() == DropDataType.SKILL)
                {
                    skillValues[result.getStringId()] += result.getAmount();
                }
            }
        }

        // The queue is emptied before items are created, so entries added during the animation
        // wait for the next run.
        waitingDrop.Clear();
        createDropItems();

        // Set before the coroutine starts, so an empty drop call made during the initial wait does
        // not apply the pending result early.
        isPlaying = true;
        GameManager.Get.StartCoroutine(startAnimationDrop(dropParams));
    }

    /// <summary>
    /// A passed result is merged into one pending CommandResult. It is applied when the last
    /// drop animation completes, or after the delay if nothing is queued and nothing is playing.
    /// </summary>
    public void startDropItems(DropParams dropParams, CommandResult result = null)
    {
        if (result != null)
        {
            if (_delayedResult == null)
            {
                _delayedResult = new CommandResult(0);
            }
            _delayedResult.add(result);
        }
        GameManager.Get.StartCoroutine(startDrop(dropParams));
    }

    private IEnumerator startDrop(DropParams dropParams)
    {
        // A zero or negative delay falls back to half a second.
        float delay = dropParams.delay > 0? dropParams.delay: 0.5f;
        yield return new WaitForSeconds(delay);
        drop(dropParams);
    }

    void createDropItems()
    {
        MapHUD mapHUD = MapHUD.Get;
        for (int i = 0; i < currentDrop.Count; i++)
        {            
            mapHUD.drop.CreateItem(currentDrop[i]);
        }
    }

    public IEnumerator startAnimationDrop(DropParams dropParams)
	{
		//wait for items
        yield return new WaitForSeconds(0.5f);
		// Reset after the wait and before any ShowDrop call, so completions are counted from zero
		// for this run.
		_dropCnt = 0;

        AudioManager.Play("InterfaceAudioShowLoot");
		MapHUD mapHud = MapHUD.Get;
		// A copy, because items leave the HUD list as their flights end and the loop would
		// otherwise skip entries.
		List<DropItem2> dropList = new List<DropItem2>(mapHud.drop.items);
		for(int i = 0; i < dropList.Count; i++)
        {
            yield return new UnityEngine.WaitForSeconds(0.01f);
            // Unity's null comparison also catches items whose objects have already been
            // destroyed.
            if (dropList[i].gameObject != null)
            {
                //play drop animatin
                dropList[i].ShowDrop(dropParams, onDropAnimationComplete);
            }
		}
        // Runs once every animation has been started, not after they have finished.
        ShowNotifiesForDropItemSets();
	}

    private void ShowNotifiesForDropItemSets()
    {
        List<int> setIdList = new List<int>();
        for (int i = 0; i < currentDrop.Count; i++)
        {
            DropData item = currentDrop[i];
            if (item.getType() == DropDataType.ARTIKUL)
            {
                // Every artikul in currentDrop was found by processDrop, so this lookup is
                // expected to succeed; set id 0 means no set.
                int setId = ArtikulsStorage.Get.artikul(item.getIntId()).setId;
                if (setId != 0 && !setIdList.Contains(setId))
                {
                    setIdList.Add(setId);
                }
            }
        }

        if (setIdList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < setIdList.Count; i++)
        {
            int setId = setIdList[i];
            // One panel per distinct set, in the order the sets first appear in the drop.
            CollectionNotifyPanel.Show(setId);
        }
    }

	/// <summary>
	/// Only queues entries; startDropItems must still be called to play them.
	/// </summary>
	public void addCommandResult(CommandResult commandResult)
	{
        foreach (KeyValuePair<int, int> item in commandResult.getTotalArtikuls())
		{
			addArtikul(item.Key, item.Value);
		}

        foreach (KeyValuePair<int, int> item in commandResult.getTotalMoneys())
		{
			addMoney(item.Key, item.Value);
		}

        foreach (KeyValuePair<string, CommandResult.SkillChange> item in commandResult.getTotalSkills())
		{
            // Only positive relative skill changes are shown; absolute or negative changes are
            // skipped.
            if (item.Value.Value > 0 && item.Value.relative == true)
			{
                addSkill(item.Key, item.Value.Value);
			}
		}
	}

	/// <summary>
	/// Index must be within the packs of the current run; it is not range-checked.
	/// </summary>
	public DropData GetDropData(int index)
	{
		return currentDrop[index];
	}
	
    public DropParams getDefaultDropParams()
    {
        DropParams param = new DropParams();
        // Artikul pack size 1 makes every single item its own HUD item: 3 swords become 3 packs of
        // 1.
        param.packs.artikulPacks = 1;
        param.packs.moneyPacks = 50;
        param.packs.skillPacks = 50;
        param.delay = 0.5f;
        param.startPosition = Vector3.zero;
        param.playAdvanceDrop = false;
        return param;
    }

    public DropParams getMetaQuestDropParams(Vector3 startPos)
    {
        DropParams param = getDefaultDropParams();
        param.startPosition = startPos;
        param.playAdvanceDrop = true;
        // Near-instant start, with the advance animation played from the given position.
        param.delay = 0.01f;
        return param;
    }

    public int getSizeDropIcon()
    {
        // Pixel size 165 on high-resolution devices, 110 otherwise.
        int sizeDropIcon = DeviceInfo.Get.IsHiRes ? 165 : 110;
        return sizeDropIcon;
    }

	//callend on every drop animation complete
	private void onDropAnimationComplete(object cnt)
	{
        // The pending result is applied only when this counter exactly equals the number of packs
        // of the drop; the HUD's items leave its list as each ends its flight, before the last one
        // lands. startAnimationDrop resets the counter to 0 before any animation starts.
        _dropCnt++;
		
		// The callback argument is ignored; only the shared counter decides when the run is over.
		if(currentDrop.Count == _dropCnt)
		{
			// Cleared here so a later empty drop call may apply a new pending result directly.
			isPlaying = false;
            if (_delayedResult != null)
            {
                _delayedResult.apply(CommandResult.defaultApplyParams);
                _delayedResult = null;
            }
		}
	}
}
/// <summary>
/// Holds the experience pool of the running quest: part is handed out during play through
/// GetExperience, the rest is paid at the end.
/// </summary>
public class ExperienceDropController
{
	private static ExperienceDropController _instance = null;
	
	/// <summary>
	/// Each value is stored as ProcessXor of the value and read back through ProcessXor again;
	/// arithmetic goes through the public properties.
	/// </summary>
	private int _avalibleExperience = 0;
	public int avalibleExperience
	{
		get
		{
			return EncryptionHelper.Get.ProcessXor(_avalibleExperience);
		}
		set
		{
			_avalibleExperience = EncryptionHelper.Get.ProcessXor(value);
		}
	}
	
	private int _experienceChance = 0;
	public int experienceChance
	{
		get
		{
			return EncryptionHelper.Get.ProcessXor(_experienceChance);
		}
		set
		{
			_experienceChance = EncryptionHelper.Get.ProcessXor(value);
		}
	}

	private int _manaChance = 0;
	public int manaChance
	{
		get
		{
			return EncryptionHelper.Get.ProcessXor(_manaChance);
		}
		set
		{
			_manaChance = EncryptionHelper.Get.ProcessXor(value);
		}
	}
	
	private int _finalBonus = 0;
	public int finalBonus
	{
		get
		{
			return EncryptionHelper.Get.ProcessXor(_finalBonus);
		}
		set
		{
			_finalBonus = EncryptionHelper.Get.ProcessXor(value);
		}
	}
	
	private int _earnedExperience = 0;
	public int earnedExperience
	{
		get
		{
			return EncryptionHelper.Get.ProcessXor(_earnedExperience);
		}
		set
		{
			_earnedExperience = EncryptionHelper.Get.ProcessXor(value);
		}
	}

	public static ExperienceDropController Get
	{
		get
		{
			if(_instance == null)
			{
                _instance = new ExperienceDropController();
			}
			return _instance;
		}
	}

	public ExperienceDropController()
	{
        Reset();
	}

	/// <summary>
	/// Writes through the setters, so each backing field holds the processed form of zero.
	/// </summary>
	private void Reset()
	{
		avalibleExperience = 0;
		experienceChance = 0;
		manaChance = 0;
		finalBonus = 0;
		earnedExperience = 0;
	}

    public int GetExperience(int needExp)
	{
        // Never hands out more than is left: with 30 available and 50 needed it returns 30 and
        // leaves 0.
        int ret = Mathf.Min(avalibleExperience, needExp);
        avalibleExperience -= ret;
        if (avalibleExperience < 0)
        {
            avalibleExperience = 0;
        }
        return ret;
	}

    public bool IsAvalibleExperience()
    {
        return avalibleExperience > 0;
    }

	public void StartQuest(int questId, int locationId)
	{
        // Reset comes first, so values from an earlier quest never carry over.
        Reset();

        QuestData questData = QuestsStorage.Get.getQuest(questId);

        // Splits the quest pool: levelExperience 40 with pool 100 gives 40 available during play
        // and 60 as final bonus; levelExperience 150 with pool 100 gives 100 and 0.
        int levelExperience = Mathf.Min(questData.levelExperience, questData.experiencePool);
        avalibleExperience += levelExperience;
        finalBonus += Mathf.Max(questData.experiencePool - levelExperience, 0);

        LocationData locationData = LocationsStorage.Get.getLocation(locationId);
        // Without location data only the quest pool counts, and both chances stay at zero.
        if (locationData == null) {
            return;
        }
        LocationMLData locationMLData = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());
        experienceChance = questData.experienceWeight;
        manaChance = questData.manaWeight;

        // PvP quests keep the quest's own weights and skip the location pool entirely.
        if ((questData.flags & (int)QuestFlags.PVP_BATTLE) == (int)QuestFlags.PVP_BATTLE) {

            CheckPVP();
            return;
        }


        // A zero quest weight falls back to the location's master level weight.
        experienceChance = questData.experienceWeight == 0? locationMLData.experienceWeight : questData.experienceWeight;
        manaChance = questData.manaWeight == 0 ? locationMLData.manaWeight : questData.manaWeight;
        
        levelExperience = Mathf.Min(locationMLData.levelExperience, locationMLData.experiencePool);
        avalibleExperience += levelExperience;
        finalBonus += Mathf.Max(locationMLData.experiencePool - levelExperience, 0);

        // Clears the available and bonus pools whenever a PvP load is present, whatever the quest
        // flags say.
        CheckPVP();
	}

    public int GetFullExperienceBonus()
    {
        // Raw total with no equipment modifier and no reset.
        return finalBonus + earnedExperience;
    }
    
	public int GetFinalExperience(bool isNeedReset=true)
	{
        // Summed before Reset, which would otherwise zero the fields.
        int result = finalBonus + earnedExperience;

        if (isNeedReset)
        {
            Reset();
        }

        // A MODIFIER_EXP of 25 gives 1.25, so 200 becomes 250; the product is truncated toward
        // zero.
        float modifier = 1 + player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_EXP") / 100f;
        return (int)((float)result * modifier);
	}

    public int GetFinalBonusGoldFromEquipment() {
        int result = finalBonus + earnedExperience;
        
        // Total times the level gold modifier times the MODIFIER_EXP percent: 200 with modifier
        // 1.5 and skill 10 gives 30.
        float goldModifier = player.PlayerLevelInfo.Get.GetResultScore().GoldModifier;
        float equipment = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_EXP") / 100f;
        return (int)((float)result *  goldModifier * equipment);
    }

	public void CancelQuest()
	{
        Reset();
	}

    /// <summary>
    /// First is the part paid only at the end and Second the whole pool, the same split StartQuest
    /// makes; with pool 100 and level 40 that is 60 and 100.
    /// </summary>
    public static Pair<int, int> GetExperienceLimits(int questId, int locationId)
    {
        Pair<int, int> limits = new Pair<int, int>(0, 0);

        QuestData questData = QuestsStorage.Get.getQuest(questId);
        int levelExperience = Mathf.Min(questData.levelExperience, questData.experiencePool);
        // Together these two lines always add exactly the pool, since the level share is capped at
        // the pool.
        limits.Second += levelExperience;
        limits.Second += Mathf.Max(questData.experiencePool - levelExperience, 0);
        limits.First += Mathf.Max(questData.experiencePool - levelExperience, 0);

        LocationData locationData = LocationsStorage.Get.getLocation(locationId);
        if (locationData == null) {
            return limits;
        }
        LocationMLData locationMLData = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());
        // PvP quests add no location pool, as in StartQuest.
        if ((questData.flags & (int)QuestFlags.PVP_BATTLE) == (int)QuestFlags.PVP_BATTLE) {

            return limits;
        }

        levelExperience = Mathf.Min(locationMLData.levelExperience, locationMLData.experiencePool);
        limits.Second += levelExperience;
        limits.Second += Mathf.Max(locationMLData.experiencePool - levelExperience, 0);
        limits.First += Mathf.Max(locationMLData.experiencePool - levelExperience, 0);
        return limits;
    }

    private void CheckPVP() {
        PvPLoadInfo pvpLoadInfo = MazeGenerator.Get.PvPLoadInfo;
        if (pvpLoadInfo != null) {
            avalibleExperience = 0;
            finalBonus = 0;
        }
    }
}

/// <summary>
/// Gold counterpart of the experience controller, with a mission-driven minimum and a PvP reward
/// based on house safety.
/// </summary>
public class GoldDropManager
{
    private static GoldDropManager _instance = null;
    
    private int _avalibleGold = 0;
    public int avalibleGold
    {
        get
        {
            return EncryptionHelper.Get.ProcessXor(_avalibleGold);
        }
        set
        {
            _avalibleGold = EncryptionHelper.Get.ProcessXor(value);
        }
    }
    
    private int _goldChance = 0;
    public int goldChance
    {
        get
        {
            return EncryptionHelper.Get.ProcessXor(_goldChance);
        }
        set
        {
            _goldChance = EncryptionHelper.Get.ProcessXor(value);
        }
    }
    
    public int _manaChance = 0;
    public int manaChance
    {
        get
        {
            return EncryptionHelper.Get.ProcessXor(_manaChance);
        }
        set
        {
            _manaChance = EncryptionHelper.Get.ProcessXor(value);
        }
    }
    
    public int _finalBonus = 0;
    public int finalBonus
    {
        get
        {
            return EncryptionHelper.Get.ProcessXor(_finalBonus);
        }
        set
        {
            _finalBonus = EncryptionHelper.Get.ProcessXor(value);
        }
    }
    
    public int _earnedGold = 0;
    public int earnedGold
    {
        get
        {
            return EncryptionHelper.Get.ProcessXor(_earnedGold);
        }
        set
        {
            _earnedGold = EncryptionHelper.Get.ProcessXor(value);
        }
    }

    private int _goldFlag = 0;
    public int GoldFlag
    {
        get
        {
            // Stored with a random offset added before ProcessXor; the getter removes the same
            // offset, so reads are only consistent while GoldOffset is unchanged.
            return EncryptionHelper.Get.ProcessXor(_goldFlag) - GoldOffset;
        }
        set
        {
            _goldFlag = EncryptionHelper.Get.ProcessXor(value + GoldOffset);
        }
    }

    /// <summary>
    /// Picked anew at each StartQuest, before GoldFlag is written.
    /// </summary>
    private int GoldOffset;

    public static int GetPVPGoldRewardBySafety(int safety) {

        // Rises from 90 at safety 0 through 126 at safety 100 and never goes above 184; the float
        // result is truncated.
        float multi = 0.007f * safety;
        float atan = Mathf.Atan(multi);
        int gold = (int)(atan * 60f + 90f);
        return gold;
    }
	public static GoldDropManager Get
	{
		get
		{
			if(_instance == null)
			{
                _instance = new GoldDropManager();
			}
			return _instance;
		}
	}
	
	public GoldDropManager()
	{
        Reset();
	}
	
    private void Reset()
    {
        avalibleGold = 0;
        goldChance = 0;
        manaChance = 0;
        finalBonus = 0;
        earnedGold = 0;
    }

    /// <summary>
    /// Remaining count of the current collect mission, but only when its object is the Cash prefab;
    /// any other mission or none gives 0.
    /// </summary>
    private int GetGoldNeedInCurrentMission()
    {
        Mission mission = MissionsManager.instance.GetCurrentMissionByType(MissionType.COLLECT_POINT_OBJECT);
        if (mission is MissionCollectPoint)
        {
            MissionCollectPoint quest = (MissionCollectPoint)mission;
            PrefabData gold = PrefabStorage.Get.GetPrefabByName("Cash");
            PrefabData currentMissionPrefabData = ObjectPrefabsStorage.Get.GetPrefabById(ObjectType.Gold, quest.getObjectId());
            if (gold.Id == currentMissionPrefabData.Id)
            {
                return quest.GetDeltaCount();
            }
        }
        return 0;
    }

	public int GetGold(int needGold)
	{
        // A collect mission can raise the share above the pool: with 10 available, mission need 30
        // and request 25 it returns 25 and the pool clamps to 0.
        int ret = Mathf.Min(Mathf.Max(avalibleGold, GetGoldNeedInCurrentMission()), needGold);
        avalibleGold -= ret;
        if (avalibleGold < 0)
        {
            avalibleGold = 0;
        }
		
        return ret;
	}

    public bool IsAvalibleGold()
    {
        // Matches GetGold, which can pay out from mission need even with an empty pool.
        return avalibleGold > 0 || GetGoldNeedInCurrentMission() > 0;
    }

    public void StartQuest(int questId, int locationId)
	{
        Reset();
        // Range on integers excludes the upper bound, so the offset is 3 to 999.
        GoldOffset = UnityEngine.Random.Range(3, 1000);

        QuestData questData = QuestsStorage.Get.getQuest(questId);
        
        // Same pool split as experience: levelGold 40 with pool 100 gives 40 during play and 60 at
        // the end.
        int levelGold = Mathf.Min(questData.levelGold, questData.goldPool);
        avalibleGold += levelGold;
        GoldFlag = avalibleGold;
        finalBonus += Mathf.Max(questData.goldPool - levelGold, 0);

        LocationData locationData = LocationsStorage.Get.getLocation(locationId);
        if (locationData == null) {
            return;
        }
        LocationMLData locationMLData = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());        
        goldChance = questData.goldWeight;
        manaChance = questData.manaWeight;
        if ((questData.flags & (int)QuestFlags.PVP_BATTLE) == (int)QuestFlags.PVP_BATTLE) {
            
            CheckPVP();
            return;
        }

        // A zero quest weight falls back to the location's master level weight.
        goldChance = questData.goldWeight == 0 ? locationMLData.goldWeight : questData.goldWeight;
        manaChance = questData.manaWeight == 0 ? locationMLData.manaWeight : questData.manaWeight;
        
        levelGold = Mathf.Min(locationMLData.levelGold, locationMLData.goldPool);
        avalibleGold += levelGold;
        GoldFlag = avalibleGold;
        finalBonus += Mathf.Max(locationMLData.goldPool - levelGold, 0);
        CheckPVP();
	}
    

    /// <summary>
    /// Raw total without equipment or level bonuses.
    /// </summary>
    public int GetFullGoldBonus()
    {
        return finalBonus + earnedGold;
    }
    
	public int GetFinalGold()
	{
        int result;
        // A PvP run pays only the raw total.
        if (MazeGenerator.Get.PvPLoadInfo != null) {
            result = finalBonus + earnedGold;
        } else {
          // With bonus 60, earned 40, MODIFIER_GOLD 10 and gold modifier 1.2 this is 60 + 40 + 4 +
          // 20 = 124.
          result = finalBonus + earnedGold + GetFinalBonusGoldFromEquipment() + GetFinalBonusGold();
        }
		// Reset runs after both bonus methods, since they read the current fields.
		Reset();
        return result;
	}

    public int GetFinalBonusGoldFromEquipment() {

        float percentGold = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_GOLD") / 100f;
        // Applies only to gold picked up during play, not to the end bonus.
        return (int)(this.earnedGold * percentGold);
    }

    public int GetFinalBonusGold() {
        int result = finalBonus + earnedGold;
        float goldModifier = player.PlayerLevelInfo.Get.GetResultScore().GoldModifier;
        // Only the extra over the total: 100 with modifier 1.2 gives 20.
        return (int)((float)result *  goldModifier - result);
    }

    public int GetMaxFinalBonusGold() {

        int result = finalBonus + earnedGold;
        // Star3GoldModifier is read as a percent: 150 turns 100 into a bonus of 50.
        float goldModifier = player.PlayerLevelInfo.Get.GetResultScore().Star3GoldModifier * 0.01f;
        return (int)((float)result *  goldModifier - result);
    }

	public void CancelQuest()
	{
        Reset();
	}

    /// <summary>
    /// Same First and Second split as the experience limits, using the gold pool.
    /// </summary>
    public static Pair<int, int> GetGoldLimits(int questId, int locationId)
    {
        Pair<int, int> limits = new Pair<int, int>(0, 0);

        QuestData questData = QuestsStorage.Get.getQuest(questId);
        int levelGold = Mathf.Min(questData.levelGold, questData.goldPool);
        limits.Second += levelGold;
        limits.Second += Mathf.Max(questData.goldPool - levelGold, 0);
        limits.First += Mathf.Max(questData.goldPool - levelGold, 0);

        LocationData locationData = LocationsStorage.Get.getLocation(locationId);
        if (locationData == null) {
            return limits;
        }
        LocationMLData locationMLData = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());
        if ((questData.flags & (int)QuestFlags.PVP_BATTLE) == (int)QuestFlags.PVP_BATTLE) {

            return limits;
        }

        levelGold = Mathf.Min(locationMLData.levelGold, locationMLData.goldPool);
        limits.Second += levelGold;
        limits.Second += Mathf.Max(locationMLData.goldPool - levelGold, 0);
        limits.First += Mathf.Max(locationMLData.goldPool - levelGold, 0);
        return limits;
    }

	public CommandResult GetMoneyForCheatCompleteQuest(int questId, int locationId)
	{
		CommandResult comRes = new CommandResult(0);
		// Quests not yet in history give an empty result.
		if (player.PlayerQuest.Instance.IsQuestHistory(questId) == false)
		{
			return comRes;
		}
		
	    int levelGold = player.PlayerQuest.Instance.GetQuestLevelGold(questId);
	 	int moneyAccept = player.PlayerQuest.Instance.GetQuestMoneyForCompleteButton(questId);
			
		float moneyFoBonus = 0;
		
		// With no stored button price, the level gold is scaled instead; either way the amount is
		// truncated to an int.
		if (moneyAccept == 0)
		{
			moneyFoBonus = levelGold * player.PlayerQuest.Instance.GetMultiplyMoneyFroCompleteQuest(questId, locationId, (int)QuestMoneyFoCompleteButton.LEVEL_GOLD);
				
			comRes.changeMoney(1, (int)moneyFoBonus);
			return comRes;
		}
		
		moneyFoBonus = moneyAccept * player.PlayerQuest.Instance.GetMultiplyMoneyFroCompleteQuest(questId, locationId, (int)QuestMoneyFoCompleteButton.QUEST_MONEY);
		
		comRes.changeMoney(1, (int)moneyFoBonus);
		return comRes;
	 }

    private void CheckPVP() {
        PvPLoadInfo pvpLoadInfo = MazeGenerator.Get.PvPLoadInfo;
        if (pvpLoadInfo != null) {
            // Without the safety value, the quest pool from StartQuest stays as it was.
            if (pvpLoadInfo.pvpSkills.ContainsKey("PVP_INFO_HOUSE_SAFETY")) {
                int gold = GetPVPGoldRewardBySafety(pvpLoadInfo.pvpSkills["PVP_INFO_HOUSE_SAFETY"]);
                // Replaces the pool with the safety reward; chances are left as StartQuest set
                // them.
                avalibleGold = gold;
                GoldFlag = avalibleGold;
                finalBonus = 0;  
            }
        }
    }

}
