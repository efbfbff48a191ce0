/*
 * Holds one location record filled from storage attributes, with localized title and description,
 * and answers player-facing questions about it: whether it is disabled, opened or locked, which
 * quest runs on a level, and which needs must be met to enter or leave. IsOpened both checks and
 * opens the location in UserLocationsStorage once the player reaches levelMin, so IsLocked can
 * also open it. Location needs come from locationNeedsData and are built once on first read.
 * Master-level needs come from getML and are cached per master level in a dictionary, so those
 * cached lists are shared between callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using player;
using rmc;

/// <summary>
///  LocationsInfo.xml data structure
/// </summary>
public sealed class LocationData : AbstractStorageData, IContentGroupItem
{
    [DataStorageMetaInfo("id")] public int id { get; set; }

    [DataStorageMetaInfo("sort")] public int slideID { get; set; } // позиция локации в слайдере

    [DataStorageMetaInfo("picture")] public string picture { get; set; }

    [DataStorageMetaInfo("description")]
    public string description
    {
        // The getter translates the stored key through LocalizationStorage on each read, while the
        // setter keeps the raw key, so a read may differ from what was set.
        get { return LocalizationStorage.text(_description); }
        set { _description = value; }
    }

    private string _description;

    [DataStorageMetaInfo("title")]
    public string title
    {
        get { return LocalizationStorage.text(_title); }
        set { _title = value; }
    }

    private string _title;

    [DataStorageMetaInfo("icon")] public string icon { get; set; }

    [DataStorageMetaInfo("icon_square")] public string iconSquare { get; set; }

    [DataStorageMetaInfo("flags")] public int flags { get; set; }

    [DataStorageMetaInfo("level_min")] public int levelMin { get; set; }
    [DataStorageMetaInfo("level_diff")] public int levelDiff { get; set; }
    [DataStorageMetaInfo("open_price")] public int openPrice { get; set; }
    [DataStorageMetaInfo("npc_id")] public int npcId { get; set; }
    [DataStorageMetaInfo("click_prob")] public int clickProb { get; set; }

    [DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }

    [DataStorageMetaInfo("disabled")] public int disabled { get; set; }

    [DataStorageMetaInfo("star0_exp")] public int star0_exp { get; set; }
    [DataStorageMetaInfo("star0_gold")] public int star0_gold { get; set; }

    [DataStorageMetaInfo("star1_exp")] public int star1_exp { get; set; }
    [DataStorageMetaInfo("star1_gold")] public int star1_gold { get; set; }
    [DataStorageMetaInfo("star1_score")] public int star1_score { get; set; }

    [DataStorageMetaInfo("star2_exp")] public int star2_exp { get; set; }
    [DataStorageMetaInfo("star2_gold")] public int star2_gold { get; set; }
    [DataStorageMetaInfo("star2_score")] public int star2_score { get; set; }

    [DataStorageMetaInfo("star3_exp")] public int star3_exp { get; set; }
    [DataStorageMetaInfo("star3_gold")] public int star3_gold { get; set; }
    [DataStorageMetaInfo("star3_score")] public int star3_score { get; set; }

    //Indicate if we need to show location with roll animation.
    public bool needRollAnimation { get; set; }

    /// <summary>
    /// Child tables are created empty in the constructor, so the loops below index them without
    /// null checks.
    /// </summary>
    public SubStorage<LocationMLData> locationMLList { get; private set; }
    public SubStorage<QuestLevelData> questLevelList { get; private set; }
    public SubStorage<LocationLevelData> locationLevelsData { get; private set; }
    public SubStorage<LocationNeedsData> locationNeedsData { get; private set; }

    public bool isBlockedGroupContent { get; set; }

    /// <summary>
    /// Returns the first entry in list order that matches either the master level or the entry id,
    /// so an entry matching only by id wins if it comes first. MLNeeds passes 0 as the id, so there
    /// only the master level matters unless an entry has id 0.
    /// </summary>
    public LocationMLData getML(int masterLevel, int masterLevelId)
    {
        for (int i = 0; i < locationMLList.Count; ++i)
        {
            if (locationMLList[i].masterLevel == masterLevel || locationMLList[i].id == masterLevelId)
            {
                return locationMLList[i];
            }
        }

        return null;
    }

    public LocationData()
    {
        locationMLList = new SubStorage<LocationMLData>();
        questLevelList = new SubStorage<QuestLevelData>();
        locationLevelsData = new SubStorage<LocationLevelData>();
        locationNeedsData = new SubStorage<LocationNeedsData>();
    }

    public bool IsDisabled()
    {
        if (disabled != 0) return true;
        // The lowest bit of flags hides the location from everyone except admins.
        if ((flags & 1) != 0 && !Player.Get.IsAdmin) return true;

        if (isBlockedGroupContent) return true;

        return false;
    }

    public bool IsCanUnlockByReal()
    {
        // Example: levelMin 20, user level 15 and levelDiff 5 give 5 <= 5, so true, while user
        // level 14 gives 6 and false. A player already above levelMin gives a negative value and
        // true.
        int level = levelMin - Player.Get.playerData.userLevel;
        return (level <= levelDiff);
    }

    public bool IsOpened()
    {
        if (IsDisabled()) return false;

        // An existing user record means the location was opened before, even if the player's level
        // is now below levelMin.
        UserLocationData userLocation = UserLocationsStorage.Get.getLocation(id);

        if (userLocation != null) return true;

        // Reaching levelMin opens the location for the first time through openLocation, so this
        // query writes user state, and later calls stop at the user record check.
        if (Player.Get.playerData.userLevel < levelMin) return false;

        // Получили доступ к локации
        // filling user location data
        UserLocationsStorage.Get.openLocation(id, false);
        return true;
    }

    public bool IsLocked()
    {
        // Disabled locations count as neither opened nor locked, and this call may open the
        // location through IsOpened.
        return (!IsDisabled() && !IsOpened());
    }

    public LocationLevelData GetLocationLevelById(int levelId)
    {
        if (locationLevelsData == null || locationLevelsData.Count == 0) return null;
        for (int i = 0; i < locationLevelsData.Count; ++i)
        {
            if (locationLevelsData[i].Id == levelId) return locationLevelsData[i];
        }
        return null;
    }

    public QuestData getLevelQuest(int levelId, bool isStart = false)
    {
        // A roll quest id greater than zero is returned at once only when isStart is set.
        // Otherwise quests attached to levelId are tried first and the roll quest is the fallback.
        int questId = PlayerLocation.instance.GetRollQuest(id);
        if (questId > 0 && isStart) return PlayerQuest.Instance.GetQuestData(questId);

        for (int i = 0; i < questLevelList.Count; i++)
        {
            QuestLevelData questLevelData = questLevelList[i];

            // Entries for other levels, the quest of this location's last roll and quests the
            // player cannot take are skipped, and the first remaining entry in list order wins.
            if (questLevelData.runLvlId != levelId) continue;
            if (PlayerLocation.instance.isQuestLastRoll(id, questLevelData.questId)) continue;
            if (!PlayerQuest.Instance.IsQuestAvailablePlayer(questLevelData.questId)) continue;

            return PlayerQuest.Instance.GetQuestData(questLevelData.questId);
        }

        if (questId > 0) return PlayerQuest.Instance.GetQuestData(questId);

        return null;
    }

    public int GetLocationIdByQuest(int questId)
    {
        for (int i = 0; i < questLevelList.Count; ++i)
        {
            QuestLevelData questLevelData = questLevelList[i];
            // Returns this location's own id when any entry names the quest, or -1 otherwise,
            // without reading the entry's locationId.
            if (questLevelData.questId == questId) return id;
        }

        return -1;
    }

    public int GetLevelIdByQuest(int questId, int locationId)
    {
        for (int i = 0; i < questLevelList.Count; ++i)
        {
            QuestLevelData questLevelData = questLevelList[i];
            // Both quest and location must match, and the result is the level where the quest
            // runs, or -1.
            if (questLevelData.questId == questId && questLevelData.locationId == locationId)
                return questLevelData.runLvlId;
        }

        return -1;
    }

    private List<Need> _listNeeds;

    public List<Need> Needs
    {
        get
        {
            // The list is built once, and afterwards the same instance is returned, so a caller
            // that changes it changes it for every caller.
            if (_listNeeds == null)
                FillNeeds();

            return _listNeeds;
        }
    }

    private readonly Dictionary<int, List<Need>> _listMLNeeds = new Dictionary<int, List<Need>>();

    public List<Need> MLNeeds(int masterLevel)
    {
        LocationMLData locationMLData = getML(masterLevel, 0);
        if (locationMLData == null) return null;

        // The cache is checked only after getML succeeds, so a master level with no data returns
        // null and is never cached.
        if (_listMLNeeds.ContainsKey(masterLevel))
            return _listMLNeeds[masterLevel];

        _listMLNeeds[masterLevel] = new List<Need>();

        // The energy need is added for every master level, and its amount is read from
        // EnergyHelper when the entry is first built and then stays in the cache.
        _listMLNeeds[masterLevel].Add(new Need(Need.NeedsType.NeedSkill, "ENERGY", EnergyHelper.Get.GetValueForEnterLocation(locationMLData.locationId)));

        // The item need is added only when its item id is greater than zero.
        if (locationMLData.needArtikulId > 0)
            _listMLNeeds[masterLevel].Add(new Need(Need.NeedsType.NeedArtikul, locationMLData.needArtikulId, locationMLData.needArtikulCnt));

        return _listMLNeeds[masterLevel];
    }

    public List<Need> AllNeeds
    {
        get
        {
            // Copies Needs so that adding the master-level needs leaves the cached list untouched.
            List<Need> lst = new List<Need>(Needs);
            List<Need> mlNeeds = MLNeeds(PlayerLocation.instance.GetLevelMasterLocation(id));
            if (mlNeeds != null)
                lst.AddRange(mlNeeds);

            return lst;
        }
    }

    public List<Need> EnterLocationNeeds
    {
        get
        {
            // Builds the same list as AllNeeds: location needs followed by every master-level
            // need.
            List<Need> lst = new List<Need>(Needs);
            List<Need> mlNeeds = MLNeeds(PlayerLocation.instance.GetLevelMasterLocation(id));
            if (mlNeeds != null)
                for (int num = 0; num < mlNeeds.Count; ++num)
                    lst.Add(mlNeeds[num]);

            return lst;
        }
    }

    public List<Need> EscapeLocationNeeds
    {
        get
        {
            List<Need> lst = new List<Need>(Needs);
            List<Need> mlNeeds = MLNeeds(PlayerLocation.instance.GetLevelMasterLocation(id));
            // Leaving keeps the location needs but takes only the master-level needs whose Sid is
            // ENERGY, so the item need is dropped.
            if (mlNeeds != null)
                for (int num = 0; num < mlNeeds.Count; ++num)
                    if(mlNeeds[num].Sid == "ENERGY")
                        lst.Add(mlNeeds[num]);

            return lst;
        }
    }

    private void FillNeeds()
    {
        if (_listNeeds != null) return;

        _listNeeds = new List<Need>();
        int count = locationNeedsData.Count;
        for (int i = 0; i < count; ++i)
        {
            // Only ARTIFACT rows become needs, with value1 as item id and value2 as count, and
            // rows with other need names are skipped.
            switch (locationNeedsData[i].need)
            {
                case "ARTIFACT":
                    _listNeeds.Add(new Need(Need.NeedsType.NeedArtikul, Convert.ToInt32(locationNeedsData[i].value1), Convert.ToInt32(locationNeedsData[i].value2)));
                    break;
            }
        }
    }
    
    /// <summary>
    /// /возвращает мастерский уровень локации пользователя.
    /// </summary>
    public int GetMasterLevel()
    {
        // Without a user record the location reports master level 1.
        UserLocationData userLocation = UserLocationsStorage.Get.getLocation(id);
        if (userLocation == null)
        {
            return 1;
        }

        return userLocation.masterLevel;
    }


    /// <summary>
    ///  Получить текстуру иконки локации с образом мифологического существа.
    /// </summary>
    public Texture2D GetIconSquareTexture
    {
        // The path is the storage's icon folder joined with iconSquare by plain string
        // concatenation.
        get { return IconLoader.getTexture(LocationsStorage.LOCATIONS_IMAGES_ICON_PATH + iconSquare); }
    }
}
