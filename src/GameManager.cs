/*
 * Scene-wide game controller kept as a static singleton. Awake stores the instance and finds the
 * GUI camera, map quad and level by scene name, and Start then brings up the screen, ticket,
 * shield, integration, network and reward subsystems. Each frame it samples the input axes, pumps
 * the network client and event manager, and turns an Escape key release into the matching back
 * action. Application focus, pause and quit are forwarded as engine events, and RestartGame clears
 * the storages and hands control to the preloader. It also picks a bitmap font set for the current
 * language and swaps UILabel fonts by size.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Holoville.HOTween;
using AssetBundles;

using evbenia;
using evbenia.network;

using global::engine.impl.repair_manager;

using player;
using engine.helpers;
using player.model;
using HSQuests = player.HiddenStones.HiddenStonesQuestsController;
using Random = UnityEngine.Random;

using evbenia.plugins;
using global::engine.streaming;
using utils;
using MinigamePresents.Engine;
using tutorial;


public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Dead-zone size for the axis flags below: an axis value must be larger than 0.1 in magnitude
	/// before isLeftAxis, isRightAxis, isUpAxis or isDownAxis becomes true.
	/// </summary>
	private const float XAxisThereshold = 0.1f, YAxisThereShold = 0.1f;
	public static float StrafeDelta = 1.2f;

	public GameObject levelHolder;

	public static bool needDebug;

	public static bool needShowTrickWindow = false;

	public static bool qteResult = false;
	public static bool qteStatus = false;

	public GameObject forBakeObject;
	public GameObject DamagePlane;
	public GameObject RagePlane;
	
	public bool retinaInterface;
	public float maxZoomMap	= 4f;
	public float minZoomMap	= 1.3f;
	public float defaultZoomMap	= 1.5f;
	public float EliteMOBScaleAdd		= 0.2f;
	public float PersecutorMOBScaleAdd	= 0.2f;
	
	public float RageDestroyObjectDistance		= 2f;
	public float RageDestroyEnemyDistance		= 10f;
	public float EagleDestroyObjectDistance		= 2f;
	public float EagleDestroyEnemyDistance		= 5f;
	
	public float SpeedForRage = 25f;
	public float InvulnerabilityFadeTime = 4f;
	
	public float SpeedForEagle = 10f;
	
	public bool showStoryLocationAtStart = true;
	public string StartTitle;
	public string StartText;
	public GameObject progressScreen;
	public float RoofHouseBlackPlaneDelay;
	public TrickSetup trickSetup;
	public GameObject CinematicFx;

	private Camera				_guiCamera;
	public  Camera				guiCamera
	{
		get { return _guiCamera;   }
	}
	
	private GameObject			_globalMapQuad;
	public  GameObject			globalMapQuad
	{
		get { return _globalMapQuad;   }
	}
	
	private GameObject			_level;
	public  GameObject			Level
	{
		get { return  _level;  }
	}
	
	public GameObject Pool { get; set; }
	
	public BitmapFontSetting[] fontSettings;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Get returns null before this object wakes and
	/// after it is destroyed.
	/// </summary>
	private static GameManager _instance;
	public static GameManager Get
	{
		get { return _instance; }	
	}
	
	private void Awake()
	{
		// The instance is stored first, so the initialisers that follow can already reach
		// GameManager.Get.
		_instance = this;
		// Seeds Unity's random generator with only the low 16 bits of the current tick count, so
		// the seed is always between 0 and 65535.
		Random.seed = ((int)(DateTime.Now.Ticks & 0x0000FFFF));
		Application.targetFrameRate = 30;
		
		PlayerDialogs.Init();
		DropAndDialogsProxy.Init();
		HOTween.Init(true, false, false);
		
		// Needs an active object named GUICamera with a Camera component; Find returns null
		// otherwise, and the GetComponent call then throws.
		_guiCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		_globalMapQuad = GameObject.Find("GlobalMapQuad");
		_level  = GameObject.Find("Level");
		
		LightmapHelper.Initialize();
		LightmapHelper.ClearLightmaps();
		
		Resources.UnloadUnusedAssets();
	}
	
	bool _tokenSent;
	
	private void Start()
	{
		// Caps the time step of a single frame at 0.08 seconds, so a long stall advances game time
		// by at most 0.08 s in that frame.
		Time.maximumDeltaTime = 0.08f;
		Time.timeScale = 1f;
		
		evbenia.threading.Loom.Initialize();
		ScreenManager.Get.Initialize();
		TicketManager.Get.Init();
		PlayerShields.Init();
		IntegrationsManager.Get.Init();
		DRNetworkClient.Get.start();
		
		SocialRewardManager.Get.Init();

		if (forBakeObject != null) {
			Destroy(forBakeObject);
		}

		SetupMusic();
	}
	
	public void ShowExitPrompt()
	{
		InfoWindowParameters.exitFromApp.isNeedCancelCallbackOnHide = true;
		InfoWindowParameters.exitFromApp.callBack = ExitApplication;
		InfoWindowParameters.exitFromApp.cancelCallBack = CloseExitInfoWindow;
		InfoWindow.Show(InfoWindowParameters.exitFromApp);
	}
	
	private void Update()
	{
		UpdateInputAxes();
		
		NetworkClient.Get.Update();
		EventManager.Get.update();
		
		// Reacts to key release, so holding Escape down triggers OnEscape only once.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnEscape();
		}
	}
	
	/// <summary>
	/// Guards run in order: a GI hide consumes the press, and loading, a playing cutscene, a shown
	/// tutorial, and arena, location or PVP loading all swallow it. Only after these does it choose
	/// between the exit prompt, the pause window, the exit-from-run confirmation and closing the
	/// active window.
	/// </summary>
	void OnEscape()
	{
		if (GICenter.HideGI()) {
			return;
		}

		if (Preloader.isLoading)
			return;

		if (CutScenesPlayer.Get.IsPlay)
			return;

		if (ScreenManager.Get.tutorial.IsShow())
			return;
		
		//если загружается арена, не даем выйти на главное меню
		if((EnterLocationHUD.Get != null) && 
		   ((EnterLocationHUD.Get.State == EnterLocationHUD.EnterLocationStates.LOAD) ||
		    (EnterLocationHUD.Get.State == EnterLocationHUD.EnterLocationStates.LOAD_END) ||
		    EnterLocationHUD.Get.NpcIsShown()))
		{
			// While an arena is loading in run mode, any active window other than the pause window
			// is hidden; the pause window stays open.
			if(ScreenManager.Get.isRunMode)
			{
				if(RunWndPauseBuy.Get == WindowManager.Get.activeWindow)
					return;

				WindowManager.Get.HideActiveWindow();
			}
			// блокируем выход также на Locking Screen 
			return;
		}
		
		//если загружается локация, не даем выйти на главное меню
		if(ExitLocationHUD.Get != null) {
			return;
		}
		
		//если загружается PVP арена, не даем выйти на главное меню
		if((EnterPVPWindow.Get != null) && EnterPVPWindow.Get.IsLoadingState()) {
			return;
		}
		
		// The exit-game prompt appears only when no window is open, outside run mode and outside
		// the tutorial.
		if (WindowManager.Get.activeWindow == null &&
			!ScreenManager.Get.isRunMode && !ScreenManager.Get.tutorial.IsShow())
		{
			ShowExitPrompt();
		}
		else if (RunWndPauseBuy.Get == null && ScreenManager.Get.isRunMode) 
		{
			RunWndPauseBuy.Show(false, true, true, false);
		}
		else if (RunWndPauseBuy.Get != null && ScreenManager.Get.isRunMode && (InfoWindow.Get == null))
		{
			GameManager gm      = GameManager.Get;
			
			MazeGenerator maze  = gm.GetComponent<MazeGenerator>();
			
			bool isTutorial = false;
			
			if (maze)
			{
				// Levels 401 and 408 count as tutorial; there Escape closes the active window
				// instead of asking to leave the run.
				isTutorial = maze.GetLastLevelId == 401 || maze.GetLastLevelId == 408;
			}
			
			if (!isTutorial)
			{
				InfoWindowParameters.exitFromRun.isNeedCancelCallbackOnHide = true;
				InfoWindowParameters.exitFromRun.callBack = ExitFromRun;
				InfoWindowParameters.exitFromRun.cancelCallBack = null;
				InfoWindow.Show(InfoWindowParameters.exitFromRun);
			}
			else
			{
				WindowManager.Get.HideActiveWindow();
			}
		}
		else
		{
			WindowManager.Get.HideActiveWindow();	
		}
		
	}
	
	private void OnDestroy()
	{
		NetworkClient.Get.stop();
		StorageManager.Get.release();
		SharedSettings.Get.SaveData();
		Resources.UnloadUnusedAssets();
		_instance = null;
	}
	
	private void SetupMusic()
	{
		AudioManager.CurrentSettingId = -1;
	}

	/// <summary>
	/// Restarts the game.
	/// </summary>
	/// <param name="isResetGame">passed to the writable storages when they are cleared.</param>
	public void RestartGame(bool isResetGame = false)
	{
		// Skill updates are stopped before any storage is cleared.
		PlayerSkills.Get.StopUpdate();
		IStorageWriter writer = StorageManager.Get.GetStorageWriter(StorageType.ST_GLOBAL);
		List<AbstractStorage> storages = StorageManager.Get.Storages;
		
		// Writable storages are cleared between Begin and Commit of the global writer, with
		// isResetGame passed through. Read-only ones are cleared afterwards with true, whatever
		// isResetGame is.
		writer.Begin();
		for (int i = 0; i < storages.Count; ++i)
		{
			if (storages[i].IsWritable())
			{
				storages[i].Clear(isResetGame);
			}
		}
		writer.Commit();
		for (int i = 0; i < storages.Count; ++i)
		{
			if (!storages[i].IsWritable())
			{
				storages[i].Clear(true);
			}
		}

			// Windows and screens are hidden only after every storage is cleared, and then the
			// storages are reloaded and the preloader restarts.
			WindowManager.Get.HideActiveWindow();
			ScreenManager.Get.HideActiveScreen();
			StorageManager.Get.LoadStorages();
			Preloader.Get.StartReloading();

	}
	
	/// <summary>
	/// One EventData object is shared by the focus and pause callbacks; each call overwrites its
	/// Data before firing.
	/// </summary>
	private EventData _eventFocusChangedData = new EventData(null);
	
	private void OnApplicationFocus(bool focusStatus)
	{
		_eventFocusChangedData.Data = focusStatus;
		EventManager.Get.FireEvent(EngineEvent.APP_CHANGED_FOCUS, _eventFocusChangedData);
		
		EventManager.Get.CommitSyncEvents();
	}
	private void OnApplicationPause(bool pauseStatus)
	{
		_eventFocusChangedData.Data = pauseStatus;
		EventManager.Get.FireEvent(EngineEvent.APP_CHANGED_PAUSE_STATUS, 
			                           			_eventFocusChangedData);
		
		EventManager.Get.CommitSyncEvents();
	}
	private void OnApplicationQuit()
	{
		EventManager.Get.FireEvent(EngineEvent.APP_QUIT_INITIATE);
		
		EventManager.Get.CommitSyncEvents();
	}
	
	
	private void ExitApplication (object obj)
	{
		Application.Quit();
	}
	
	private void CloseExitInfoWindow(object obj)
	{
		// Cancelling the exit prompt hides the pause window after a delay only when that window is
		// open, not already hiding, and a cutscene is playing.
		if (RunWndPauseBuy.Get != null && !RunWndPauseBuy.Get.IsHiding && CutScenesPlayer.Get.IsPlay)
		{
			StartCoroutine(RunWndPauseBuy.Get.HideDelay());
		}
	}
	
	private void ExitFromRun(object obj)
	{
		if (InfoWindow.Get != null)
		{
			InfoWindow.Get.Hide();
		}
		if (RunWndPauseBuy.Get != null)
		{
			RunWndPauseBuy.Get.OnExitClick();
		}
	}
	
	/// <summary>
	/// Non-numeric messages are ignored; for example, "150" adds 150 game money, passing false as
	/// the second argument.
	/// </summary>
	public void AddCoins(string message)
	{
		int coins;
		if (int.TryParse(message, out coins))
		{
			player.PlayerMoney.Get.AddGameMoney(coins, false);
		}
	}
	
	public void AddGems(string message)
	{
		int gems;
		if (int.TryParse(message, out gems))
		{
			player.PlayerMoney.Get.AddRealMoney(gems, false);
		}
	}
	
	/// <summary>
	/// Scans settings in array order and returns the first one whose langCodes contains the current
	/// GameInfo lang; returns null if none matches.
	/// </summary>
	public BitmapFontSetting GetCurrentFontSetting()
	{
		string lang = GameInfo.Get.lang;
		for (int i = 0; i < fontSettings.Length; ++i)
		{
			for (int j = 0; j < fontSettings[i].langCodes.Length; ++j)
			{
				if (fontSettings[i].langCodes[j] == lang)
				{
					return fontSettings[i];
				}
			}
		}
		return null;
	}
	
	public void SwitchFonts (GameObject window)
	{
		UILabel[] childs = window.GetComponentsInChildren<UILabel>(true);
		BitmapFontSetting setting = GameManager.Get.GetCurrentFontSetting();
		if (setting == null)
		{
			return;	
		}
		
		// A setting with firstborne set leaves every label's font unchanged.
		if(setting.firstborne)
			return;
		
		// Picks the font by upper bound: sizes below 8 get font8, 8 to 15 get font16, 16 to 31 get
		// font32, and 32 or more get font64. For example, size 16 gets font32.
		for (int i = 0; i < childs.Length; ++i) {
			if (childs [i].fontSize < 8) {
				childs [i].bitmapFont = setting.font8;	
			} 
			else if (childs [i].fontSize < 16) {
				childs [i].bitmapFont = setting.font16;	
			} 
			else if (childs [i].fontSize < 32) {
				childs [i].bitmapFont = setting.font32;	
			} 
			else {
				childs [i].bitmapFont = setting.font64;	
			}
		}
	}

	#region JOYSTICK SUPPORT

	private float _xAxisValue, _yAxisValue;
	public float XAxisValue
	{
		get { return _xAxisValue; }
	}

	/// <summary>
	/// For example, -0.05 makes neither side flag true, while -0.2 makes isLeftAxis true.
	/// </summary>
	public bool isLeftAxis
	{
		get { return _xAxisValue < -XAxisThereshold; }
	}

	public bool isRightAxis
	{
		get { return _xAxisValue > XAxisThereshold; }
	}

	public float YAxisValue
	{
		get { return _yAxisValue; }
	}

	public bool isUpAxis
	{
		get { return _yAxisValue > YAxisThereShold; }
	}

	public bool isDownAxis
	{
		get { return _yAxisValue < -YAxisThereShold; }
	}

	/// <summary>
	/// Sampled at the start of GameManager's Update; the values hold until the next frame's sample.
	/// </summary>
	private void UpdateInputAxes()
	{
		_xAxisValue = Input.GetAxis("Horizontal");
		_yAxisValue = Input.GetAxis("Vertical");
	}

	#endregion
}
