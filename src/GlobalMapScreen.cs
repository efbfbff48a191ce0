/*
 * Builds, controls and tears down the global map screen. ShowScreen loads the HUD through
 * ScreenManager, loads the map prefab from Resources and instantiates it, then wraps the GlobalMap
 * component and HUD in a new GlobalMapScreen handed to ScreenManager.ShowScreen.
 * ShowScreenAsCoroutine runs the same steps with a frame between each, reporting progress to
 * MapLoadingInfo. Both finish by clearing the shared lock flag and sending it to
 * IntegrationsManager. Block, BlockButOneLocation and Unlock toggle map input, the HUD joystick
 * and the ambient sound, and Shutdown destroys both objects.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseScreen
{
    public abstract void Initialize();
    public abstract void Shutdown();
}

public class GlobalMapScreen : BaseScreen
{
    /// <summary>
    /// Both fields are set only by CreateAndShowScreen, and every instance method dereferences them
    /// without a null check.
    /// </summary>
    private GameObject _mapHUD;
    private GlobalMap _globalMap;

    public GlobalMap GlobalMap
    {
        get
        {
            return _globalMap;
        }
    }

    /// <summary>
    /// This synchronous path also requests offline bank info and refreshes products, which the
    /// coroutine path does not.
    /// </summary>
    public static void ShowScreen()
    {
        var mapHUD = LoadMapHUD();
        var globalMapPrefab = LoadGlobalMapPrefab();
        var globalMap = InstantiateGlobalMap(globalMapPrefab);

        CreateAndShowScreen(globalMap, mapHUD);

        new OfflineCmdBankInfo().run();
        ProductStorage.Get.UpdateProducts();

        IntegrationEventSetLock.Get.isLock = false;
        IntegrationsManager.Get.SendEvent(IntegrationEventSetLock.Get);
    }

    /// <summary>
    /// Each yield lets one frame pass, so progress reported to MapLoadingInfo can be shown between
    /// the loading steps.
    /// </summary>
    public static IEnumerator ShowScreenAsCoroutine()
    {
        MapLoadingInfo.LoadingStart();
        yield return null;

        var mapHUD = LoadMapHUD();
        MapLoadingInfo.LoadedMapHUD();        
        yield return null;

        var globalMapPrefab = LoadGlobalMapPrefab();
        MapLoadingInfo.LoadedGlobalMap();
        yield return null;

        var globalMap = InstantiateGlobalMap(globalMapPrefab);
        MapLoadingInfo.InstantiateGlobalMap();
        yield return null;

        CreateAndShowScreen(globalMap, mapHUD);
        MapLoadingInfo.ScreenInitialized();
        yield return null;

        MapLoadingInfo.LoadingEnd();

        IntegrationEventSetLock.Get.isLock = false;
        IntegrationsManager.Get.SendEvent(IntegrationEventSetLock.Get);
    }

    private static GameObject LoadGlobalMapPrefab()
    {
        // The `as` cast yields null if the resource is missing or is not a GameObject.
        var globalMapPrefab = Resources.Load("Interfaces/Map/Prefabs/GlobalMap") as GameObject;

        return globalMapPrefab;
    }

    private static GameObject InstantiateGlobalMap(GameObject globalMapPrefab)
    {
        // The clone is renamed and reset to the origin with no rotation and unit scale.
        var globalMap = Object.Instantiate(globalMapPrefab) as GameObject;
        globalMap.name = "GlobalMap";

        globalMap.transform.localPosition = Vector3.zero;
        globalMap.transform.localRotation = Quaternion.identity;
        globalMap.transform.localScale = Vector3.one;

        return globalMap;
    }

    private static GameObject LoadMapHUD()
    {
        var mapHUD = ScreenManager.Get.LoadUI("MapHUD");

        return mapHUD;
    }

    private static void CreateAndShowScreen(GameObject globalMap, GameObject mapHUD)
    {
        // The private fields are filled here, before ScreenManager receives the screen.
        var screen = new GlobalMapScreen();

        screen._globalMap = globalMap.GetComponent<GlobalMap>();
        screen._mapHUD = mapHUD;
        
        ScreenManager.Get.ShowScreen(screen);
    }

    public override void Initialize()
    {             	
        // The map is initialized before its links are set up.
        _globalMap.Initialize();
        
        RSNGUITools.SetActive(_mapHUD, true);
        _mapHUD.GetComponent<MapDebugInfo>().SetVisible(GameManager.needDebug);

        _globalMap.InitializeLinks();

        if (GameManager.Get.showStoryLocationAtStart)
        {
            _globalMap.MoveToStoryLocation(false);
        }
        // The skybox is set to index 0 only when a CameraController exists.
        SetSkyBoxToNull();

        AudioManager.CurrentSettingId = 0;


        // The damage plane is hidden while the map is shown.
        ScreenManager.Get.damagePlane.gameObject.SetActive(false);
        AudioManager.Play("InterfaceAudioMainMenuAmbient");
    }

    public void SetGlobalMapActive(bool active)
    {
        _globalMap.gameObject.SetActive(active);
    }

    public void Block()
    {
        _globalMap.SetEnabled(false);
        SetActiveMapHUD(false);

        AudioManager.Stop("InterfaceAudioMainMenuAmbient");
    }

    /// <summary>
    /// Unlike Block, this leaves the HUD joystick untouched and only limits the map to one
    /// location.
    /// </summary>
    public void BlockButOneLocation(int locationId)
    {
        _globalMap.DisableButOneLocation(locationId);

        AudioManager.Stop("InterfaceAudioMainMenuAmbient");
    }

    /// <summary>
    /// Reverses Block: re-enables the map and joystick and restarts the ambient sound.
    /// </summary>
    public void Unlock()
    {
        _globalMap.SetEnabled(true);
        SetActiveMapHUD(true);

        AudioManager.Play("InterfaceAudioMainMenuAmbient");
    }

    private void SetSkyBoxToNull()
    {
        if (CameraController.Get != null)
        {
            CameraController.Get.setSkyBox(0);            
        }
    }

    public GlobalMap GetMapComponent()
    {
        return _globalMap;
    }

    public override void Shutdown()
    {
        AudioManager.Stop("InterfaceAudioMainMenuAmbient");

        // The map's own Shutdown runs before its GameObject is destroyed.
        _globalMap.Shutdown();

        Object.Destroy(_globalMap.gameObject);
        Object.Destroy(_mapHUD);
    }

    private void SetActiveMapHUD(bool isActive)
    {
        // Only the joystick is toggled, and only when a MapHUD instance exists.
        if (MapHUD.Get != null)
            MapHUD.Get.SetActiveJoystick(isActive);
    }
}
