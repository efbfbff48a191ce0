/*
 * Loads a level's prefabs and settings from Unity Resources and hands them to LevelResourcePool,
 * by one of two routes. The synchronous route parses an XML specification and walks its location,
 * mob, item and settings sections, building Resources paths from fixed folder prefixes. The
 * coroutine route gathers PrefabData lists from the level data, quest and event objects and a set
 * of named extras, then fills the block pool and the item pool one prefab per frame while
 * reporting progress. Both routes register loaded prefabs in MazeGenerator.MazeDectElements and
 * store strafe, footstep and lane settings in static fields. The block pool must be initialised
 * before the item pool, because initialising it tears down both.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LevelResourceManager : MonoBehaviour
{
    /// <summary>
    /// Default enter and exit directions and minimap element per location type, keyed by the child
    /// name under the location node; cleared and refilled on each XML load, and Add throws if a
    /// name repeats.
    /// </summary>
    public static Dictionary<string, DefaultMazeSettings> DefaultMazeSettingsDict = new Dictionary<string, DefaultMazeSettings>();

    /// <summary>
    /// Minimap value for every active item, common item and mob named in the XML specification; the
    /// three groups share one key space, so a name that appears twice throws on Add.
    /// </summary>
    public static Dictionary<string, string> ItemMiniMap = new Dictionary<string, string>();

    /// <summary>
    /// Strafe speed, delta, animation number and camera flag, written by either LoadSettingsSpec
    /// overload.
    /// </summary>
    public static PlayerParamsStruct PlayerParams;

    const string SPECIFICATION_FOLDER = "Locations/Specifications/";

    const string HERO_FOLDER = "PC/Hero/Prefabs/";
    const string LOCATION_FOLDER = "Locations/";
    const string LOCATION_SUB_FOLDER = "/Hall/Prefabs/";

    const string LOCATION_ITEM_ACTIVE_FOLDER = "Locations/Items/Active/";
    const string LOCATION_ITEM_DECORATION_FOLDER = "Locations/Items/Decorations/";
    const string LOCATION_ITEM_COMMON_FOLDER = "Locations/Items/Prefabs/";
    
    const string MOB_FOLDER = "MOB/";
    const string PREFAB_SUB_FOLDER = "/Prefabs/";

    /// <summary>
    /// Folder read from the spec node; LoadLocationElement puts it between Locations/ and
    /// /Hall/Prefabs/, so it has to be set before any location element loads.
    /// </summary>
    private static string SourceFolder;

    /// <summary>
    /// isLoading stays true for the whole loading coroutine; isCanDestroyFakeObjects turns true
    /// only after all prefabs and settings are in, two frames before isLoading clears.
    /// </summary>
    public static bool isLoading = false;
    public static bool isCanDestroyFakeObjects = false;

    /// <summary>
    /// Parses the named specification and loads everything it lists in one call. The TextAsset must
    /// exist under Resources/Locations/Specifications/, since its text is read directly; only the
    /// first spec node and the first node of each section are used.
    /// </summary>
    public static void LoadSpecification(string iSpecificationName)
    {
        string iSpecificationPath = SPECIFICATION_FOLDER + iSpecificationName;

        TextAsset textRes = (TextAsset)Resources.Load(iSpecificationPath);

        XMLParser parser = new XMLParser();
        XMLNode rootNode = parser.Parse(textRes.text);

        XMLNodeList spec = (XMLNodeList)rootNode["spec"];
        XMLNode specNode = (XMLNode)spec[0];

        SourceFolder = specNode.GetValue("@folder>0");

        // Each load starts from an empty MazeDectElements, because the Load helpers below add to
        // it with Add, which throws on a key left over from an earlier level.
        if (MazeGenerator.MazeDectElements != null) MazeGenerator.MazeDectElements.Clear();
        DefaultMazeSettingsDict.Clear();
        ItemMiniMap.Clear();
        MazeGenerator.MazeDectElements = new Dictionary<string, GameObject>();

        //Локации
        XMLNodeList location = (XMLNodeList)specNode["location"];
        //MOB
        XMLNodeList mob = (XMLNodeList)specNode["mob"];
        //Предметы
        XMLNodeList item = (XMLNodeList)specNode["item"];
        
        XMLNodeList settings = (XMLNodeList)specNode["settings"];

        // Locations load first: LoadLocationSpec calls InitPool, which clears both pools, so mobs
        // or items loaded earlier would be torn down again. LoadItemActiveSpec then re-creates the
        // item pool.
        LoadLocationSpec((XMLNode)location[0]);
        LoadMOBSpec((XMLNode)mob[0]);
        LoadItemSpec((XMLNode)item[0]);

        LoadSettingsSpec((XMLNode)settings[0]);
    }

    public static IEnumerator LoadSpecification(SettingListData iSettingListData, LocationLevelData iLocationLevelData)
    {
        isLoading = true;
        isCanDestroyFakeObjects = false;
        
        yield return null;
        yield return null;
        
        // A fresh MazeDectElements receives each prefab under its numeric id in
        // LoadUniversalPrefab; unlike the XML route, DefaultMazeSettingsDict and ItemMiniMap are
        // left as they are.
        MazeGenerator.MazeDectElements = new Dictionary<string, GameObject>();
        
        // Block prefabs unique to this level id go to the block pool, while mobs and items both go
        // to the item pool.
        List<PrefabData> prefabData = iLocationLevelData.GetUniqBlockList(iLocationLevelData.Id);
		List<PrefabData> prefabMOBData = iLocationLevelData.GetUniqMOBList();
		List<PrefabData> prefabItemData = iLocationLevelData.GetUniqItemList();

        if(prefabData == null)
        {
            Debug.Log("Blocks not found for level id = " + iLocationLevelData.Id);
        }
        
        // предметы к квесту
        List<int> idQuestObjects = MissionsManager.instance.GetIdObjectsForMissionCollect();
        
        // Quest collection objects are merged into the item list; the Contains check keeps an
        // object already listed for the level from being pooled twice.
        List<PrefabData> questObjects = PrefabStorage.Get.GetPrefabListByIdList(idQuestObjects);
        if (questObjects != null && questObjects.Count > 0)
        {
            for (int i = 0; i < questObjects.Count;  i++)
            {
                PrefabData questObject = questObjects[i];
                if(!prefabItemData.Contains(questObject))
                {
                    prefabItemData.Add(questObject);
                }
            }
        }

        // предметы для ивента
        List<int> idEventObjects = player.PlayerHolidayEvents.Get.Get3dObjectsForDropEvent();

        // Holiday event drop objects are merged the same way after the quest objects, so an object
        // needed by both is listed once.
        List<PrefabData> eventObjects = PrefabStorage.Get.GetPrefabListByIdList(idEventObjects);

        if (eventObjects != null && eventObjects.Count > 0)
        {
            for (int i = 0; i < eventObjects.Count; i++)
            {
                PrefabData eventObject = eventObjects[i];
                if(!prefabItemData.Contains(eventObject))
                {
                    prefabItemData.Add(eventObject);
                }
            }
        }

        // Fixed extras are appended by name; those behind a null check are skipped when
        // PrefabStorage has no such prefab, and those also behind Contains are skipped when
        // already listed.
        PrefabData prefabDataTemp;

        prefabItemData.Add(PrefabStorage.Get.GetPrefabByName("UniversalTrick"));
        prefabItemData.Add(PrefabStorage.Get.GetPrefabByName("UniversalMOBTrick"));

        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("RageMOBTrick");
        if (prefabDataTemp != null) {
            prefabItemData.Add(prefabDataTemp);
        }

        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("UniversalNoTrick");
        if (prefabDataTemp != null)
        {
            prefabItemData.Add(prefabDataTemp);
        }

        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("ArrowQTE");
        if (prefabDataTemp != null)
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("RageDot");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("HealthDot");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("ScoreItem");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("EffectItem");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("EffectItemHealth");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("EffectItemRage");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }

        // The currency pickup depends on where the run takes place: Cash normally, MoneyHouse when
        // running on the player's own house.
        if (!player.PlayerHouse.IsRunningOnSelfHouse())
        {
            prefabDataTemp = PrefabStorage.Get.GetPrefabByName("Cash");
        }
        else
        {
            prefabDataTemp = PrefabStorage.Get.GetPrefabByName("MoneyHouse");
        }

        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }
        
        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("ExperienceDot");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }

        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("WeakWeaponForEnemy");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }

        prefabDataTemp = PrefabStorage.Get.GetPrefabByName("ray_work");
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }

        // The final gate prefab is taken from the settings by id rather than by name.
        prefabDataTemp = PrefabStorage.Get.GetPrefabById(iSettingListData.FinalgatePrefabId);
        if (prefabDataTemp != null && !prefabItemData.Contains(prefabDataTemp))
        {
            prefabItemData.Add(prefabDataTemp);
        }


        prefabItemData.Add(PrefabStorage.Get.GetPrefabByName("MOBFloorPlane"));
        prefabItemData.Add(PrefabStorage.Get.GetPrefabByName("MOBHealthBar"));
        
        

        // Pools are sized before filling: the block pool gets one type slot per block prefab and
        // the item pool one per mob plus item. InitPool must run first because it also clears the
        // item pool.
        LevelResourcePool.InitPool(prefabData.Count);
        LevelResourcePool.InitItemPool(prefabMOBData.Count + prefabItemData.Count);

        RunLoadingInfo.InitPools();
        
        yield return null;
        
        // Progress counts across all three lists: with 3 blocks, 2 mobs and 5 items the total is
        // 10 and the reports run 1/10 through 10/10, one per frame.
        int totalPrefabCount = prefabData.Count + prefabMOBData.Count + prefabItemData.Count;
        int prefabNumber = 1;
        
        // Blocks go to the block pool keyed by id; the mob and item loops below go to the item
        // pool the same way.
        for (int i = 0; i < prefabData.Count; i++)
        {
            PrefabData data = prefabData[i];
            AddPrefabToPool(data);
            RunLoadingInfo.AddPrefab(prefabNumber, totalPrefabCount);
            yield return null;
            prefabNumber++;
        }
        
        for (int i = 0; i < prefabMOBData.Count; i++)
        {
            PrefabData data = prefabMOBData[i];
            AddItemPrefabToPool(data);
            RunLoadingInfo.AddPrefab(prefabNumber, totalPrefabCount);
            yield return null;
            prefabNumber++;
        }
        
        for (int i = 0; i < prefabItemData.Count; i++)
        {
			PrefabData data = prefabItemData[i];
			AddItemPrefabToPool(data);
			RunLoadingInfo.AddPrefab(prefabNumber, totalPrefabCount);
            yield return null;
            prefabNumber++;
        }
        
        // Settings are applied only after every prefab is pooled; fake objects may then be
        // destroyed, and isLoading clears two frames later.
        LoadSettingsSpec(iSettingListData);
        RunLoadingInfo.LoadSpecification();
        yield return null;
        isCanDestroyFakeObjects = true;
        yield return null;
        yield return null;

        isLoading = false;
    }
    
    /// <summary>
    /// Pools one block prefab under its id in invariant culture with a single variant slot; the
    /// data's PoolType becomes the instances' return type.
    /// </summary>
    static void AddPrefabToPool(PrefabData data)
    {
		LevelResourcePool.AddPrefab(data.Id.ToString(CultureInfo.InvariantCulture), LoadUniversalPrefab(data.FolderName, data.FileName, data.Id), 1, data.PoolType, data.PoolCount);
    }
    
    /// <summary>
    /// Same as AddPrefabToPool but into the item pool, where the PoolType also decides in
    /// HideItemPrefab whether a hidden instance is destroyed or returned.
    /// </summary>
    static void AddItemPrefabToPool(PrefabData data)
    {
		LevelResourcePool.AddItemPrefab(data.Id.ToString(CultureInfo.InvariantCulture), LoadUniversalPrefab(data.FolderName, data.FileName, data.Id), 1, data.PoolType, data.PoolCount);
    }

    /// <summary>
    /// Only the first active node and the first common node are read; active items are pooled,
    /// common ones are only registered.
    /// </summary>
    static void LoadItemSpec(XMLNode iNode)
    {
        XMLNodeList activItemsNodeList = (XMLNodeList)iNode["active"];
		XMLNodeList commonItemsNodeList = (XMLNodeList)iNode["common"];

        LoadItemActiveSpec((XMLNode)activItemsNodeList[0]);
        LoadItemCommonSpec((XMLNode)commonItemsNodeList[0]);
    }
    
    /// <summary>
    /// Re-creates the item pool with one type slot per active item, then loads each from
    /// Locations/Items/Active/, under its own folder when one is given.
    /// </summary>
    static void LoadItemActiveSpec(XMLNode iNode)
    {
        XMLNodeList items = (XMLNodeList)iNode["obj"];

        LevelResourcePool.InitItemPool(items.Count);

        for ( int i = 0; i < items.Count; i++)
        {
            string itemName = ((XMLNode)items[i]).GetValue("@name>0");
            GameObject item = LoadItemActive(itemName, ((XMLNode)items[i]).GetValue("@folder>0"));
            ItemMiniMap.Add(itemName, ((XMLNode)items[i]).GetValue("@minimap>0"));

            // A pool_type or pool_count that int.Parse rejects, such as a non-numeric value, falls
            // back to 2 through the catch.
            int itemPoolType;
			try
			{
            	itemPoolType = int.Parse(((XMLNode)items[i]).GetValue("@pool_type>0"));
			}
			catch
			{
				itemPoolType = 2;
			}
			
			int itemPoolCount;
			try
			{
            	itemPoolCount = int.Parse(((XMLNode)items[i]).GetValue("@pool_count>0"));
			}
			catch
			{
				itemPoolCount = 2;
			}

            // A prefab that fails to load still gets MazeDectElements and ItemMiniMap entries, but
            // no pool entry; each type is given items.Count variant slots.
            if (item != null)
            {
                LevelResourcePool.AddItemPrefab(itemName, item, items.Count, itemPoolType, itemPoolCount);
            }
        }
    }
    
    /// <summary>
    /// Common items are loaded and registered in MazeDectElements and ItemMiniMap but never pooled.
    /// </summary>
    static void LoadItemCommonSpec(XMLNode iNode)
    {
        XMLNodeList items = (XMLNodeList)iNode["obj"];

        for (int i = 0; i < items.Count; i++)
        {
            string itemName = ((XMLNode)items[i]).GetValue("@name>0");
            LoadItemCommon(itemName);
            ItemMiniMap.Add(itemName, ((XMLNode)items[i]).GetValue("@minimap>0"));
        }
    }
    
    /// <summary>
    /// Matches each obj node of the settings section by name as Strafe, Camera or GroundState; any
    /// other name is ignored.
    /// </summary>
    static void LoadSettingsSpec(XMLNode iNode)
    {
        XMLNodeList settings = (XMLNodeList)iNode["obj"];

        // FootPlace is reset to None first, so a specification without a GroundState of water,
        // wood or stone ends with None.
        PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.None;

        for (int i = 0; i < settings.Count; i++)
        {
            XMLNode outNode = (XMLNode)settings[i];

            if (outNode.GetValue("@name>0") == "Strafe")
            {
                // Values are parsed in invariant culture, so "1.5" reads the same in every locale.
                PlayerParams.StrafeSpeed = float.Parse(outNode.GetValue("@speed>0"), CultureInfo.InvariantCulture);
                PlayerParams.StrafeDelta = float.Parse(outNode.GetValue("@delta>0"), CultureInfo.InvariantCulture);
                PlayerParams.AnimationNum = int.Parse(outNode.GetValue("@animation>0"));
            }
            else if (outNode.GetValue("@name>0") == "Camera")
            {
                // bool.Parse accepts True or False in any letter case and throws on anything else,
                // such as 1.
                PlayerParams.StrafeCamera = bool.Parse(outNode.GetValue("@strafe>0"));
            }
            else if (outNode.GetValue("@name>0") == "GroundState")
            {
                if (outNode.GetValue("@state>0") == "water")
                {
                    PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Water;
                }
                else if (outNode.GetValue("@state>0") == "wood")
                {
                    PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Wood;
                }
                else if (outNode.GetValue("@state>0") == "stone")
                {
                    PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Stone;
                }
            }
        }
    }

    /// <summary>
    /// Applies settings from level data. Unlike the XML overload, FootPlace is not reset, so a
    /// GroundState other than water, wood or stone keeps the previous value; matching ignores case,
    /// so Stone works. StrafeCamera is true only for the value 1.
    /// </summary>
    public static void LoadSettingsSpec(SettingListData iSettingListData)
    {
        PlayerParams.StrafeSpeed = float.Parse(iSettingListData.StrafeSpeed, CultureInfo.InvariantCulture);
        PlayerParams.StrafeDelta = float.Parse(iSettingListData.StrafeDelta, CultureInfo.InvariantCulture);
        PlayerParams.AnimationNum = iSettingListData.StrafeAnimation;
        PlayerParams.StrafeCamera = iSettingListData.StrafeCamera == 1;

        if (iSettingListData.GroundState.ToLower() == "water")
        {
            PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Water;
        }
        else if (iSettingListData.GroundState.ToLower() == "wood")
        {
            PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Wood;
        }
        else if (iSettingListData.GroundState.ToLower() == "stone")
        {
            PlayerAnimation.FootPlace = PlayerAnimation.FootPlaceType.Stone;
        }

        // A new three-element array replaces LineHeightOffset on each call: index 0 from LeftY, 1
        // from CenterY and 2 from RightY, each parsed in invariant culture so 0.25 reads the same
        // in every locale.
        MazeObj.LineHeightOffset = new float[3];

        MazeObj.LineHeightOffset[0] = float.Parse(iSettingListData.LeftY, CultureInfo.InvariantCulture);
        MazeObj.LineHeightOffset[1] = float.Parse(iSettingListData.CenterY, CultureInfo.InvariantCulture);
        MazeObj.LineHeightOffset[2] = float.Parse(iSettingListData.RightY, CultureInfo.InvariantCulture);
    }
    
    /// <summary>
    /// Returns quietly when the mob section or its obj list is absent; each mob is loaded, which
    /// registers it in MazeDectElements, and its minimap value is recorded.
    /// </summary>
    static void LoadMOBSpec(XMLNode iNode)
    {
        if (iNode == null)
        {
            return;
        }

        XMLNodeList mobs = (XMLNodeList)iNode["obj"];

        if (mobs == null)
        {
            return;
        }

        for (int i = 0; i < mobs.Count; i++)
        {
            string mobName = ((XMLNode)mobs[i]).GetValue("@name>0");
            LoadMOB(mobName);
            ItemMiniMap.Add(mobName, ((XMLNode)mobs[i]).GetValue("@minimap>0"));
        }
    }
    
    /// <summary>
    /// Each key of the location node other than _text and _name is taken as a location type, and
    /// its first node becomes one hall spec. The block pool is sized by iNode.Count, which also
    /// counts those two keys when they are present.
    /// </summary>
    static void LoadLocationSpec(XMLNode iNode)
    {
        IDictionaryEnumerator typeEnum = iNode.GetEnumerator();

        LevelResourcePool.InitPool(iNode.Count);

        while (typeEnum.MoveNext())
        {
            string key = typeEnum.Key.ToString();

            if (key != "_text" && key != "_name")
            {
                XMLNodeList locations = (XMLNodeList)iNode[key];
                LoadLocationHallSpec((XMLNode)locations[0],key);
            }
        }
    }
    
    /// <summary>
    /// Builds DefaultMazeSettings for one location type and pools its obj prefabs under that type,
    /// each as its own variant with return type 2 and pool count 15.
    /// </summary>
    static void LoadLocationHallSpec(XMLNode iNode, string iName)
    {
        XMLNodeList settings = (XMLNodeList)iNode["setting"];
        DefaultMazeSettings mazeSettings = new DefaultMazeSettings();
        mazeSettings.MinimapElement = iNode.GetValue("@minimap>0");

        // Each setting node may add an enter direction, an exit direction, both or neither; a
        // value that int.Parse rejects is skipped without error.
        if (settings != null && settings.Count > 0)
        {
            for (int i = 0; i < settings.Count; i++)
            {
                try
                {
                    int directionEnter = int.Parse(((XMLNode)settings[i]).GetValue("@direction_enter>0"));
                    mazeSettings.DirectionsEnter.Add(directionEnter);
                }
                catch
                {
                }
				
                try
                {
                    int directionExit = int.Parse(((XMLNode)settings[i]).GetValue("@direction_exit>0"));
                    mazeSettings.DirectionsExit.Add(directionExit);
                }
                catch
                {
                }
            }
        }
        else
        {
            // With no setting nodes, enter and exit both default to 0 and 180.
            mazeSettings.DirectionsEnter.Add(0);
            mazeSettings.DirectionsEnter.Add(180);
            mazeSettings.DirectionsExit.Add(0);
            mazeSettings.DirectionsExit.Add(180);
        }

        DefaultMazeSettingsDict.Add(iName, mazeSettings);

        XMLNodeList items = (XMLNodeList)iNode["obj"];
        
        if(items != null)
        {
			for (int i = 0; i < items.Count; i++)
			{
				// Passing items.Count sizes the type's variant array so every obj fits: a hall
				// with 3 objs fills slots 0, 1 and 2.
				LevelResourcePool.AddPrefab(
					iName, 
					LoadLocationElement(((XMLNode)items[i]).GetValue("@name>0")), 
					items.Count, 
					2,
                    15);
			}
        }

    }
    
    public enum ResourcePrefabType
    {
        Hero, MOB, Location, ItemActive, ItemDecoration, ItemCommon
    }

    /// <summary>
    /// Dispatches to the loader for the given type; ItemDecoration has no case and yields null.
    /// MOB, ItemActive and ItemCommon loads register under Prefab plus the name, so loading the
    /// same one twice in a level throws on the duplicate key.
    /// </summary>
    public static GameObject LoadPrefab(string iPrefabName, ResourcePrefabType iResourcePrefabType, string iAdditionalName = null)
    {
        GameObject result = null;

        switch (iResourcePrefabType)
        {
            case ResourcePrefabType.Hero:
                result = LoadHero(iPrefabName);
                break;
            case ResourcePrefabType.MOB:
                result = LoadMOB(iPrefabName);
                break;
            case ResourcePrefabType.Location:
                result = LoadLocationElement(iPrefabName);
                break;
            case ResourcePrefabType.ItemActive:
                result = LoadItemActive(iPrefabName);
                break;
            case ResourcePrefabType.ItemCommon:
                result = LoadItemCommon(iPrefabName);
                break;
        }

        return result;
    }

    /// <summary>
    /// A hero named Knight loads PC/Hero/Prefabs/Knight and is not registered anywhere.
    /// </summary>
    static GameObject LoadHero(string iPrefabName)
    {
        return (GameObject)Resources.Load(HERO_FOLDER + iPrefabName);
    }

    /// <summary>
    /// A mob named Orc loads MOB/Orc/Prefabs/Orc; the result is registered even when it is null.
    /// </summary>
    static GameObject LoadMOB(string iPrefabName)
    {
        GameObject outObject = (GameObject)Resources.Load(MOB_FOLDER + iPrefabName + PREFAB_SUB_FOLDER + iPrefabName);
        MazeGenerator.MazeDectElements.Add("Prefab" + iPrefabName, outObject);
        return outObject;
    }

    /// <summary>
    /// With SourceFolder Forest, Wall loads Locations/Forest/Hall/Prefabs/Wall; location elements
    /// are not registered in MazeDectElements.
    /// </summary>
    static GameObject LoadLocationElement(string iPrefabName)
    {
        GameObject outObject = (GameObject)Resources.Load( LOCATION_FOLDER + SourceFolder + LOCATION_SUB_FOLDER + iPrefabName);

        return outObject;
    }

    /// <summary>
    /// Turns a project path into a Resources path: folder Resources/Items/ and file Coin.prefab
    /// give Items/Coin. The folder must start with Resources/ and end with a slash, and the file
    /// name must contain a dot, or Substring throws. Only a loaded prefab is registered, under its
    /// id.
    /// </summary>
    static GameObject LoadUniversalPrefab(string iPrefabFolder, string iPrefabFileName, int iPrefabId)
    {
        string resourcePath = iPrefabFolder.Substring("Resources/".Length);
        
        string prefabName = iPrefabFileName.Substring(0, iPrefabFileName.LastIndexOf('.'));
        GameObject outObject = (GameObject)Resources.Load(resourcePath + prefabName);

        if (outObject != null)
        {
            MazeGenerator.MazeDectElements.Add(iPrefabId.ToString(CultureInfo.InvariantCulture), outObject);
        }

        return outObject;
    }
    
    /// <summary>
    /// Without a folder, Coin loads Locations/Items/Active/Coin/Prefabs/Coin; with folder Bonus it
    /// loads Locations/Items/Active/Bonus/Coin/Prefabs/Coin.
    /// </summary>
    static GameObject LoadItemActive(string iPrefabName, string iFolderName = null)
    {
        GameObject outObject;
        if(iFolderName == null)
        {
            outObject = (GameObject)Resources.Load(LOCATION_ITEM_ACTIVE_FOLDER + iPrefabName + PREFAB_SUB_FOLDER + iPrefabName);
        }
        else
        {
            outObject = (GameObject)Resources.Load(LOCATION_ITEM_ACTIVE_FOLDER + iFolderName + "/" + iPrefabName+ PREFAB_SUB_FOLDER + iPrefabName);
        }
        MazeGenerator.MazeDectElements.Add("Prefab" + iPrefabName, outObject);
        return outObject;
    }

    /// <summary>
    /// Common items sit directly in Locations/Items/Prefabs/ with no per-item folder.
    /// </summary>
    static GameObject LoadItemCommon(string iPrefabName)
    {
        GameObject outObject = (GameObject)Resources.Load(LOCATION_ITEM_COMMON_FOLDER + iPrefabName);
        MazeGenerator.MazeDectElements.Add("Prefab" + iPrefabName, outObject);
        return outObject;
    }
}

/// <summary>
/// The direction lists are created in the constructor so LoadLocationHallSpec can add to them
/// directly.
/// </summary>
public class DefaultMazeSettings
{
    public List<int> DirectionsEnter;
    public List<int> DirectionsExit;
    public string MinimapElement;

    public DefaultMazeSettings()
    {
        DirectionsEnter = new List<int>();
        DirectionsExit = new List<int>();
    }
}
