/*
 * Builds runner levels from deploy data held in storages, and later tears them down. It also keeps
 * the maze around the player initialised. MakeMazeFromDeploy clears the old level, waits for the
 * level storage and starts LoadFromDeploy. That runs ParseDeployHall, which reads level, setting,
 * quest and PvP data and then calls CreateLevel. A fixed level becomes a grid of MazeElements
 * filled with MazeObjs. A level with parts is built through LevelTreeNode instead. StartLevel then
 * initialises the area around the first element and spawns the player, who stays inactive until
 * ShowInterface. The instance and several statics (MazeGen, MazeDectElements, persecutor settings,
 * gate and ability counters) are shared state, and ClearLevel resets them before each build.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using evbenia;
using player;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

#endregion

public class MazeGenerator : MonoBehaviour
{
    #region constants

    /// <summary>
    /// Direction indices double as slots in MazeElement.NearMazeElements. Opposite directions sit
    /// in pairs (0,1), (2,3) and (4,5), and DestructParts relies on this pairing when it unlinks
    /// neighbours.
    /// </summary>
    public const int DIRECTION_NORTH = 0;
    public const int DIRECTION_SOUTH = 1;
    public const int DIRECTION_WEST = 2;
    public const int DIRECTION_EAST = 3;
    public const int DIRECTION_TOP = 4;
    public const int DIRECTION_DOWN = 5;

    public const int GatePlacePosition = 5;
    public const int MinHallLength = 5;
    public const int MaxHallLength = 25;
    public const int MinHallLengthVertical = 3;
    public const int MaxHallLengthVertical = 5;
    /// <summary>
    /// Multiplier from deploy grid coordinates to world positions. A block at grid (2, 0, 3) is
    /// placed at world (8, 0, 12), and object offsets are scaled the same way.
    /// </summary>
    public const float ModelScale = 4;

    public const int ORDER_TYPE_RANDOM = 0;
    public const int ORDER_TYPE_FORWARD = 1;

    #endregion

    #region static variables

    /// <summary>
    /// Set in Start. The _instance behind Get is a separate reference, set in Awake and cleared in
    /// OnDestroy. CreateMazeObj reads PvPLoadInfo through this field, so Start must have run before
    /// any level is parsed.
    /// </summary>
    public static MazeGenerator MazeGen;
    public static GameObject PrefabRootNode;
    public static bool isGatePlaced;
    public static int PrefabIdFinalGate;
    public static int GatePlacedCount;
    /// <summary>
    /// Filled with two hero prefabs in Start. AddPlayer indexes it with CurrentHero, so CurrentHero
    /// must be 0 or 1.
    /// </summary>
    public static GameObject[] PrefabMaleCharacter;
    public static int CurrentHero;
    /// <summary>
    /// Every element of the current level. FindMazeElementByXYZ, the gate search and the mission
    /// and visit counters all scan this list linearly.
    /// </summary>
    public List<MazeElement> MazeElements = new List<MazeElement>();
    /// <summary>
    /// The subset of elements that are currently initialised. MakeViewMaze de-initialises the
    /// entries that fall outside the view box around the player.
    /// </summary>
    public List<MazeElement> MazeInitElements = new List<MazeElement>();

    public int LevelDepth = 3; // Вырезается жалкий кусок лабиринта вокруг игрока.
    public static IDictionary<string, GameObject> MazeDectElements; // Защита от дураков. Храним только 1 Детект элемент каждого типа
    private List<UniqueObjectList> uniqueList = new List<UniqueObjectList>(); // Список элементов с уникальными ключами
    /// <summary>
    /// Build index stamped on elements. DestructParts removes every element that carries a given
    /// index, and CostructNextPart resets the index to 0.
    /// </summary>
    public int CurrectConstructIndex;
    /// <summary>
    /// Holds the element most recently built by CreateMazeElementList. It is overwritten for each
    /// block of each strip.
    /// </summary>
    public MazeElement StartMazeElement;
    public bool loadFromLocal;

    [HideInInspector]
    public int stepInit = -1;

    #region Настройки уровня

    public static GameObject[] HallNormalArray;
    public bool isUnlimLevel;
    public int OrderType;
    private static long levelStartTime;
    public int PartCountForRun;

    /// <summary>
    /// Every level part, keyed by its id as an invariant-culture string, first and final parts
    /// included. ParseDeployPartHall fills it and ClearLevel empties it part by part.
    /// </summary>
    public Dictionary<string, MazePart> LevelParts;
    /// <summary>
    /// Maps a group id to the ids of the parts that are neither first nor final. Every part goes
    /// under group 0 when the mission reports no group parts.
    /// </summary>
    public Dictionary<int, List<string>> AviableMazeParts;

    public string FirstPart;
    public string FinalPart;

    public GameObject player;

    #endregion

    #region Игрок

    /// <summary>
    /// Filled by ParseDeployPlayerSettings. AddPlayer applies each value only when it is positive,
    /// so 0 keeps the hero prefab's own setting.
    /// </summary>
    public float PlayerSpeed;
    public float PlayerMaxSpeed;
    public float PlayerSpeedIncrement;
    public float PlayerSpeedIncrementDistance;

    #endregion

    #region Счетчик кол-ва проеденных залов (ну или пройденных уровней, если это безлимит)

    /// <summary>
    /// ParseDeployPartHall sets CurrentHall to 0 and HallsCount to -1 when a level with parts
    /// starts.
    /// </summary>
    public int CurrentHall;
    public int HallsCount;

    #endregion

    #region PathToGate

    public bool AutoAttack;
    public bool AttackOnRoad;
    /// <summary>
    /// Written by searchPathToGate. It holds the route from an element to the gate whose key id was
    /// asked for.
    /// </summary>
    public List<MazeElement> PathToGate;
    public List<MazeElement> PathToTarget;

    #endregion

    #region Debug

    /// <summary>
    /// MazeElementStart is the element under a StartPoint object. DebugStart is the element under a
    /// DebugStart marker, and it replaces MazeElements[0] as the view centre in StartLevel.
    /// MakeMazeFromDeploy resets both to null.
    /// </summary>
    public static MazeElement MazeElementStart;
    public static MazeElement DebugStart;

    #endregion

    /// <summary>
    /// Level id of the last MakeMazeFromDeploy call. HardRestartLevel reloads only when it is
    /// positive, and GetRandomDifficult and ShowInterface read it.
    /// </summary>
    private int LastLevelId;
    public int GetLastLevelId => LastLevelId;
    /// <summary>
    /// Set from the GameInfo system time at the end of StartLevel.
    /// </summary>
    public static long LevelStartTime => levelStartTime;

    #endregion
    /// <summary>
    /// Enum value lists shared by every instance. Awake fills them once, and GetEnemyByParams makes
    /// the same null checks, so either path can fill them first.
    /// </summary>
    public static Array AllNeededBehaviors;
    public static Array AllEliteDifficulty;

    public static float WWW_TIME_OUT = 5f;
    public static string SERVER_PATH = "http://dev-server.example/";

    /// <summary>
    /// Behaviour weights reused by every GetEnemyByParams call. It holds one slot per value of
    /// AllNeededBehaviors and is zeroed at the start of each call.
    /// </summary>
    static int[] _sequence;

    private static MazeGenerator _instance;
    public static MazeGenerator Get => _instance;
    /// <summary>
    /// Room abilities for the level, after CheckLevelAbilities has marked the ones the player owns.
    /// CreateMazeObj reads this list for every object, so MakeMazeFromDeploy must set it before
    /// parsing.
    /// </summary>
    private List<RoomAbilitiesData> LevelAbilities;
    public Material MoonFXMaterial;
    public GameObject MoonShowFXObject;
    public int LastLoadMazePartId;
    public int PersecutorId;
    public AudioListener _audioListener;
    /// <summary>
    /// Round-robin state for picking object abilities. ClearLevel raises the flag, so the first
    /// ability object of each level draws a random start index.
    /// </summary>
    private bool isFirstObjectAbilityIdx;
    private int objAbilityIdx;
    /// <summary>
    /// Set by ParseDeployHall only after the level data and setting data were both found.
    /// LoadFromDeploy stops when it is still false.
    /// </summary>
    private bool levelParsed;
    /// <summary>
    /// Frame statistics that Update gathers while no resources are loading and resets while loading
    /// runs.
    /// </summary>
    public int FreezeCount;
    public int MinFPS;
    public int MaxFPS;
    public PvPLoadInfo PvPLoadInfo;

    private void Awake()
    {
        // Enum value lists are cached once here and shared by all instances.
        _instance = this;
        if (AllNeededBehaviors == null)
            AllNeededBehaviors = Enum.GetValues(typeof(RunnerLevelBlockElementBehaviorData.EnemiesBehaviors));
        if (AllEliteDifficulty == null)
            AllEliteDifficulty = Enum.GetValues(typeof(RunnerLevelBlockElementsData.EliteDifficulty));
    }

    private void OnDestroy()
    {
        // Clearing the static makes Get return null once this object is gone, instead of a
        // destroyed component.
        _instance = null;
    }

    private void Start()
    {
        // The audio listener, static reference, level root and hero prefabs are set up once here.
        // AddPlayer later instantiates the hero at CurrentHero, and SoftRestartLevel messages
        // PrefabRootNode.
        _audioListener = CameraController.Get.GetComponent<AudioListener>();
        MazeGen = this;
        PrefabRootNode = GameManager.Get.Level;
        CurrectConstructIndex = 0;

        PrefabMaleCharacter = new GameObject[2];
        PrefabMaleCharacter[0] = LevelResourceManager.LoadPrefab("MaleHero7_1", LevelResourceManager.ResourcePrefabType.Hero, null);
        PrefabMaleCharacter[1] = LevelResourceManager.LoadPrefab("FemaleHero1_1", LevelResourceManager.ResourcePrefabType.Hero, null);

        PathToGate = new List<MazeElement>();
    }

    private void Update()
    {
        // The octree is updated every frame, before the frame statistics.
        MazeOctree.Update();

        if (!LevelResourceManager.isLoading)
        {
            // Unity clamps Time.deltaTime to Time.maximumDeltaTime, so a frame that reaches the
            // cap is counted as a freeze.
            if (Time.deltaTime >= Time.maximumDeltaTime)
                FreezeCount++;
            // A reading of 0 is skipped, so an empty sample never becomes the minimum.
            if (RunDebugInfo.Fps > 0)
            {
                if (MinFPS > RunDebugInfo.Fps)
                    MinFPS = RunDebugInfo.Fps;
                if (MaxFPS < RunDebugInfo.Fps)
                    MaxFPS = RunDebugInfo.Fps;
            }
        }
        else
        {
            // While loading, MinFPS starts at 100 and MaxFPS at 0, so the first real reading
            // replaces both. For example, a first reading of 55 gives a minimum of 55 and a
            // maximum of 55.
            FreezeCount = 0;
            MinFPS = 100;
            MaxFPS = 0;
        }
    }

    public void SetupMaze(MazeElement iMazeElement, int iRadius, bool iUseCoroutine = true)
    {
        // The radius overload fixes the view box at 40 world units on each side. iRadius becomes
        // the vertical limit in MakeViewMaze.
        MakeViewMaze(iMazeElement, iRadius, iUseCoroutine, new Vector4(40, 40, 40, 40));
    }

    public void SetupMaze(MazeElement iMazeElement, Vector4 iInitBox, bool iUseCoroutine = true)
    {
        // The box overload fixes the vertical limit at 10 and takes the four horizontal extents
        // from iInitBox.
        MakeViewMaze(iMazeElement, 10, iUseCoroutine, iInitBox);
    }

    /// <summary>
    /// Respawns the player through AddPlayer without rebuilding the maze. It also drops the run
    /// screen's player reference and broadcasts to the level root through the resource pool.
    /// </summary>
    public void SoftRestartLevel()
    {
        AddPlayer();
        ScreenManager.Get.runModeScreen.playerGO = null;
        LevelResourcePool.ActivateMessage(PrefabRootNode);
    }

    /// <summary>
    /// Clears the checkpoint, so the next PlayerMotor.StartFromCheckpoint starts with no direction
    /// and a 90 degree yaw.
    /// </summary>
    public void ResetPlayerPosition()
    {
        PlayerMotor.CheckPointDirection = Vector3.zero;
        PlayerMotor.CheckPointRotation = new Vector3(0, 90, 0);
    }

    /// <summary>
    /// Rebuilds the whole level from its deploy data. Abilities are fetched again for the current
    /// location and player level, and MakeMazeFromDeploy checks them against the artifacts once
    /// more. Nothing happens before any level has been loaded.
    /// </summary>
    public void HardRestartLevel()
    {
        ResetPlayerPosition();
        if (LastLevelId > 0)
        {
            var userData = global::player.Player.Get.playerData;
            var levelAbilities =
                RoomAbilitiesStorage.Get.GetRoomAbilities(PlayerLevelInfo.Get.CurrentLocationId, userData.userLevel);
            StartCoroutine(MakeMazeFromDeploy(LastLevelId, levelAbilities));
        }
    }

    /// <summary>
    /// Resets all per-level state so the next parse starts empty. It must run before new data is
    /// parsed, because parsing appends to MazeElements, MazeDectElements and the static counters.
    /// </summary>
    public void ClearLevel()
    {
        LevelResourcePool.PrintPrefabTypeCount();
        CheckHideArrow();

        LightmapHelper.ClearLightmaps();
        CameraController.Get.ClearSkyboxes();

        // The gate counters and the ability round-robin flag are static or instance state that
        // would otherwise carry over into the next level.
        MazeElement.FinalHallPrefabId = 0;
        FreezeCount = 0;

        isGatePlaced = false;
        GatePlacedCount = 0;
        isFirstObjectAbilityIdx = true;

        AnimationManager.instance.ClearCinematicXMLs();
        CinematicOnTrap.ResetTrickList();

        MazeDectElements?.Clear();
        InitMaze.LastInitMaze = null;
        LevelTreeNode.RootNode?.Delete();
        LevelTreeNode.CurrentGroupId = 0;
        LevelTreeNode.NextPartId = 0;

        // -1 means no persecutor. ParsePersecutorSettings only replaces it when it finds a valid
        // enemy and prefab.
        PersecutorId = -1;
        CameraDummy.FollowY = false;
        BaseEnemyAIPersecutor.StandartName = string.Empty;

        if (LevelParts != null)
        {
            // Each part is cleared before its entry is removed. Taking ElementAt(0) again and
            // again empties the dictionary one entry at a time.
            while (LevelParts.Count > 0)
            {
                var point = LevelParts.ElementAt(0);
                point.Value.Clear();
                LevelParts.Remove(point.Key);
            }
            LevelParts.Clear();
        }

        if (MazeElements != null && MazeElements.Count > 0)
        {
            // Each element is de-initialised with true and its slot is set to null before the list
            // is cleared. MazeInitElements holds a subset of these elements, so it is cleared too.
            for (var i = 0; i < MazeElements.Count; i++)
            {
                MazeElements[i].DeInitElement(true);
                MazeElements[i] = null;
            }
            MazeElements.Clear();
            MazeInitElements.Clear();
            LevelTreeNode.RootNode?.Delete();
        }

        if (player != null)
            Destroy(player);

        InitMaze.PartIdArrayStrings = null;

        MazeOctree.ClearOctree();
        MazeInitElements?.Clear();
        LevelResourcePool.ClearPool();

        RunnerLevelStorage.get.Clear(false);
        RunLoadingInfo.ClearLevel();
    }

    /// <summary>
    /// Marks in place each level ability that an active artifact of the player grants, then returns
    /// the same list. A null list comes back as null. Only the first ABILITY skill of each artifact
    /// is compared against the list, and a skill value with no matching entry marks nothing. For
    /// example, a matching AbilityId gets isPlayerAbility set, and CreateMazeObj later copies that
    /// flag into MazeObj.isUserAbility.
    /// </summary>
    private List<RoomAbilitiesData> CheckLevelAbilities(List<RoomAbilitiesData> iLevelAbilities)
    {
        if (iLevelAbilities == null)
            return null;

        // Проверить, есть ли у игрока артефакт с абилкой. Если есть, то попытаться выставить isPlayerAbility = true
        for (var i = 0; i < UserArtikulsStorage.Get.Size(); i++)
        {
            var userArtikul = UserArtikulsStorage.Get.ObjectAt(i);

            if (userArtikul.artikulData.typeID != 30) // 30 - артефакт
                continue;

            if (userArtikul.artikulData.isBlockedGroupContent) // Артефакт не активен
                continue;

            var skills = userArtikul.artikulData.skills;
            for (var j = 0; j < skills.Count; j++)
            {
                var skill = skills[j];
                if (skill.skillId != "ABILITY")
                    continue;

                var abilityId = skill.value;

                for (var k = 0; k < iLevelAbilities.Count; k++)
                {
                    var levelAbilityData = iLevelAbilities[k];
                    if (levelAbilityData.AbilityId == abilityId)
                    {
                        levelAbilityData.isPlayerAbility = true;
                        break;
                    }
                }
                break; // Если нашли абилитя, то выходим, т.к. защиту реализуем только одним артефактом
            }
        }

        return iLevelAbilities;
    }

    /// <summary>
    /// Entry point for loading a level. It locks integrations, starts the loading info and stores
    /// the PvP data, which the damage, speed and persecutor parsing read later. Cinematic XMLs
    /// start loading without being awaited. InitOneLevel is awaited, and LoadFromDeploy is started
    /// but not awaited, so this coroutine ends before the level is ready.
    /// </summary>
    public IEnumerator MakeMazeFromDeploy(int iLevelId, List<RoomAbilitiesData> levelAbilities = null, int randomPartId = 0, PvPLoadInfo iPvPLoadInfo = null)
    {       
        IntegrationEventSetLock.Get.isLock = true;
        IntegrationsManager.Get.SendEvent(IntegrationEventSetLock.Get);
        RunLoadingInfo.LoadingStart();

        // Добавление информации для PvP
        PvPLoadInfo = iPvPLoadInfo;

        levelAbilities = CheckLevelAbilities(levelAbilities);

        DebugStart = null;
        MazeElementStart = null;
        LastLevelId = iLevelId;
        LevelAbilities = levelAbilities;
        // randomPartId reaches the level tree through this static. returnToMap sets it to 0 in
        // debug builds.
        LevelTreeNode.randomPartOff = randomPartId;

        // ClearLevel runs after the new level id and abilities are stored, and before the mission,
        // holiday and drop controllers prepare this level, so nothing of the old level remains
        // when they run.
        ClearLevel();

        MetaQuestLevelController.Get.CreateMissionByMetaQuest();
        HolidayEventLevelController.Get.CreateLevelEvents();
        AdditionalLevelDropController.Get.Reset();

        //Если в конце прохождения уровня выполняется квест, то у игрока возможно будет диалог
        StartCoroutine(AnimationManager.instance.LoadCinematicXMLs());

        yield return StartCoroutine(StorageManager.Get.InitOneLevel(iLevelId));

        StartCoroutine(LoadFromDeploy(iLevelId));
    }

    /// <summary>
    /// Called when level or setting data is missing. Release builds go back to the global map
    /// screen, while debug builds stay and only reset randomPartOff.
    /// </summary>
    private void returnToMap()
    {
        if (Debug.isDebugBuild == false)
            GlobalMapScreen.ShowScreen();
        else
            LevelTreeNode.randomPartOff = 0; // В дебаге всегда репорт
    }

    private IEnumerator LoadFromDeploy(int iLevelId)
    {
        // The octree is created before parsing, because ParseDeployStandartHall connects every new
        // element into it.
        MazeOctree.Init(40);
        yield return null;

        levelParsed = false;
        yield return StartCoroutine(ParseDeployHall(iLevelId));

        // Parsing failed and returnToMap already ran, so no level is started.
        if (!levelParsed)
            yield break;

        // If parsing succeeded but produced no element, this loop keeps yielding every frame.
        while (MazeElements.Count == 0)
            yield return null;

        yield return StartCoroutine(StartLevel());

        yield return null; //чтобы прошлая команда die не удалила повторно созданную уже карту.
        yield return null;

        RunLoadingInfo.LoadingEnd();

        // The interface is shown here only when no EnterLocationHUD exists. Otherwise the player
        // stays inactive until ShowInterface is called from elsewhere.
        if (EnterLocationHUD.Get == null)
            ShowInterface();
    }

    /// <summary>
    /// Starts the runner for LastLevelId, resets the camera's cached states and activates the
    /// player that StartLevel left inactive. Unused assets are then unloaded and a garbage
    /// collection is forced after the load.
    /// </summary>
    public void ShowInterface()
    {
        OfflineNetworkEventManager.Get.StartRunner(LastLevelId);
        if (CameraController.Get != null)
            CameraController.Get.ResetChachedStates();
        player.SetActive(true);
        RunModeScreen.ShowScreen();

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private void CheckHideArrow()
    {
        var runModeScreen = ScreenManager.Get.runModeScreen;
        if (runModeScreen == null)
            return;

        runModeScreen.HideArrow();
    }

    /// <summary>
    /// Replaces the current player and its persecutor with a fresh instance of the CurrentHero
    /// prefab under the level root. Unity destroys objects at the end of the frame, so the old
    /// player is renamed and detached first. That keeps it off the level and away from the Player
    /// name meanwhile.
    /// </summary>
    public void AddPlayer()
    {
        if (GameManager.Get != null)
            GameManager.Get.levelHolder.SetActive(true);
        var enviroPlayerGo = CameraController.Get.GetComponent<EnvironmentPlayer>();
        enviroPlayerGo.play();

        player = PlayerMotor.Get;
        if (player != null)
        {
            var playerMotor = player.GetComponent<PlayerMotor>();
            if (playerMotor.Persecutor != null)
            {
                playerMotor.PersecutorAI = null;
                Destroy(playerMotor.Persecutor);
            }
            player.name = "PlayerOld";
            player.transform.parent = null;
            Destroy(player);
        }
        CameraController.Get.arrow.OffArrow();

        // The new player starts from the stored checkpoint, gets this generator and the camera
        // dummy, and activates the octree elements around its spawn position.
        player = Instantiate(PrefabMaleCharacter[CurrentHero]) as GameObject;
        player.name = "Player";
        player.tag = "Player";
        var playerMotor1 = player.GetComponent<PlayerMotor>();
        playerMotor1.StartFromCheckpoint();
        playerMotor1.MazeGen = this;
        playerMotor1.CenterVector = playerMotor1.transform.position;
        MazeOctree.CalcActiveOctreeElements(playerMotor1.transform.position);
        playerMotor1.DummyCameraObject = CameraController.Get.cameraDummy.gameObject;
        playerMotor1.DummyCameraObject.GetComponent<CameraDummy>().init();
        // Speeds[4] and the current speed take PlayerSpeed when it is positive. If PlayerMaxSpeed
        // is not positive, it takes Speeds[1] and keeps that value, so later respawns in the level
        // reuse it. For example, with PlayerMaxSpeed 0 and Speeds[1] 12, MaxSpeed becomes 12.
        if (PlayerSpeed > 0)
        {
            playerMotor1.Speeds[4] = PlayerSpeed;
            playerMotor1.currentSpeed = PlayerSpeed;
        }
        if (PlayerMaxSpeed <= 0)
            PlayerMaxSpeed = playerMotor1.Speeds[1];
        if (PlayerMaxSpeed > 0)
            playerMotor1.MaxSpeed = PlayerMaxSpeed;
        if (PlayerSpeedIncrement > 0)
            playerMotor1.SpeedPercentageIncrement = PlayerSpeedIncrement;
        if (PlayerSpeedIncrementDistance > 0)
            playerMotor1.SpeedIncrementDistance = PlayerSpeedIncrementDistance;

        player.transform.parent = GameManager.Get.Level.transform;
        PlayerLevelInfo.Get.Reset();
        // On levels built from parts, the motor's isRebuildLevel is switched off.
        if (isUnlimLevel)
            playerMotor1.isRebuildLevel = false;

        CameraController.Get.resetCamera();
    }

    public void InitMiniMap()
    {
    }

    public void ShowHideMiniMap(bool show)
    {
    }

    public void ShowHideMiniMapSwitch()
    {
    }

    /// <summary>
    /// Prepares a level built from parts. Part ids are compared and stored as invariant-culture
    /// strings. Every part gets a MazePart in LevelParts, so a duplicate id makes Dictionary.Add
    /// throw. Only parts other than the first and final ones become candidates in AviableMazeParts.
    /// It ends by building FirstPart at the origin, facing 0.
    /// </summary>
    private void ParseDeployPartHall(LocationLevelData locationLevelData, bool iGroupPartPresent)
    {
        FirstPart = locationLevelData.FirstPart.ToString(CultureInfo.InvariantCulture);
        FinalPart = locationLevelData.FinalPart.ToString(CultureInfo.InvariantCulture);

        CurrentHall = 0;
        HallsCount = -1;

        LevelParts = new Dictionary<string, MazePart>();
        AviableMazeParts = new Dictionary<int, List<string>>();

        for (var i = 0; i < locationLevelData.runnerLevelPartsData.Count; i++)
        {
            var item = locationLevelData.runnerLevelPartsData[i];
            if (item.Id.ToString(CultureInfo.InvariantCulture) != FirstPart &&
                item.Id.ToString(CultureInfo.InvariantCulture) != FinalPart)
            {
                var groupId = iGroupPartPresent ? item.GroupId : 0;
                if (!AviableMazeParts.ContainsKey(groupId))
                    AviableMazeParts.Add(groupId, new List<string>());
                AviableMazeParts[groupId].Add(item.Id.ToString(CultureInfo.InvariantCulture));
            }

            var mazePart = new MazePart(item, this, locationLevelData.SettingId);
            LevelParts.Add(item.Id.ToString(CultureInfo.InvariantCulture), mazePart);
        }

        CurrectConstructIndex = 0;
        CostructNextPart(new Vector3(0, 0, 0), 0);
    }

    /// <summary>
    /// Centres the view on MazeElements[0], or on DebugStart when a DebugStart marker was parsed,
    /// with a vertical limit of 10 and a 40 unit box. The player is added one frame later and
    /// deactivated after another frame until ShowInterface, and then the start time is recorded.
    /// </summary>
    public IEnumerator StartLevel()
    {
        if (DebugStart == null)
            SetupMaze(MazeElements[0], 10, false);
        else
            SetupMaze(DebugStart, 10, false);

        yield return null;

        AddPlayer();

        yield return null;

        player.SetActive(false);

        levelStartTime = GameInfo.Get.systemTime;
        RunLoadingInfo.StartLevel();
    }

    /// <summary>
    /// Removes every element built with the given construct index, de-initialising the enabled
    /// ones. Each neighbour link and the matching back link are cleared: an even slot j pairs with
    /// j + 1 and an odd slot with j - 1. For example, a west neighbour in slot 2 loses its east
    /// link in slot 3.
    /// </summary>
    public void DestructParts(int iCostructIndex)
    {
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var item = MazeElements[i];

            if (item.ConstructIndex != iCostructIndex)
                continue;

            if (item.Enabled)
                item.DeInitElement();
            for (var j = 0; j < 6; j++)
                if (item.NearMazeElements[j] != null)
                {
                    if (j % 2 == 0)
                        item.NearMazeElements[j].NearMazeElements[j + 1] = null;
                    else
                        item.NearMazeElements[j].NearMazeElements[j - 1] = null;
                    item.NearMazeElements[j] = null;
                }
            MazeOctree.RemoveMazeElement(item);
            MazeElements.Remove(item);
            // Stepping i back keeps the loop on the element that slid into the removed position.
            i--;
        }
    }

    /// <summary>
    /// Discards the level tree and every element, then builds a fresh LevelTreeNode for FirstPart
    /// at iPosition and iDirection with construct index 0.
    /// </summary>
    public void CostructNextPart(Vector3 iPosition, int iDirection)
    {
        if (LevelTreeNode.RootNode != null)
        {
            LevelTreeNode.RootNode.Delete();

            LevelTreeNode.RootNode = null;
        }

        CurrectConstructIndex = 0;
        // The loop header never changes i. Each pass de-initialises and removes the first element
        // until the list is empty.
        for (var i = 0; i < MazeElements.Count;)
        {
            var item = MazeElements[0];

            item.DeInitElement();
            MazeElements.Remove(item);
        }

        var levelTreeNode = new LevelTreeNode(null, iPosition, iDirection, CurrectConstructIndex, FirstPart);
        levelTreeNode.CreateMazeElements();
    }

    /// <summary>
    /// Asks each element to link itself with the others. It needs every element already in
    /// MazeElements, which is why CreateLevel calls it only after the whole standard hall is
    /// parsed.
    /// </summary>
    private void connectWithOtherMaze()
    {
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var item = MazeElements[i];
            item.ConnectWithOtherMazeElements();
        }
    }

    /// <summary>
    /// Turns one deploy block into a straight strip of Length elements along its direction. It
    /// returns them without adding them to MazeElements. Unparsable or invalid fields fall back to
    /// defaults: coordinates 0, block size 1, length 1, direction 0, detector radius 9 and skybox
    /// 0.
    /// </summary>
    public List<MazeElement> CreateMazeElementList(RunnerLevelBlocksData runnerLevelBlocksData, int iSettingId)
    {
        var outputList = new List<MazeElement>();

        #region Default parsings

        var InitForward = 10;
        var InitBackward = 10;
        var InitLeft = 10;
        var InitRight = 10;

        int X;
        try
        {
            X = int.Parse(runnerLevelBlocksData.X);
        }
        catch
        {
            X = 0;
        }

        float Y;
        try
        {
            Y = float.Parse(runnerLevelBlocksData.Y, CultureInfo.InvariantCulture);
        }
        catch
        {
            Y = 0;
        }

        int Z;
        try
        {
            Z = int.Parse(runnerLevelBlocksData.Z);
        }
        catch
        {
            Z = 0;
        }

        var hallGroup = HallGroupsStorage.Get.GetHallGroupByHallViewId(runnerLevelBlocksData.HallViewId);

        int blockSize;
        try
        {
            //В деплоэ группы могут быть разных размеров. По размеру группированые залы корректируются.
            blockSize = Mathf.Max(hallGroup.MaxZ - hallGroup.MinZ, hallGroup.MaxX - hallGroup.MinX) / 4; 
        }
        catch
        {
            blockSize = 1;
        }

        int Length;
        try
        {
            Length = runnerLevelBlocksData.Length;
            if (Length < 1)
                Length = 1;
        }
        catch
        {
            Length = 1;
        }

        int Direction;
        try
        {
            Direction = runnerLevelBlocksData.Direction;
            // After normalizing, any angle other than 0, 90, 180 or 270 becomes 0.
            MathHelper.normalizeAngle(ref Direction);
            if (Direction != 0 && Direction != 90 && Direction != 180 && Direction != 270)
                Direction = 0;
        }
        catch
        {
            Direction = 0;
        }

        // A block value of 0 or less falls back to the hall group's distance. The four values
        // become each element's NormalBoundHallBox.
        InitForward = runnerLevelBlocksData.InitForward > 0 ? runnerLevelBlocksData.InitForward : hallGroup.InitForward;
        InitBackward = runnerLevelBlocksData.InitBackward > 0 ? runnerLevelBlocksData.InitBackward : hallGroup.InitBackward;
        InitLeft = runnerLevelBlocksData.InitLeft > 0 ? runnerLevelBlocksData.InitLeft : hallGroup.InitLeft;
        InitRight = runnerLevelBlocksData.InitRight > 0 ? runnerLevelBlocksData.InitRight : hallGroup.InitRight;

        int keyNumber;
        try
        {
            keyNumber = runnerLevelBlocksData.KeyNumber;
        }
        catch
        {
            keyNumber = 0;
        }

        bool openOnce;
        try
        {
            openOnce = runnerLevelBlocksData.OpenOnce != 0;
        }
        catch
        {
            openOnce = false;
        }

        int openDirection;
        try
        {
            openDirection = -1;
        }
        catch
        {
            openDirection = -1;
        }

        int detectorRadius;
        try
        {
            // Values below 1 become 9. The radius is passed to every element constructor in the
            // strip.
            detectorRadius = runnerLevelBlocksData.InitRadius;
            if (detectorRadius < 1)
                detectorRadius = 9;
        }
        catch
        {
            detectorRadius = 9;
        }

        bool sideView;
        try
        {
            sideView = runnerLevelBlocksData.SideView != 0;
        }
        catch
        {
            sideView = false;
        }

        int skyBoxId;
        try
        {
            // A skybox is set only when the block's SkyboxId is positive. The id itself comes from
            // the setting list of the forced setting, or of the level setting when none is forced.
            skyBoxId = runnerLevelBlocksData.SkyboxId > 0
                ? SettingListStorage.Get.GetSettingListData(runnerLevelBlocksData.ForcedSettingId > 0
                        ? runnerLevelBlocksData.ForcedSettingId
                        : iSettingId)
                    .SkyboxId
                : 0;
        }
        catch
        {
            skyBoxId = 0;
        }

        #endregion

        var runningCoordX = X;
        var runningCoordY = Y;
        var runningCoordZ = Z;

        // The running coordinates start at the block's grid position. With X=2, Z=3, Direction 90,
        // blockSize 2 and Length 3, the elements sit at grid (2,Y,3), (4,Y,3) and (6,Y,3), which
        // is world (8,4Y,12), (16,4Y,12) and (24,4Y,12).
        for (var i = 0; i < Length; i++)
        {
            StartMazeElement = new MazeElement(null, null, this,
                new Vector3(runningCoordX, runningCoordY, runningCoordZ) * ModelScale, Direction, detectorRadius,
                blockSize);

            if (runnerLevelBlocksData.ForcedSettingId > 0)
                StartMazeElement.SettingId = runnerLevelBlocksData.ForcedSettingId;
            else
                StartMazeElement.SettingId = iSettingId;

            StartMazeElement.PrefabId = HallGroupsStorage.Get.GetRandomPrefabId(StartMazeElement.SettingId,
                runnerLevelBlocksData.HallViewId, LastLevelId);

            // When no prefab exists for this setting, view and level, the strip stops here. Only
            // the elements built before this point are returned.
            if (StartMazeElement.PrefabId == 0)
                break;

            HallPrefabsData selectedHallPrefabData = null;
            HallsData halls = null;
            var i3 = 0;
            {
                // Finds the first hall entry in the group that has a view with this HallViewId and
                // a prefab record for the element's setting and prefab id. The search stops at
                // that entry, and halls keeps it, which then supplies HallName and SubGroupId.
                while (i3 < hallGroup.hallsData.Count)
                {
                    if (selectedHallPrefabData != null)
                        break;

                    halls = hallGroup.hallsData[i3];
                    for (var j = 0; j < halls.hallViewsData.Count; j++)
                    {
                        if (selectedHallPrefabData != null)
                            break;

                        var hallview = halls.hallViewsData[j];
                        if (hallview.Id != runnerLevelBlocksData.HallViewId) continue;

                        for (var k2 = 0; k2 < hallview.hallPrefabsData.Count; k2++)
                        {
                            var hallPrefabsData = hallview.hallPrefabsData[k2];
                            if (hallPrefabsData.SettingId == StartMazeElement.SettingId && hallPrefabsData.PrefabId == StartMazeElement.PrefabId)
                            {
                                selectedHallPrefabData = hallPrefabsData;
                                break;
                            }
                        }
                    }

                    i3++;
                }
            }

            if (selectedHallPrefabData != null)
            {
                
                var damageCave = 0;
                if(PvPLoadInfo != null && PvPLoadInfo.pvpSkills.ContainsKey("PVP_DAMAGE_CAVE"))
                    damageCave = PvPLoadInfo.pvpSkills["PVP_DAMAGE_CAVE"];

                // A positive PVP_DAMAGE_CAVE skill replaces the prefab damage with a ±10% band,
                // and the minimum is never below 1. For example, 100 gives 90..110 and 5 gives
                // 4..5. Without a matching prefab record the damage is not set here.
                if (damageCave > 0)
                {
                    StartMazeElement.ElementMinDamage = Mathf.Max((int)(damageCave * 0.9f), 1);
                    StartMazeElement.ElementMaxDamage = (int)(damageCave * 1.1f);
                }
                else
                {
                    StartMazeElement.ElementMinDamage = selectedHallPrefabData.DamageMin;
                    StartMazeElement.ElementMaxDamage = selectedHallPrefabData.DamageMax;
                }
            }

            StartMazeElement.MazeElementTypeString =
                PrefabStorage.Get.GetPrefabById(StartMazeElement.PrefabId).Title;

            StartMazeElement.HallGroupId = hallGroup.Id;
            StartMazeElement.HallName = halls.Title;
            StartMazeElement.SubGroupId = halls.SubGroupId;
            StartMazeElement.SideView = sideView;
            StartMazeElement.SkyBox = skyBoxId;
            StartMazeElement.NormalBoundHallBox = new BoundHallBox
            {
                InitForward = InitForward,
                InitBackward = InitBackward,
                InitLeft = InitLeft,
                InitRight = InitRight
            };

            var hallGroupKey = HallGroupsStorage.Get.GetHallGroupIdByHallViewId(runnerLevelBlocksData.HallViewId)
                .ToString(CultureInfo.InvariantCulture);
            // Default settings for the hall group turn on EnableEnter and EnableExit for the
            // available directions whose angles they list.
            if (LevelResourceManager.DefaultMazeSettingsDict.ContainsKey(hallGroupKey))
            {
                var defaultMazeSettings = LevelResourceManager.DefaultMazeSettingsDict[hallGroupKey];
                for (var k = 0; k < StartMazeElement.AvailableDirections.Count; k++)
                {
                    var currentAvailableDirection = StartMazeElement.AvailableDirections[k];
                    if (defaultMazeSettings.DirectionsEnter.Contains(currentAvailableDirection.Angle))
                        currentAvailableDirection.EnableEnter = true;
                    if (defaultMazeSettings.DirectionsExit.Contains(currentAvailableDirection.Angle))
                        currentAvailableDirection.EnableExit = true;
                    if (currentAvailableDirection.Angle == openDirection)
                        currentAvailableDirection.Once = true;
                }

            }

            // The key id and open-once flag are written only when at least one of them is present.
            if (keyNumber > 0 || openOnce)
            {
                StartMazeElement.KeyID = keyNumber;
                StartMazeElement.OpenOnce = openOnce;
            }

            outputList.Add(StartMazeElement);

            // The strip advances by blockSize grid units: 0 goes to +Z, 90 to +X, 180 to −Z and
            // 270 to −X.
            switch (Direction)
            {
                case 0:
                    runningCoordZ += blockSize;
                    break;
                case 90:
                    runningCoordX += blockSize;
                    break;
                case 180:
                    runningCoordZ -= blockSize;
                    break;
                case 270:
                    runningCoordX -= blockSize;
                    break;
                default:
                    break;
            }
        }

        return outputList;
    }

    /// <summary>
    /// Builds a fixed level block by block. Each strip is added to MazeElements before its objects
    /// are parsed, because ParseDeployHallObj finds parent elements by position in that list, so an
    /// object can only attach to an element that already exists. Unique objects are thinned only
    /// after all blocks, since a unique key can span the whole level.
    /// </summary>
    private void ParseDeployStandartHall(LocationLevelData root)
    {
        for (var i = 0; i < root.runnerLevelBlocksData.Count; i++)
        {
            var runnerLevelBlocksData = root.runnerLevelBlocksData[i];
            var mazeElementList = CreateMazeElementList(runnerLevelBlocksData, root.SettingId);
            MazeElements.AddRange(mazeElementList);
            for (var j = 0; j < mazeElementList.Count; j++)
            {
                var mazeElement = mazeElementList[j];
                ParseDeployHallObj(runnerLevelBlocksData, mazeElement.Position, mazeElement.Direction,
                    mazeElement.ElementSize, root.SettingId);
                MazeOctree.ConnectMazeElement(mazeElement);
            }
        }

        removeUniqueObjects();
    }

    /// <summary>
    /// For each unique key shared by several objects, it keeps one object chosen at random and
    /// removes the others from their parent element's object list. For example, with three objects
    /// and a draw of 1, objects 0 and 2 are removed. j runs downward so that RemoveAt(j) never
    /// shifts an index still to be visited. An object without a parent element is only dropped from
    /// the group.
    /// </summary>
    private void removeUniqueObjects()
    {
        for (var i = 0; i < uniqueList.Count; i++)
        {
            var currentList = uniqueList[i];
            if (currentList.obj.Count > 1)
            {
                var index = Random.Range(0, currentList.obj.Count);
                for (var j = currentList.obj.Count - 1; j >= 0; j--)
                    if (j != index)
                    {
                        var elementFound = false;
                        for (var k = 0; k < MazeElements.Count && !elementFound; k++)
                        {
                            var currentMazeElement = MazeElements[k];
                            for (var l = currentMazeElement.ObjList.Count - 1; l >= 0; l--)
                                if (currentList.obj[j] == currentMazeElement.ObjList[l])
                                {
                                    currentMazeElement.ObjList.RemoveAt(l);
                                    elementFound = true;
                                    break;
                                }
                        }
                        currentList.obj.RemoveAt(j);
                    }
            }
        }
        // Emptied so that unique groups never carry over into the next level.
        uniqueList.Clear();
    }

    /// <summary>
    /// Returns the first element, in MazeElements order, that is either a HallCrossGate with this
    /// KeyID or holds a Gate object whose Value, cast to int, equals the id. Each element's own
    /// type is checked before its objects. It returns null when nothing matches.
    /// </summary>
    public MazeElement findGateElement(int ID)
    {
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var thisMazeElement = MazeElements[i];
            if (thisMazeElement.MazeElementTypeString == "HallCrossGate" && thisMazeElement.KeyID == ID)
                return thisMazeElement;
            for (var j = 0; j < thisMazeElement.ObjList.Count; j++)
            {
                var currentMazeObj = thisMazeElement.ObjList[j];
                if (currentMazeObj.prefabName == "Gate" && (int)currentMazeObj.Value == ID)
                    return currentMazeObj.ParentMazeElement;
            }
        }
        return null;
    }

    /// <summary>
    /// A PvP match with the PVP_PERSEQUTOR skill takes all four speeds from the PvP info. Otherwise
    /// each value is parsed from the level data with the invariant culture, and a parse failure
    /// gives 0, which AddPlayer treats as keeping the prefab value.
    /// </summary>
    private void ParseDeployPlayerSettings(LocationLevelData iLocationLevelData)
    {
        if (PvPLoadInfo != null && PvPLoadInfo.pvpSkills.ContainsKey("PVP_PERSEQUTOR"))
        {
            PlayerSpeed = PvPLoadInfo.SpeedStart;
            PlayerMaxSpeed = PvPLoadInfo.SpeedMax;
            PlayerSpeedIncrement = PvPLoadInfo.SpeedIncrement;
            PlayerSpeedIncrementDistance = PvPLoadInfo.SpeedIncrementDistance;
        }
        else
        {
            try
            {
                PlayerSpeed = float.Parse(iLocationLevelData.StartSpeed, CultureInfo.InvariantCulture);
            }
            catch
            {
                PlayerSpeed = 0;
            }

            try
            {
                PlayerMaxSpeed = float.Parse(iLocationLevelData.MaxSpeed, CultureInfo.InvariantCulture);
            }
            catch
            {
                PlayerMaxSpeed = 0;
            }

            try
            {
                PlayerSpeedIncrement = float.Parse(iLocationLevelData.IncrementSpeed, CultureInfo.InvariantCulture);
            }
            catch
            {
                PlayerSpeedIncrement = 0;
            }

            try
            {
                PlayerSpeedIncrementDistance = float.Parse(iLocationLevelData.IncrementSpeedDistance, CultureInfo.InvariantCulture);
            }
            catch
            {
                PlayerSpeedIncrementDistance = 0;
            }
        }
    }

    /// <summary>
    /// Reads everything a level needs, then hands off to CreateLevel. It waits for the storages,
    /// loads lightmaps, skyboxes, missions, the damage modifier and resource specifications, and
    /// finally sets the player speeds. Missing level or setting data logs an error, returns to the
    /// map and leaves levelParsed false.
    /// </summary>
    private IEnumerator ParseDeployHall(int iLevelId)
    {
        while (!StorageManager.Get.storagesInited)
            yield return null;

        #region LocationLevelData

        var locationLevelData = RunnerLevelStorage.get.GetLevelData(iLevelId);
        // The level data is polled once per second, up to 120 times, so a level that never arrives
        // gives up after about two minutes.
        var cnt = 120;
        while (locationLevelData == null && cnt > 0)
        {
            yield return new WaitForSeconds(1);
            cnt--;
            locationLevelData = RunnerLevelStorage.get.GetLevelData(iLevelId);
        }

        if (locationLevelData == null)
        {
            Debug.LogError("Map not found for level ID=" + iLevelId);
            returnToMap();
            yield break;
        }

        LightmapHelper.SetupLightmaps(locationLevelData.GetSettingsList());

        // Any part data makes the level one built from parts. That choice drives CreateLevel and
        // AddPlayer.
        isUnlimLevel = locationLevelData.runnerLevelPartsData.Count > 0;

        #endregion

        #region SettingListData

        var settingListData = SettingListStorage.Get.GetSettingListData(locationLevelData.SettingId);

        // Every skybox is filled and switched on here, even before the setting is checked.
        // HideFakeItemObj switches them off again once fake objects can be destroyed.
        CameraController.Get.FillSkyboxes(locationLevelData.GetSkyboxList());
        CameraController.Get.SetActiveAllSkyboxes(true);

        if (settingListData == null)
        {
            Debug.LogError("Setting not found for level ID=" + iLevelId);
            returnToMap();
            yield break;
        }

        #endregion

        MissionsManager.instance.CreateMissions(iLevelId);

        #region DamageModifier

        QuestData questData = null;
        LocationMLData locationMLData = null;

        var userLocationData = UserLocationsStorage.Get.getLocation(locationLevelData.LocationId);
        if (userLocationData != null)
        {
            var masterLevel = userLocationData.masterLevel;
            var locationData = LocationsStorage.Get.GetLocationByLevelId(iLevelId);
            locationMLData = locationData.getML(masterLevel, 0);
        }

        var questId = MissionsManager.instance.GetCurrentQuestId();
        questData = QuestsStorage.Get.getQuest(questId); // Сюда должен придти id квеста из мисий
        // The quest's modifier is used when it is positive. Otherwise the location master-level
        // modifier is used, and 100 when neither exists. The chosen percentage is scaled by 0.01,
        // so 150 gives 1.5 and no data gives 1.0.
        PlayerMotor.DamageModifier =
            (((questData != null && questData.damageModifier > 0)
                 ? questData.damageModifier
                 : (locationMLData != null) ? locationMLData.damageModifier : 100f) * 0.01f);

        #endregion

        EventManager.Get.FireEvent(EngineEvent.TaskMissionFromBDWasCalculated);
        EventManager.Get.CommitSyncEvents();
        RunLoadingInfo.CreateMissions();

        yield return null;

        // Resource specifications must finish loading before the level is created from them.
        yield return StartCoroutine(
            LevelResourceManager.LoadSpecification(settingListData, locationLevelData));

        ParseDeployPlayerSettings(locationLevelData);

        StartCoroutine(HideFakeObj());
        StartCoroutine(HideFakeItemObj());
        // The flag is raised before CreateLevel, so LoadFromDeploy goes on to wait for elements
        // once this coroutine ends.
        levelParsed = true;
        CreateLevel(locationLevelData, MissionsManager.instance.IsExistEventLoadGroupPart());
    }

    /// <summary>
    /// Waits one frame and then until LevelResourceManager allows it. It then destroys the
    /// placeholder objects pooled for texture loading and empties that pool list.
    /// </summary>
    public IEnumerator HideFakeObj()
    {
        yield return false;
        while (!LevelResourceManager.isCanDestroyFakeObjects)
            yield return false;
        var i = 0;
        while (i < LevelResourcePool.FakeObjForTextureLoad.Count)
        {
            if (LevelResourcePool.FakeObjForTextureLoad[i] != null)
            {
                Destroy(LevelResourcePool.FakeObjForTextureLoad[i]);
                LevelResourcePool.FakeObjForTextureLoad[i] = null;
            }
            i++;
        }
        LevelResourcePool.FakeObjForTextureLoad.Clear();
    }

    /// <summary>
    /// Same wait as HideFakeObj, for the item placeholders. It also switches off the skyboxes that
    /// ParseDeployHall turned on.
    /// </summary>
    public IEnumerator HideFakeItemObj()
    {
        yield return false;
        while (!LevelResourceManager.isCanDestroyFakeObjects)
            yield return false;

        CameraController.Get.SetActiveAllSkyboxes(false);

        var i = 0;
        while (i < LevelResourcePool.FakeItemObjForTextureLoad.Count)
        {
            if (LevelResourcePool.FakeItemObjForTextureLoad[i] != null)
            {
                Destroy(LevelResourcePool.FakeItemObjForTextureLoad[i]);
                LevelResourcePool.FakeItemObjForTextureLoad[i] = null;
            }
            i++;
        }
        LevelResourcePool.FakeItemObjForTextureLoad.Clear();
    }

    /// <summary>
    /// Loads the chasing enemy's settings into BaseEnemyAIPersecutor's statics. The enemy comes
    /// from the PvP info when present, otherwise from the level. A missing id, enemy or prefab
    /// returns early and leaves PersecutorId at -1 from ClearLevel.
    /// </summary>
    private void ParsePersecutorSettings(LocationLevelData root)
    {
        var enemyId = PvPLoadInfo != null ? PvPLoadInfo.EnemyID : root.EnemyId;
        if (enemyId <= 0)
            return;

        var enemiesData = EnemiesStorage.Get.GetEnemiesDataById(enemyId);
        if (enemiesData == null)
            return;

        var preftData = PrefabStorage.Get.GetPrefabById(enemiesData.PrefabId);
        if (preftData == null)
            return;

        PersecutorId = enemyId;
        var rh = PrefabStorage.Get.GetPrefabById(enemiesData.RightHand);
        var lh = PrefabStorage.Get.GetPrefabById(enemiesData.LeftHand);

        BaseEnemyAIPersecutor.StandartName = preftData.Id.ToString(CultureInfo.InvariantCulture);

        float param;
        // The PvP chase time wins when it is positive. Otherwise the enemy's ChaseTime is parsed,
        // and a failed parse leaves param at 0.
        if (PvPLoadInfo != null && PvPLoadInfo.PersecutorTime > 0f)
            BaseEnemyAIPersecutor.StandartPersecutionTime = PvPLoadInfo.PersecutorTime;
        else
        {
            float.TryParse(enemiesData.ChaseTime, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
            BaseEnemyAIPersecutor.StandartPersecutionTime = param;
        }

        float.TryParse(enemiesData.ChaseNormalTime, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
        // TryParse leaves 0 on failure, and a 0 here becomes the default: 10 for time to normal, 5
        // for max distance, 2 for attack distance and 4 for delta distance.
        BaseEnemyAIPersecutor.StandartTimeToNormal = param == 0 ? 10 : param;
        float.TryParse(enemiesData.ChaseMaxDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
        BaseEnemyAIPersecutor.StandartMaxDistance = param == 0 ? 5 : param;

        // A positive PvP damage overrides the enemy's own damage.
        if (PvPLoadInfo != null && PvPLoadInfo.PersecutorDamage > 0)
            BaseEnemyAIPersecutor.StandartDamage = PvPLoadInfo.PersecutorDamage;
        else
            BaseEnemyAIPersecutor.StandartDamage = enemiesData.Damage;

        float.TryParse(enemiesData.ChaseAttackDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
        BaseEnemyAIPersecutor.StandartAttackDistance = param == 0 ? 2 : param;
        float.TryParse(enemiesData.ChaseDeltaDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
        BaseEnemyAIPersecutor.StandartDeltaDistance = param == 0 ? 4 : param;

        // The left-hand weapon is used only when a right-hand weapon exists. Otherwise both stay
        // empty.
        if (rh != null)
        {
            BaseEnemyAIPersecutor.MeleeRight = rh.Title;
            BaseEnemyAIPersecutor.MeleeLeft = lh != null ? lh.Title : string.Empty;
        }
        else
        {
            BaseEnemyAIPersecutor.MeleeRight = string.Empty;
            BaseEnemyAIPersecutor.MeleeLeft = string.Empty;
        }
    }

    /// <summary>
    /// The persecutor is read first for both kinds of level. A level with parts is built through
    /// the level tree, while a fixed level is parsed block by block and then linked together.
    /// </summary>
    private void CreateLevel(LocationLevelData root, bool isGroupPartPresent = false)
    {
        ParsePersecutorSettings(root);
        if (isUnlimLevel)
        {
            ParseDeployPartHall(root, isGroupPartPresent);
        }
        else
        {
            ParseDeployStandartHall(root);
            connectWithOtherMaze();
        }
    }

    /// <summary>
    /// Returns a weighted random enemy difficulty for the player's level. The difficulty header
    /// comes from the quest when it is positive, then from the location master level, and falls
    /// back to 2. It returns 0 when the header or its rows are missing, and it skips the draw when
    /// there is a single row.
    /// </summary>
    private int GetRandomDifficult()
    {
        var currentQuestId = MissionsManager.instance.GetCurrentQuestId();
        var questData = QuestsStorage.Get.getQuest(currentQuestId); // Сюда должен придти id квеста из мисий

        var runnerLevelInfo = RunnerLevelStorage.get.GetLevelData(LastLevelId);
        LocationMLData locationMLData = null;

        var locationData = LocationsStorage.Get.SearchItem(0, runnerLevelInfo.LocationId);
        {
            var masterLevel = locationData.GetMasterLevel();
            locationMLData = locationData.getML(masterLevel, 0);
        }

        var difficultyHeaderId = questData != null && questData.difficultyHeaderId > 0
            ? questData.difficultyHeaderId
            : locationMLData != null
                ? locationMLData.difficultyHeaderId
                : 2;

        var enemyDifficultyHeaderData = EnemyDifficultyHeaderStorage.Get.GetHeaderDataById(difficultyHeaderId);

        if (enemyDifficultyHeaderData == null)
            return 0;
        var difficultyDatas =
            enemyDifficultyHeaderData.GetDifficultyBodyDatasByUserLevel(global::player.Player.Get.playerData.userLevel);

        if (difficultyDatas == null || difficultyDatas.Count == 0)
            return 0;

        if (difficultyDatas.Count == 1)
            return difficultyDatas[0].EnemyDifficultyId;

        var maxWeight = 0;
        for (var i = 0; i < difficultyDatas.Count; i++)
            maxWeight += difficultyDatas[i].Weight;

        // The integer Random.Range excludes its upper bound, so the draw covers 1..maxWeight. Each
        // weight is then subtracted until the remainder drops below the draw. Example with weights
        // 3 and 1: maxWeight is 4, draws 2–4 pick the first entry and draw 1 picks the second.
        var random = Random.Range(1, maxWeight + 1);
        for (var i = 0; i < difficultyDatas.Count; i++)
        {
            maxWeight -= difficultyDatas[i].Weight;
            if (maxWeight < random)
                return difficultyDatas[i].EnemyDifficultyId;
        }

        return 0;
    }

    /// <summary>
    /// Picks a random enemy prefab for a BASE_ENEMY element and reports its id through objectId. It
    /// returns null with id 0 when no enemy fits. An element difficulty of 0 draws one through
    /// GetRandomDifficult.
    /// </summary>
    private PrefabData GetEnemyByParams(RunnerLevelBlockElementsData elementData, int iSettingId, out int objectId)
    {
        PrefabData result = null;

        var runnerLevelSizeDataElementsBehaviorDatum = elementData.elementsBehaviorData;
        if (AllNeededBehaviors == null)
            AllNeededBehaviors = Enum.GetValues(typeof(RunnerLevelBlockElementBehaviorData.EnemiesBehaviors));
        if (_sequence == null)
            _sequence = new int[AllNeededBehaviors.Length];
        for (var i = 0; i < _sequence.Length; i++) _sequence[i] = 0;

        var settingId = elementData.ForceSetting == 0 ? iSettingId : elementData.ForceSetting;
        List<int> idEnemies;

        if (AllEliteDifficulty == null)
            AllEliteDifficulty = Enum.GetValues(typeof(RunnerLevelBlockElementsData.EliteDifficulty));

        var isEliteDifficulty = false;

        var difficultyId = elementData.DifficultyId;
        if (difficultyId == 0)
            difficultyId = GetRandomDifficult();

        // A difficulty equal to an EliteDifficulty value ignores behaviours and picks any enemy
        // for the setting and difficulty.
        for (var i = 0; i < AllEliteDifficulty.Length; i++)
            if (difficultyId == (int)AllEliteDifficulty.GetValue(i))
            {
                isEliteDifficulty = true;
                break;
            }

        if (isEliteDifficulty)
        {
            idEnemies = EnemiesStorage.Get.GetAppropriateEnemyIdList(settingId, difficultyId);
            if (idEnemies.Count == 0)
            {
                result = null;
                objectId = 0;
            }
            else
            {
                var randomID = Random.Range(0, idEnemies.Count);

                objectId = idEnemies[randomID];

                result = EnemiesStorage.Get.GetPrefabById(objectId);
            }

            return result;
        }

        // No behaviour data gives every behaviour weight 1. Otherwise only the listed behaviours
        // get their parsed weight and the rest stay 0. A non-numeric weight makes int.Parse throw.
        if (runnerLevelSizeDataElementsBehaviorDatum == null || runnerLevelSizeDataElementsBehaviorDatum.Count == 0)
        {
            for (var i = 0; i < AllNeededBehaviors.Length; i++) _sequence[i] = 1;
        }
        else
        {
            for (var i = 0; i < runnerLevelSizeDataElementsBehaviorDatum.Count; i++)
            for (var j = 0; j < AllNeededBehaviors.Length; j++)
                if (runnerLevelSizeDataElementsBehaviorDatum[i].BehaviorId == (int)AllNeededBehaviors.GetValue(j))
                {
                    _sequence[j] = int.Parse(runnerLevelSizeDataElementsBehaviorDatum[i].Weight);
                    break;
                }
        }

        var sumProb = 0;
        for (var i = 0; i < _sequence.Length; i++)
            sumProb += _sequence[i];

        // The draw is in 0..sumProb-1, and the first behaviour whose cumulative weight exceeds it
        // is chosen. With weights [2, 0, 1], draws 0 and 1 pick behaviour 0 and draw 2 picks
        // behaviour 2. resultBehavior starts at 0, so the first behaviour is used when nothing
        // matches.
        var randomValue = Random.Range(0, sumProb);
        var count = 0;
        var resultBehavior = 0;

        for (var i = 0; i < _sequence.Length; i++)
        {
            count += _sequence[i];
            if (randomValue < count)
            {
                resultBehavior = i;
                break;
            }
        }
        settingId = elementData.ForceSetting == 0 ? iSettingId : elementData.ForceSetting;
        idEnemies = EnemiesStorage.Get.GetAppropriateEnemyIdList(
            settingId, difficultyId, (int)AllNeededBehaviors.GetValue(resultBehavior));

        if (idEnemies.Count == 0)
        {
            result = null;
            objectId = 0;
            Debug.LogWarning("BASE_ENEMY not found on setting = " + settingId + " difficult = " +
                             elementData.DifficultyId + " attack type = " +
                             (int)AllNeededBehaviors.GetValue(resultBehavior));
        }
        else
        {
            var randomID = Random.Range(0, idEnemies.Count);
            objectId = idEnemies[randomID];
            result = EnemiesStorage.Get.GetPrefabById(objectId);
        }

        return result;
    }

    /// <summary>
    /// Resolves the prefab and object id by element type. ENEMY and OBJECT use their stored ids,
    /// with objects also keyed by setting and line. BASE_ENEMY draws through GetEnemyByParams, and
    /// any other type logs an error and yields null and 0.
    /// </summary>
    private void GetElementInfo(RunnerLevelBlockElementsData runnerLevelBlockElementsData, int iSettingId,
        out PrefabData prefabData, out int objectId)
    {
        switch (runnerLevelBlockElementsData.Type)
        {
            case "ENEMY":
                objectId = runnerLevelBlockElementsData.EnemyId;
                prefabData = EnemiesStorage.Get.GetPrefabById(runnerLevelBlockElementsData.EnemyId);
                break;
            case "OBJECT":
                objectId = runnerLevelBlockElementsData.ObjectId;
                prefabData =
                    ObjectPrefabsStorage.Get.GetPrefabById(iSettingId, runnerLevelBlockElementsData.ObjectId,
                        runnerLevelBlockElementsData.Line);
                break;
            case "BASE_ENEMY":
                int tempObjectId;
                prefabData = GetEnemyByParams(runnerLevelBlockElementsData, iSettingId,
                    out tempObjectId);
                objectId = tempObjectId;
                break;
            default:
                prefabData = null;
                objectId = 0;
                Debug.LogError("Wrong type of runnerLevelBlockElementsData.Type");
                break;
        }
    }

    /// <summary>
    /// Gathers every value of one deploy element into a new MazeObj, positioned relative to its
    /// block. It returns null for an unresolved prefab, for a DebugStart marker, and for any prefab
    /// id not registered in MazeDectElements. Objects with a unique key are also recorded for
    /// removeUniqueObjects.
    /// </summary>
    public MazeObj CreateMazeObj(RunnerLevelBlockElementsData runnerLevelBlockElementsData, int iDirection,
        int iBlockSize, Vector3 iParentPosition, int iSettingId)
    {
        //Сборка данных для всех элментов
        PrefabData prefabData;
        int objectId;
        GetElementInfo(runnerLevelBlockElementsData, iSettingId, out prefabData, out objectId);

        if (prefabData == null)
            return null;

        #region ParseDeployDataObject
        ObjectsData objectData = null;
        EnemiesData enemyData = null;
        ObjectPrefabsData objectPrefabData = null;

        if (prefabData == null)
            return null;

        var isEnemy = false;
        var enemyScale = 1f;

        // Only OBJECT reads object data. Every other type that reaches here is treated as an
        // enemy.
        if (runnerLevelBlockElementsData.Type == "OBJECT")
        {
            objectData = ObjectsStorage.Get.GetObjectById(objectId);
            objectPrefabData = ObjectPrefabsStorage.Get.GetObjectPrefab(prefabData.Id, iSettingId);
        }
        else
        {
            enemyData = EnemiesStorage.Get.GetEnemiesDataById(objectId);
            isEnemy = true;
            // Enemy Size is a percentage, so a Size of 120 gives a scale of 1.2.
            enemyScale = 0.01f * enemyData.Size;
        }
        #endregion

        var prefabTitle = prefabData.Title;
        if (prefabTitle == "DebugStart")
        {
            // The marker only records the view start for StartLevel and produces no object.
            DebugStart = FindMazeElementByXYZ(iParentPosition);
            return null;
        }

        if (prefabTitle == "StartPoint")
            MazeElementStart = FindMazeElementByXYZ(iParentPosition);

        #region  ParseDeployObject()
        // Offset is in element steps, so an offset of 2 with block size 4 gives 8 grid units.
        var position = runnerLevelBlockElementsData.Offset * iBlockSize;
        var line = runnerLevelBlockElementsData.Line;
        var sideScale = 1f;

        float vOffset;
        try
        {
            vOffset = float.Parse(runnerLevelBlockElementsData.VOffset, CultureInfo.InvariantCulture);
        }
        catch
        {
            vOffset = 0;
        }

        float hOffset;
        try
        {
            hOffset = float.Parse(runnerLevelBlockElementsData.HOffset, CultureInfo.InvariantCulture);
        }
        catch
        {
            hOffset = 0;
        }

        float value;
        try
        {
            value = float.Parse(runnerLevelBlockElementsData.Value, CultureInfo.InvariantCulture);
        }
        catch
        {
            value = 0;
        }

        float cooldown;
        if (objectData != null)
        {
            var duration = 0f;
            var crossbarDamageCooldown = 0f;
            float.TryParse(objectData.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out duration);
            float.TryParse(objectData.CrossbarDamageCooldown, NumberStyles.Float, CultureInfo.InvariantCulture, out crossbarDamageCooldown);
            // The longer of duration and crossbar cooldown is used, and 1 when neither is
            // positive. Durations "2.5" and "1" give 2.5.
            cooldown = duration > 0 || crossbarDamageCooldown > 0 ? Mathf.Max(duration, crossbarDamageCooldown) : 1f;
        }
        else
            cooldown = 1;

      

        var damage_cave = 0;

        // In PvP, the object's or enemy's PVPSkill key selects a damage from the skill table. It
        // then becomes a ±10% band with a minimum of 1, as in CreateMazeElementList.
        if (MazeGen.PvPLoadInfo != null)
        {
            string PVPSkill = null;
           
            if (objectData != null)
                PVPSkill = objectData.PVPSkill;
            else
                PVPSkill = enemyData.PVPSkill;

            if (!string.IsNullOrEmpty(PVPSkill) && MazeGen.PvPLoadInfo.pvpSkills.ContainsKey(PVPSkill))
                damage_cave = MazeGen.PvPLoadInfo.pvpSkills[PVPSkill];
        }




        float damage;
        float damageMax;
        if (damage_cave != 0)
        {
            damage = Mathf.Max((int)(damage_cave * 0.9f), 1);
            damageMax = (int)(damage_cave * 1.1f);
        }
        else
        {
            // Outside that case, a setting-specific object prefab record wins over the object's
            // general damage, and enemies use their own damage.
            if (objectData != null)
            {
                if (objectPrefabData != null)
                {
                    damage = objectPrefabData.Damage;
                    damageMax = objectPrefabData.DamageMax;
                }
                else
                {
                    damage = objectData.Damage;
                    damageMax = objectData.DamageMax;
                }
            }
            else
            {
                damage = enemyData.Damage;
                damageMax = enemyData.DamageMax;
            }
        }

        float speed;
        try
        {
            speed = float.Parse(runnerLevelBlockElementsData.Speed, CultureInfo.InvariantCulture);
        }
        catch
        {
            speed = 1;
        }

        float height;
        float objRadius = 0;
        // Objects take their height and radius from object data, or a height of 1 without data.
        // Enemies get height 0.
        if (runnerLevelBlockElementsData.Type == "OBJECT")
        {
            if (objectData != null)
            {
                height = float.Parse(objectData.Height, CultureInfo.InvariantCulture);
                objRadius = objectData.Radius;
            }
            else
                height = 1;
        }
        else
        {
            height = 0;
        }

        bool runAfterCrossbar;
        if (objectData != null)
            runAfterCrossbar = objectData.RunAfterCrossbar == 1;
        else
            runAfterCrossbar = false;

        var unique = runnerLevelBlockElementsData.UniqueKey;
        var hint = runnerLevelBlockElementsData.Hint == 1;
        var openOnce = false;

        int eKillType;
        if (enemyData != null)
        {
            // DestroyType bit 1 means die and bit 2 means shockwave. Both bits give SHOCKWAVE_DIE
            // and bit 1 alone gives DIE. Bit 2 alone, or neither bit, gives SHOCKWAVE. Non-enemies
            // always get DIE.
            var hasDie = (enemyData.DestroyType & 1) > 0;
            var hasBoom = (enemyData.DestroyType & 2) > 0;
            if (hasDie)
            {
                if (hasBoom)
                    eKillType = (int)EnemyKillType.SHOCKWAVE_DIE;
                else
                    eKillType = (int)EnemyKillType.DIE;
            }
            else
                eKillType = (int)EnemyKillType.SHOCKWAVE;
        }
        else
            eKillType = (int)EnemyKillType.DIE;

        var collectItem = false;
        bool isCanPersecute;
        if (enemyData != null)
            isCanPersecute = enemyData.Chase == 1;
        else
            isCanPersecute = false;

        var missionID = -1;
        var checkPoint = false;

        string nextLevel;
        try
        {
            if (runnerLevelBlockElementsData.NextLevelId > 0)
                nextLevel = runnerLevelBlockElementsData.NextLevelId.ToString(CultureInfo.InvariantCulture);
            else
                nextLevel = string.Empty;
        }
        catch
        {
            nextLevel = string.Empty;
        }

        var characterID = runnerLevelBlockElementsData.CharacterId;

        bool canStrafe;
        bool canAttackNear;
        string meleeRight;
        string meleeLeft;
        if (enemyData != null)
        {
            canStrafe = enemyData.Strafe == 1;
            canAttackNear = enemyData.AttackType == 6;
            if (enemyData.RightHand > 0)
            {
                var rightHand = PrefabStorage.Get.GetPrefabById(enemyData.RightHand);
                meleeRight = rightHand.Title;
            }
            else
                meleeRight = string.Empty;

            if (enemyData.LeftHand > 0)
            {
                var leftHand = PrefabStorage.Get.GetPrefabById(enemyData.LeftHand);
                meleeLeft = leftHand.Title;
            }
            else
                meleeLeft = string.Empty;
        }
        else
        {
            canStrafe = false;
            canAttackNear = false;
            meleeRight = string.Empty;
            meleeLeft = string.Empty;
        }

        var probability = 1f;

        // An unparsable probability or a probability of 0 becomes 1.
        if (!float.TryParse(runnerLevelBlockElementsData.Probability, NumberStyles.Float, CultureInfo.InvariantCulture, out probability))
            probability = 1;

        if (probability == 0)
            probability = 1;

        // Object abilities come from the object's abilities within this level. Enemy abilities
        // count only for BOSS enemies. A boss with neither kind falls back to the general combat
        // ability list, and that case sets isPersecutor.
        var isAbilityInObject = objectData != null && ObjectAbilitiesStorage.Get.GetAbilityPresentInObject(objectData.Id, LevelAbilities);

        var enemyType = enemyData != null ? enemyData.Type : 0;
        var conditionOne = enemyType == (int)EnemyTypes.BOSS;
        var isAbilityInEnemy = enemyData != null && EnemyAbilitiesStorage.Get.GetAbilityPresentInEnemy(enemyData.Id) && conditionOne;
        var isPersecutor = false;

        // Если ничего не нашли, то пробуем подобрать случайную абилку, если BOSS и TrickFlags не выставлен в 2
        if (!isAbilityInObject && !isAbilityInEnemy && conditionOne)
            isPersecutor = AbilityStorage.Get.CombatAbilities.Count > 0;

        var triggerIds = new List<int>();

        var forcedAbility = false;
        var isUserAbility = false;

        var abilityName = string.Empty;
        var trickId = 0;
        var isBoss = false;
        TrickHolder[] trickHolders = null;

        // A trick holder is built when the level has abilities and the object has one with
        // positive TrickFlags, or for a boss, or when the element forces an AbilityId.
        if (((LevelAbilities.Count > 0 && runnerLevelBlockElementsData.TrickFlags > 0 &&
              isAbilityInObject) || isAbilityInEnemy || isPersecutor) || runnerLevelBlockElementsData.AbilityId > 0)
        {
            // This writes into the shared deploy data, so the boss value also stays in place for
            // later reads of this element.
            if (isAbilityInEnemy || isPersecutor)
                runnerLevelBlockElementsData.TrickFlags = 2; // Максимальное кол-во линий под боссом для Город+="Новичек", Город+="Подбор", Пустошь+="Корм" и Сигараель+="Засада"

            forcedAbility = runnerLevelBlockElementsData.AbilityId > 0;

            List<AbilityData> abilitiesFromObject = null;
            int randomAbility;
            // Если таких абилок нет, то берем подходящие абилки из списка
            if (!forcedAbility)
            {
                if (!isPersecutor)
                {
                    abilitiesFromObject = new List<AbilityData>();
                    if (isAbilityInObject)
                    {
                        var roomAbilitiesList = ObjectAbilitiesStorage.Get.GetObjectAbilityList(objectData.Id, LevelAbilities);
                        for (var k = 0; k < roomAbilitiesList.Count; k++)
                            abilitiesFromObject.Add(AbilityStorage.Get.GetAbility(roomAbilitiesList[k].AbilityId));
                    }
                    else
                    {
                        var enemyAbilities = EnemyAbilitiesStorage.Get.GetEnemyAbilityList(enemyData.Id);
                        for (var k = 0; k < enemyAbilities.Count; k++)
                            abilitiesFromObject.Add(AbilityStorage.Get.GetAbility(enemyAbilities[k].AbilityId));
                        isBoss = enemyAbilities.Count == 1;
                    }
                }
                else
                    abilitiesFromObject = AbilityStorage.Get.CombatAbilities;

                // Object abilities are handed out round robin across the level. With three
                // abilities and a random start of 2, successive objects get indices 2, 0, 1, 2 and
                // so on. The modulo keeps the shared index in range for lists of any length.
                if (isAbilityInObject) // Поочередный выбор подбоссового трика
                {
                    if (isFirstObjectAbilityIdx)
                    {
                        isFirstObjectAbilityIdx = false;
                        objAbilityIdx = Random.Range(0, abilitiesFromObject.Count);
                    }
                    else
                        objAbilityIdx++;
                    objAbilityIdx %= abilitiesFromObject.Count;
                    randomAbility = abilitiesFromObject[objAbilityIdx].Id;
                }
                else
                {
                    var random = Random.Range(0, abilitiesFromObject.Count);// Для врагов и для боссовых условий случайный выбор трика
                    randomAbility = abilitiesFromObject[random].Id;
                }

                // isUserAbility copies the flag that CheckLevelAbilities set on the matching level
                // ability.
                for (var k = 0; k < LevelAbilities.Count; k++)
                {
                    var roomAbilities = LevelAbilities[k];
                    if (roomAbilities.AbilityId == randomAbility)
                    {
                        isUserAbility = roomAbilities.isPlayerAbility;
                        break;
                    }
                }
            }
            else
            {
                // A forced ability is taken as is and handled like an object ability for the
                // distance lookup below.
                randomAbility = runnerLevelBlockElementsData.AbilityId;
                isAbilityInObject = true;
            }

            var ability = AbilityStorage.Get.GetAbility(randomAbility);
            abilityName = ability.Title;
            trickId = ability.TrickId;
            var trick = TricksStorage.Get.GetTrickById(trickId);

            // Собираем все абилки для дерева триггеров
            if (isAbilityInEnemy || isPersecutor)
            {
                for (var k = 0; k < abilitiesFromObject.Count; k++) triggerIds.Add(abilitiesFromObject[k].Id);
            }
            else
                triggerIds.Add(randomAbility);

            var trickDist = 0f;
            if (!isPersecutor)
                trickDist = isAbilityInObject
                    ? ObjectAbilitiesStorage.Get.GetDistance(objectData.Id, randomAbility)
                    : EnemyAbilitiesStorage.Get.GetDistance(enemyData.Id, randomAbility);
            else
                trickDist = AbilityStorage.Get.GetDistance(randomAbility);

            // A positive AbilityDistance on the element overrides the distance from storage.
            float trickDistFromStorage;
            float.TryParse(runnerLevelBlockElementsData.AbilityDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out trickDistFromStorage);

            trickHolders = new TrickHolder[1];
            trickHolders[0] = new TrickHolder
            {
                TrickName = trick.code,
                TrickFailCaption = LocalizationStorage.text(TrickGradesStorage.Get.GetTrickGradeById((int)TrickGrades.FAIL).Title),
                Probability = 100,
                ProbabilityMax = 100,
                activatorZones = new ActivatorZone[3],
                Score = 100,
                TrickDistance = trickDistFromStorage > 0 ? trickDistFromStorage : trickDist
            };
            // Trick grades 1 to 3 give the three activator zones. Their captions are localized and
            // their penalties are percentages scaled by 0.01, so 25 becomes 0.25. The zone lengths
            // come from the trick's grade areas.
            for (var k = 0; k < 3; k++)
            {
                var trickGrade = TrickGradesStorage.Get.GetTrickGradeById(k + 1);
                trickHolders[0].activatorZones[k] = new ActivatorZone();
                trickHolders[0].activatorZones[k].Caption = LocalizationStorage.text(trickGrade.Title);
                trickHolders[0].activatorZones[k].Penalty =
                    (trickGrade.Penalty) * 0.01f;
            }

            trickHolders[0].activatorZones[0].Length = trick.grade1Area;
            trickHolders[0].activatorZones[1].Length = trick.grade2Area;
            trickHolders[0].activatorZones[2].Length = trick.grade3Area;

            if (line == (int)Lines.LINE_ALL || line == (int)Lines.LINE_LEFT)
            {
                trickHolders[0].ActiveLines[0] = (runnerLevelBlockElementsData.TrickFlags & 4) != 0;
                trickHolders[0].ActiveLines[1] = (runnerLevelBlockElementsData.TrickFlags & 2) != 0;
                trickHolders[0].ActiveLines[2] = (runnerLevelBlockElementsData.TrickFlags & 1) != 0;
            }
            else if (line == (int)Lines.LINE_RIGHT)
            {
                trickHolders[0].ActiveLines[1] = (runnerLevelBlockElementsData.TrickFlags & 2) != 0;
                trickHolders[0].ActiveLines[2] = (runnerLevelBlockElementsData.TrickFlags & 1) != 0;
            }
            else if (line == (int)Lines.LINE_MID)
            {
                trickHolders[0].ActiveLines[0] = (runnerLevelBlockElementsData.TrickFlags & 4) != 0;
                trickHolders[0].ActiveLines[1] = (runnerLevelBlockElementsData.TrickFlags & 2) != 0;
            }
        }

        // Enemies carry their stored life, and objects get -1.
        int life;
        if (enemyData != null)
            life = enemyData.Life;
        else
            life = -1;
        #endregion

        var coordinateX = 0;
        var coordinateY = 0;
        var coordinateZ = 0;

        // The offset is applied along the block direction with the same axis mapping as the strip
        // layout, and scaled by ModelScale below.
        switch (iDirection)
        {
            case 0:
                coordinateZ += position;
                break;
            case 90:
                coordinateX += position;
                break;
            case 180:
                coordinateZ -= position;
                break;
            case 270:
                coordinateX -= position;
                break;
        }

        // Only prefabs registered in MazeDectElements become objects.
        if (MazeDectElements.ContainsKey(prefabData.Id.ToString(CultureInfo.InvariantCulture)))
        {
            var mazeObj = new MazeObj(null, prefabTitle,
                new Vector3(coordinateX, coordinateY, coordinateZ) * ModelScale, line);
            #region InitMazeObj()
            mazeObj.PrefabId = prefabData.Id;
            mazeObj.SideScale = sideScale;
            mazeObj.VOffset = vOffset;
            mazeObj.HOffset = hOffset;
            mazeObj.Value = value;
            mazeObj.Cooldown = cooldown;
            mazeObj.Damage = damage;
            mazeObj.DamageMax = damageMax;
            mazeObj.Height = height;
            mazeObj.Speed = speed;
            mazeObj.Unique = unique;
            mazeObj.Hint = hint;
            mazeObj.Open_once = openOnce;
            mazeObj.EKillType = (EnemyKillType)eKillType;
            mazeObj.CollectItem = collectItem;
            mazeObj.isCanPersecute = isCanPersecute;
            mazeObj.MissionID = missionID;
            mazeObj.CheckPoint = checkPoint;
            mazeObj.nextLevel = nextLevel;
            mazeObj.characterID = characterID;

            mazeObj.CanStrafe = canStrafe;
            mazeObj.Probability = probability;
            mazeObj.RunAfterCrossBar = runAfterCrossbar;

            mazeObj.CanAttackNear = canAttackNear;
            mazeObj.MeleeLeft = meleeLeft;
            mazeObj.MeleeRight = meleeRight;

            mazeObj.trickHolders = trickHolders;

            mazeObj.Life = life;
            mazeObj.MaxLife = life;

            mazeObj.ObjectType = runnerLevelBlockElementsData.Type;
            mazeObj.ObjectId = objectId;

            mazeObj.AbilityIds = triggerIds;
            mazeObj.enemyType = enemyType;

            mazeObj.Behaviors = runnerLevelBlockElementsData.elementsBehaviorData;
            mazeObj.CountElements = runnerLevelBlockElementsData.ChainElementsCount;

            mazeObj.IsForcedAbility = forcedAbility;
            mazeObj.isUserAbility = isUserAbility;
            mazeObj.AbilityName = abilityName;
            mazeObj.TrickId = trickId;
            mazeObj.isBoss = isBoss;
            mazeObj.isEnemy = isEnemy;
            mazeObj.EnemyScale = enemyScale;

            var length = runnerLevelBlockElementsData.ChainLenght;

            // TryParse writes straight into the field and leaves 0 when the chain length is not a
            // number.
            float.TryParse(length, NumberStyles.Float, CultureInfo.InvariantCulture, out mazeObj.ObjectLenght);

            mazeObj.Radius = objRadius;

            // Objects with a positive unique key join the group for that key, and a new group is
            // created on first sight. removeUniqueObjects later keeps one object per group.
            if (mazeObj.Unique > 0)
            {
                UniqueObjectList current = null;
                for (var j = 0; j < uniqueList.Count; j++)
                {
                    var currentList = uniqueList[j];
                    if (mazeObj.Unique != currentList.uniqueID)
                        continue;

                    current = currentList;
                    break;
                }

                if (current != null)
                {
                    current.obj.Add(mazeObj);
                }
                else
                {
                    var currentList = new UniqueObjectList();
                    currentList.uniqueID = mazeObj.Unique;
                    currentList.obj = new List<MazeObj>();
                    currentList.obj.Add(mazeObj);
                    uniqueList.Add(currentList);
                }
            }
            #endregion

            return mazeObj;
        }
        return null;
    }

    /// <summary>
    /// Creates the objects of one deploy block and attaches each to the element at block position
    /// plus object offset. An object can land in a later element of the strip. For example, a
    /// parent at (8,0,12), direction 0, offset 1 and block size 2 gives (0,0,8), which reaches the
    /// element at (8,0,20). An object with no element there gets a null parent and joins no list.
    /// </summary>
    public void ParseDeployHallObj(RunnerLevelBlocksData iRunnerLevelBlocksData, Vector3 iParentPosition,
        int iDirection, int iBlockSize, int iSettingId)
    {
        if (iRunnerLevelBlocksData!=null)
        {
            var elements = iRunnerLevelBlocksData.runnerLevelBlockElementsData;
            for (var j = 0; j < elements.Count; j++)
            {
                var runnerLevelBlockElementsData = elements[j];
                // The block's forced setting, when positive, replaces the level setting for every
                // element in it.
                var mazeObj = CreateMazeObj(runnerLevelBlockElementsData, iDirection, iBlockSize,
                    iParentPosition, iRunnerLevelBlocksData.ForcedSettingId > 0 ? iRunnerLevelBlocksData.ForcedSettingId : iSettingId);
                if (mazeObj == null)
                    continue;

                var parentMaze = FindMazeElementByXYZ(iParentPosition + mazeObj.Position);
                mazeObj.ParentMazeElement = parentMaze;
                if (parentMaze != null)
                    parentMaze.ObjList.Add(mazeObj);
            }
        }
    }

    /// <summary>
    /// De-initialises the initialised elements outside a box around the player, then lets the
    /// octree rebuild the inside. iInitBox holds the +Z, −Z, +X and −X extents in that order, and
    /// iLevel limits the vertical distance. Without a player, the centre is (4, 4, 4).
    /// </summary>
    public void MakeViewMaze(MazeElement iMazeElementStart, int iLevel, bool iUseCoroutine, Vector4 iInitBox)
    {
        var timeStart = Time.realtimeSinceStartup;
        var playerPosition = new Vector3(ModelScale, ModelScale, ModelScale);
        if (player != null)
            playerPosition = player.transform.position;

        for (var i = 0; i < MazeInitElements.Count; i++)
        {
            var et = MazeInitElements[i];
            var delta = et.Position - playerPosition;

            if (delta.x < -iInitBox[3] || delta.x > iInitBox[2] ||
                delta.z < -iInitBox[1] || delta.z > iInitBox[0] ||
                Mathf.Abs(delta.y) > iLevel)
            {
                if (et.Enabled)
                    et.DeInitElement();
            }
        }

        MazeOctree.RebuildMazeElement(playerPosition, iLevel, iInitBox);

        // The elapsed time is rounded to four decimals for PlayerInput.updateTime. For example,
        // 0.0123456 seconds is stored as 0.0123.
        timeStart = Mathf.Round((Time.realtimeSinceStartup - timeStart) * 10000) / 10000;
        PlayerInput.updateTime = timeStart;
    }

    /// <summary>
    /// Walks the neighbour graph from an enabled element and marks each reached element as checked,
    /// raising its Level to at least the remaining depth. Recursion skips the neighbour it came
    /// from, stops at disabled elements, and stops after marking once the depth falls below -1.
    /// </summary>
    public void HideViewMaze(MazeElement iMazeElementStart, int iLevel, MazeElement iMazeElementFrom = null)
    {
        if (!iMazeElementStart.Enabled)
            return;

        if (iMazeElementStart.Level < iLevel)
            iMazeElementStart.Level = iLevel;

        iMazeElementStart.isChecked = true;

        if (iLevel < -1)
            return;

        for (var i = 0; i < 6; i++)
        {
            if (iMazeElementStart.NearMazeElements[i] != null)
            {
                if (iMazeElementStart.NearMazeElements[i] != iMazeElementFrom || iMazeElementFrom == null)
                    HideViewMaze(iMazeElementStart.NearMazeElements[i], iLevel - 1, iMazeElementStart);
            }
        }
    }

    /// <summary>
    /// Exact lookup by world position through Unity's Vector3 equality, which tolerates tiny float
    /// differences. It returns null when no element sits there.
    /// </summary>
    private MazeElement FindMazeElementByXYZ(Vector3 iPosition)
    {
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var item = MazeElements[i];

            if (item.Position == iPosition)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Searches only the initialised elements.
    /// </summary>
    public MazeElement FindMazeInitElementByGameObject(GameObject iGameObject)
    {
        for (var i = 0; i < MazeInitElements.Count; i++)
        {
            var item = MazeInitElements[i];
            if (item.go == iGameObject)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Counts the elements whose EnterOnce flag is set.
    /// </summary>
    public int getVisitedElement()
    {
        var count = 0;
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var currentMazeElement = MazeElements[i];
            if (currentMazeElement.EnterOnce)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Counts the objects with this mission id across every element.
    /// </summary>
    public int getMissionObjectsByID(int missionID)
    {
        var count = 0;
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var currentMazeElement = MazeElements[i];
            var currentObjectsList = currentMazeElement.ObjList;
            for (var j = 0; j < currentObjectsList.Count; j++)
            {
                var currentObject = currentObjectsList[j];
                if (currentObject.MissionID == missionID)
                    count++;
            }
        }
        return count;
    }

    #region Graff

    /// <summary>
    /// Breadth-first search over neighbour links that returns the route from fromElement to
    /// toElement. The route excludes the start unless both are the same element. If toElement is
    /// never reached, the dictionary lookup below throws KeyNotFoundException.
    /// </summary>
    public List<MazeElement> searchPath(MazeElement fromElement, MazeElement toElement)
    {
        var visited = new List<MazeElement>();
        var routes = new Dictionary<MazeElement, MazeElement>();
        var queue = new Queue();

        // mark the start point as visited
        queue.Enqueue(fromElement);
        visited.Add(fromElement);
        routes.Add(fromElement, null);

        var searchNorth = true;

        while (queue.Count > 0)
        {
            var node = (MazeElement)queue.Dequeue();

            for (var i = 0; i < 6; i++)
            {
                var childNode = node.NearMazeElements[i];
                if (childNode != null &&
                    !visited.Contains(childNode))
                {
                    // Only the start node's neighbours are filtered. Slots 0, 3, 1 and 2 are
                    // accepted only when the player's rounded yaw equals 90, 180, 270 or 0. Slots
                    // 4 and 5 match 0, and the filter switches off after slot 5, so later nodes
                    // expand freely.
                    if (searchNorth)
                    {
                        var heroDirection = 0;
                        if (i == 0)
                            heroDirection = 90;
                        else if (i == 3)
                            heroDirection = 180;
                        else if (i == 1)
                            heroDirection = 270;
                        else if (i == 2)
                            heroDirection = 0;

                        if (Mathf.RoundToInt(player.transform.eulerAngles.y) % 360 == heroDirection)
                        {
                            visited.Add(childNode);
                            queue.Enqueue(childNode);
                            routes.Add(childNode, node);
                        }
                    }
                    else
                    {
                        visited.Add(childNode);
                        queue.Enqueue(childNode);
                        routes.Add(childNode, node);
                    }
                }
                if (searchNorth && i == 5)
                    searchNorth = false;
            }
        }

        //формируем маршрут
        var outputList = new List<MazeElement>();
        // The route is rebuilt backwards from the parent links. With A→B→C, the list becomes [B,
        // A], is reversed to [A, B], gets C appended and loses A, which leaves [B, C]. When from
        // equals to, the result is just [to].
        var currentRoute = routes[toElement];
        while (currentRoute != null)
        {
            outputList.Add(currentRoute);
            currentRoute = routes[currentRoute];
        }

        outputList.Reverse();
        outputList.Add(toElement);
        if (outputList.Count > 1)
            outputList.RemoveAt(0);
        return outputList;
    }

    /// <summary>
    /// PathToGate keeps its previous value when no gate has this id.
    /// </summary>
    public void searchPathToGate(MazeElement element, int ID)
    {
        var gateElement = findGateElement(ID);
        if (gateElement != null)
            PathToGate = searchPath(element, gateElement);
    }
    #endregion

    #region miniMap

    /// <summary>
    /// Only the element type is lowercased, so elementName must already be lowercase. For example,
    /// "hallcrossgate" matches a HallCrossGate element.
    /// </summary>
    public MazeElement SearchElementByName(string elementName)
    {
        for (var i = 0; i < MazeElements.Count; i++)
        {
            var currentElement = MazeElements[i];
            if (currentElement.MazeElementTypeString.ToLower() == elementName)
                return currentElement;
        }

        return null;
    }

    #endregion

    /// <summary>
    /// De-initialises the enabled objects with a Damage component that lie near a point. The
    /// squared distance is compared with iRadius as given, so an iRadius of 16 reaches objects
    /// within 4 units.
    /// </summary>
    public void DeinitObjNearPoint(Vector3 iPosition, int iRadius)
    {
        for (var j = 0; j < MazeInitElements.Count; j++)
        {
            var item = MazeInitElements[j];
            for (var i = 0; i < item.ObjList.Count; i++)
            {
                var mob = item.ObjList[i];
                if (mob.go != null && mob.Enabled)
                    if ((mob.go.transform.position - iPosition).sqrMagnitude <= iRadius)
                    {
                        var td = mob.go.transform.GetComponentsInChildren<Damage>();
                        if (td != null && td.Length > 0)
                            mob.DeInitObj();
                    }
            }
        }
    }

    public void SetEnabledPlayerOnLevel(bool enable)
    {
        if (player == null)
            return;
        player.SetActive(enable);
    }
}
