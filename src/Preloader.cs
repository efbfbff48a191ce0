/*
 * Drives the loading screen from app start to the first playable screen and again on later
 * reloads. Awake records the current instance, marking it external when another already existed;
 * Start plays the intro movie once per process and launches FirstLoading unless external.
 * FirstLoading steps through expansion file, scene, deploy update, storages and then the global
 * map or the first story level, mapping each stage onto a slice of the progress bar shown by the
 * PreloaderHUD child. While isForExternalLoading is set, an unhandled exception triggers a single
 * upload of system logs tagged with the current loading step.
 */
using UnityEngine;
using System.Collections;
using System;
using evbenia.plugins;
using evbenia;

public class Preloader:MonoBehaviour
{
    private static Preloader _instance;
    private PreloaderHUD _preloaderHUD;

    public static bool isLoading = false; //indicate whether it is done loading

    // true если этот экземпляр создан из другого приложения. т.е. первый запуск из-под GPlay
    private bool _isExternalLoading;

	// intro movie 
	private static bool _isLogoWasPlayed = false;

    /// <summary>
    /// When true, Awake makes the object persist across scene loads and initializes the crash
    /// handler, and FirstLoading also loads the expansion file and scene 1.
    /// </summary>
    public bool isForExternalLoading;

    // for proper loading time calculation
    private float _loadingStartTime;

    /// <summary>
    /// Static and never reset, so logs are sent at most once per process.
    /// </summary>
    private static bool _firstLogSended;

	/// <summary>
	/// The step's integer value is passed along with uploaded device logs.
	/// </summary>
	private enum LoadingStep
	{
		Start = 0,
		OBB = 1,
		Scene = 2,
		Deploy = 3,
		Storages = 4,
		Level = 5,
		Map = 6,
		End = 7,
	}

	private LoadingStep _loadingStep;

    void Awake()
    {
		if (isForExternalLoading)
		{
			_loadingStep = LoadingStep.Start;
			CrashHandler.initialize();
			DontDestroyOnLoad(this);
		}

        if (_instance != null)
        {
            // An existing instance means this one is a later copy; it still replaces _instance.
            _isExternalLoading = true;    
        }

        _instance = this;
        
        _loadingStartTime = 0f;

        _preloaderHUD = GetComponentInChildren<PreloaderHUD>();
    }

    void Start()
    {   
		Screen.sleepTimeout = -1; //Keep the screen awake
        RSNGUITools.SetActive(_preloaderHUD.gameObject, false);

		//play logo
		if (!_isLogoWasPlayed)
		{
			// Static flag, so the movie plays only on the first Start in the process even if
			// another Preloader is created.
			_isLogoWasPlayed = true;

            string logoFile = "logo.mp4";
            
            try
            {
                // Failures are caught and only logged, so loading continues without the movie.
                Handheld.PlayFullScreenMovie(logoFile, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
            }
            catch (Exception)
            {
                Debug.LogWarning("Can't play intro video");
            }
		}
		
        RSNGUITools.SetActive(_preloaderHUD.gameObject, true);
        UpdateLoadTime(0f);
        UpdateProgress(0f, "start loading ");

        if (!_isExternalLoading)
        {
            setupCamera(true);

            _loadingStartTime = Time.realtimeSinceStartup;
            
            StartCoroutine(FirstLoading());
        }
        else
        {
            // An external instance only hides its HUD and does not run FirstLoading.
            SetActivePreloader(false);
        }
    }

    public static Preloader Get
    {
        get
        {
            return _instance;
        }
    }

    public void SetActivePreloader(bool isActive)
    {
        if (_preloaderHUD == null)
        {
            return;
        }

        RSNGUITools.SetActive(_preloaderHUD.gameObject, isActive);
    }

    public void UpdateProgress(float progress)
    {
        UpdateProgress(progress, string.Empty);
    }

    public void UpdateSupportId(string supportId)
    {
        _preloaderHUD.supportId.text = "Support ID: " + supportId;
    }

    public void UpdateProgress(float progress, string textDescription)
    {
        if (_preloaderHUD == null)
        {
            return;
        }

        // Any progress update re-shows the HUD if it was hidden.
        if (!_preloaderHUD.gameObject.activeSelf)
        {
            SetActivePreloader(true);
        }
        
        _preloaderHUD.UpdateProgress(progress, textDescription);
    }

    public void UpdateLoadTime(float timeSec)
    {
        if (_preloaderHUD == null)
        {
            return;
        }

        if (!_preloaderHUD.gameObject.activeSelf)
        {
            SetActivePreloader(true);
        }
    }

    public void StartReloading()
    {
        setupCamera(true);
        
        UpdateLoadTime(0f);
        UpdateProgress(0f);
        
        _loadingStartTime = Time.realtimeSinceStartup;
        
        StartCoroutine(Reloading());
    }

    // for first
    private IEnumerator FirstLoading()
    {
		isLoading = true;

	    if (isForExternalLoading)
	    {
			CrashHandler.OnUnhandledExceptionAdditional = OnUnhandledException;

			float progressLoadLevel = 0f;

			_loadingStep = LoadingStep.OBB;
			// Retries LoadScene while the last attempt ended in failure; NOT_ANDROID_PLATFORM
			// returns without waiting and leaves isLoadFailed false, so non-Android runs go
			// straight on to scene loading.
			do
			{
				STATUS_OBB statusObb = LoaderObb.Get.LoadScene();

				if (statusObb == STATUS_OBB.NOT_EXTERNAL_STORAGE)
				{
					yield break;
				}

				if (statusObb == STATUS_OBB.START_SCENE_LOADING)
				{
					progressLoadLevel = 0.15f;

					while (!LoaderObb.Get.isLoadOk)
					{
						// Loader progress fills 0 to 0.15, e.g. 0.6 shows 0.09.
						UpdateProgress(LoaderObb.Get.progress * progressLoadLevel, "loading obb ");
						yield return null;
					}
				} 
			}
			while (LoaderObb.Get.isLoadFailed);

			yield return null;

			ThreadPriority backupPriority = Application.backgroundLoadingPriority;
			// Raised only while the scene loads and restored afterwards.
			Application.backgroundLoadingPriority = ThreadPriority.High;

			_loadingStep = LoadingStep.Scene;

			AsyncOperation async = Application.LoadLevelAsync(1);
			while (!async.isDone)
			{
				// Scene progress fills 0.15 to 0.3: async.progress 0.5 gives 0.15 + 0.5 × 0.15 =
				// 0.225. On non-Android the base stays 0, so it spans 0 to 0.3.
				UpdateProgress(progressLoadLevel + async.progress * (0.3f - progressLoadLevel), "loading scene ");
				yield return null;
			}

			Application.backgroundLoadingPriority = backupPriority;
	    }
	    else
	    {
			yield return null;
		}

        UpdateProgress(0.3f, "scene loaded ");

		_loadingStep = LoadingStep.Deploy;
        while (!loadingDeploy())
		{
			yield return null;
		}

		_loadingStep = LoadingStep.Storages;
		// loadingDeploy is checked again each frame, so storage progress waits whenever a deploy
		// update is reported; storages then fill 0.3 to 0.7.
		while (!loadingDeploy() || !initingStorage(0.3f, 0.4f))
		{
			yield return null;
		}

        UpdateProgress(0.7f, "storages loaded ");

		// Shows a warning window for these device model identifiers and then continues loading.
		if (GameInfo.Get.model == "iPhone3,1" || GameInfo.Get.model == "iPhone3,3" || GameInfo.Get.model == "iPod4,1" || GameInfo.Get.model == "iPad2,1" || GameInfo.Get.model == "iPad2,5" || GameInfo.Get.model == "iPad2,6" || GameInfo.Get.model == "iPad2,7")
		{
			InfoWindow.Show(InfoWindowParameters.modelNotGoodParameters);
		}
		
        int introLevel = SettingsStorage.Get.getInt(SETTING.INTRO_LEVEL);
        // Goes to the global map when the first story quest is done and either this is not the
        // first start or no intro level is set; otherwise starts a location.
        if ((!StorageManager.Get.isFirstStart || introLevel == 0) && player.PlayerQuest.Instance.IsFirstStoryQuestComplete())
        {
			_loadingStep = LoadingStep.Map;
			StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
            while (!MapLoadingInfo.loadingInfo.IsLoaded)
            {
                float progress = 0.7f + MapLoadingInfo.loadingInfo.ProgressValue * 0.3f;
                
                UpdateProgress(progress, "load global map ");

                yield return null;
            }                
        }
        else // load start quest level
        {
			_loadingStep = LoadingStep.Level;
			int firstQuestId = SettingsStorage.Get.getInt(SETTING.FIRST_STORY_QUEST_ID);
			int firstQuestLocationId = player.PlayerLocation.instance.GetLocationIdQuest(firstQuestId);
			// A positive INTRO_LEVEL is used directly; otherwise the level is looked up from the
			// first story quest's location.
			player.PlayerLocation.instance.StartLocation(introLevel > 0 ? introLevel : LocationsStorage.Get.getLocation(firstQuestLocationId).GetLevelIdByQuest(firstQuestId, firstQuestLocationId), 0);
            while (!RunLoadingInfo.loadingInfo.IsLoaded)
            {
                float progress = 0.7f + RunLoadingInfo.loadingInfo.ProgressValue * 0.3f;
                
                UpdateProgress(progress, "load start level with intro ");

                yield return null;
            }
        }

        UpdateProgress(1f, "game started ");

        yield return new WaitForSeconds(0.5f);

        setupCamera(false);

		// The external-loading object destroys its HUD and deactivates itself instead of just
		// hiding the HUD.
		if (isForExternalLoading)
		{
			Destroy(_preloaderHUD.gameObject);
			RSNGUITools.SetActive(gameObject, false);
		}
		else
		{
			SetActivePreloader(false);
		}
		
		_loadingStep = LoadingStep.End;

		// Clearing the hook means crashes after loading no longer trigger the log upload.
		CrashHandler.OnUnhandledExceptionAdditional = null;

		isLoading = false;
    }

    // for later starts
    private IEnumerator Reloading()
    {
		isLoading = true;

		// Later loads skip the expansion and scene steps; storages fill 0 to 0.7 and the map 0.7
		// to 1.
		while (!loadingDeploy() || !initingStorage(0f, 0.7f))
		{
			yield return null;
		}

		StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
        while (!MapLoadingInfo.loadingInfo.IsLoaded)
        {
            float progress = 0.7f + MapLoadingInfo.loadingInfo.ProgressValue * 0.3f;
            
            UpdateProgress(progress, "load global map ");

            yield return null;
        }

		UpdateProgress(1f);

		yield return new WaitForSeconds(1.5f);

		setupCamera(false);
		SetActivePreloader(false);

		isLoading = false;
    }

	private bool initingStorage(float startProgress, float allProgress)
	{
		// A count of -1 is treated as not ready.
		if (StorageManager.Get.totalStorageForLoadCount == -1)
		{
			return false;
		}
		
		// Each while body returns on its first pass, so these act as if-checks: the method reports
		// one frame's state and the callers' loops poll it again. Storage progress p maps to
		// startProgress + p × allProgress, e.g. 0.5 with (0.3, 0.4) gives 0.5.
		while (StorageManager.Get.loadedStorageCount < StorageManager.Get.totalStorageForLoadCount)
		{
			float progress = StorageManager.Get.loadingProgress;
			
			UpdateProgress(startProgress + progress * allProgress, "loading storages ");

            // The support ID label is refreshed once the current user has one.
            if (UserStorage.Get.currentUser != null && !string.IsNullOrEmpty(UserStorage.Get.currentUser.supportId))
            {
                UpdateSupportId(UserStorage.Get.currentUser.supportId);
            }

			return false;
		}
		
		while (!StorageManager.Get.storagesInited)
		{
			float progress = StorageManager.Get.loadingProgress;
			
			UpdateProgress(startProgress + progress * allProgress, "init data model ");
			
			return false;
		}

		return true;
	}

	private bool loadingDeploy()
	{
		// Any positive deploy progress means an update is running; the bar then shows that raw
		// value instead of the stage's range.
		if (DRNetworkClient.Get.updateDeployCurrentProgress > 0)
		{
			UpdateProgress(DRNetworkClient.Get.updateDeployCurrentProgress, "Update game data...");
			return false;
		}

		return true;
	}

    private void setupCamera(bool isSolid)
    {
        Camera cam = UICamera.mainCamera;

        if (cam == null)
        {
            return;
        }

        // Solid clearing while loading, depth-only clearing once loading is done.
        if (isSolid)
        {
            cam.clearFlags = CameraClearFlags.SolidColor;
        }
        else
        {
            cam.clearFlags = CameraClearFlags.Depth;
        }
    }

    private IEnumerator GrabAndSendSystemLogs()
    {
        // Set before any work so further exceptions during the upload do not start it again.
        _firstLogSended = true;
        Debug.LogWarning("GrabAndSendSystemLogs");
        DeviceLogGrabber.Initialize();
        string deviceLog = DeviceLogGrabber.GrabSystemLogs();
        Debug.LogWarning("device log length = " + deviceLog.Length);
        DeviceLogGrabber.Cleanup();
        // Grabs the log text and cleans up the grabber first, then waits for the upload coroutine
        // to finish.
        yield return StartCoroutine(DeviceLogGrabber.SendSystemLogs(DRNetworkClient.URL_DOMAIN, (int)_loadingStep, deviceLog));
    }

    private void OnUnhandledException()
    {
        if (_firstLogSended)
        {
            return;
        }

        StartCoroutine(GrabAndSendSystemLogs());
    }
}
