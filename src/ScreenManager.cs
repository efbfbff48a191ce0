/*
 * Keeps one ScreenManager reachable through Get, which finds one in the scene or makes a new
 * GameObject for it. Initialize runs once and fills each shared UI piece not set in the inspector
 * with a bare object under uiRoot, then hides them all. ShowScreen swaps screens: the old screen
 * is cleared from the field before its Shutdown, the new one is initialized, and SCREEN_SWITCHED
 * fires. The mode properties read only the type of the active screen.
 */
using UnityEngine;
using evbenia;
using evbenia.plugins;

/// <summary>
/// Owns the active screen (the global map or a run) and the UI pieces shared by every window:
/// the fader, the tutorial, the selection frame and the planes over the run. LoadUI instantiates
/// a UI prefab from Resources ("UI/tablet/Name", or "UI/phone/Name@phone" on phones), inactive,
/// under the UI root.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	private const string UI_FOLDER_TABLET = "UI/tablet/";
	private const string UI_FOLDER_PHONE = "UI/phone/";
	private const string PHONE_SUFFIX = "@phone";

	/// <summary>
	/// When unset, Initialize takes the GUICamera object's transform, or this object's own.
	/// </summary>
	public Transform uiRoot;

	public ScreenFader fader;

	public GICenterFader giCenterFader;

	public TutorialHUD tutorial;

	public GameObject selectionFrame;

	public UIPanel selectionPanel;

	public SampleSprite damagePlane;

	public SampleSprite ragePlane;

	public GameObject inputBlocker;

	/// <summary>
	/// Null while no screen is shown, including during the old screen's Shutdown.
	/// </summary>
	private BaseScreen _activeScreen;

	private bool _initialized;

	private static ScreenManager _instance;

	/// <summary>
	/// Searches the scene first and creates a new object only when none exists; Unity's null check
	/// also treats a destroyed instance as missing.
	/// </summary>
	public static ScreenManager Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ScreenManager)) as ScreenManager;

				if (_instance == null)
				{
					_instance = new GameObject("ScreenManager").AddComponent<ScreenManager>();
				}
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// The first instance to wake up stays registered; later ones do not replace it.
		if (_instance == null)
		{
			_instance = this;
		}
	}

	private void OnDestroy()
	{
		// Clears the static only for the registered instance, so the next Get searches again.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void Initialize()
	{
		// Repeated calls return here, so no second set of parts is created.
		if (_initialized)
		{
			return;
		}

		// Set before the work, so if a step below throws, later calls still return early.
		_initialized = true;

		if (uiRoot == null)
		{
			// GameObject.Find only finds an active object with that exact name.
			GameObject guiCamera = GameObject.Find("GUICamera");
			uiRoot = guiCamera != null ? guiCamera.transform : transform;
		}

		if (fader == null)
		{
			fader = CreatePart<ScreenFader>("Fader");
			// A fader created here gets a plain UIWidget; one set in the inspector keeps its own.
			fader.fader = fader.gameObject.AddComponent<UIWidget>();
		}
		// Both kinds of fader get a UIPanel if they lack one.
		if (fader.GetComponent<UIPanel>() == null)
		{
			fader.gameObject.AddComponent<UIPanel>();
		}
		fader.Hide();

		if (giCenterFader == null)
		{
			giCenterFader = CreatePart<GICenterFader>("GICenterFader");
		}

		if (tutorial == null)
		{
			// The prefab is tried first; when it is missing or has no TutorialHUD, a bare
			// TutorialHUD is created.
			GameObject tutorialGO = LoadUI("TutorialHUD");
			tutorial = tutorialGO != null ? tutorialGO.GetComponent<TutorialHUD>() : null;

			if (tutorial == null)
			{
				tutorial = CreatePart<TutorialHUD>("TutorialHUD");
			}
		}
		if (tutorial.GetComponent<UIPanel>() == null)
		{
			tutorial.gameObject.AddComponent<UIPanel>();
		}
		RSNGUITools.SetActive(tutorial.gameObject, false);

		if (selectionFrame == null)
		{
			selectionFrame = new GameObject("SelectionFrame");
			selectionFrame.transform.parent = uiRoot;
		}
		RSNGUITools.SetActive(selectionFrame, false);

		if (damagePlane == null)
		{
			damagePlane = CreatePart<SampleSprite>("DamagePlane");
		}
		damagePlane.gameObject.SetActive(false);

		if (ragePlane == null)
		{
			ragePlane = CreatePart<SampleSprite>("RagePlane");
		}
		ragePlane.gameObject.SetActive(false);
	}

	/// <summary>
	/// Needs uiRoot set first; zero position and unit scale make the part line up with the UI root.
	/// </summary>
	private T CreatePart<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = uiRoot;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<T>();
	}

	public GameObject LoadUI(string name)
	{
		// On a mobile device "Settings" becomes "UI/phone/Settings@phone"; otherwise
		// "UI/tablet/Settings".
		string path = DeviceInfo.Get.IsMobile ? UI_FOLDER_PHONE + name + PHONE_SUFFIX : UI_FOLDER_TABLET + name;

		GameObject prefab = Resources.Load(path) as GameObject;

		// Callers get null after a missing prefab and must check for it.
		if (prefab == null)
		{
			Debug.LogError("ScreenManager|LoadUI: no prefab " + path);
			return null;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		// Renaming removes the "(Clone)" suffix Instantiate adds, so the object carries the bare
		// name.
		go.name = name;

		// Without a UI root the object stays at the scene root, and the position and scale below
		// are then world values.
		if (uiRoot != null)
		{
			go.transform.parent = uiRoot;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		// Left inactive; the caller decides when to show it.
		go.SetActive(false);

		return go;
	}

	public BaseScreen activeScreen
	{
		get { return _activeScreen; }
	}

	public bool isRunMode
	{
		get { return _activeScreen is RunModeScreen; }
	}

	public bool isGlobalMapMode
	{
		get { return _activeScreen is GlobalMapScreen; }
	}

	public GlobalMapScreen globalMapScreen
	{
		get { return _activeScreen as GlobalMapScreen; }
	}

	public RunModeScreen runModeScreen
	{
		get { return _activeScreen as RunModeScreen; }
	}

	public Camera nguiCamera
	{
		get
		{
			// The GameManager's GUI camera comes first; UICamera.mainCamera is the fallback.
			if (GameManager.Get != null && GameManager.Get.guiCamera != null)
			{
				return GameManager.Get.guiCamera;
			}
			return UICamera.mainCamera;
		}
	}

	public Vector3 RootScale
	{
		get { return uiRoot != null ? uiRoot.localScale : Vector3.one; }
	}

	/// <summary>
	/// Shuts the active screen down, then initializes the new one.
	/// </summary>
	public void ShowScreen(BaseScreen screen)
	{
		// ShowScreen(null) just hides the current screen and still fires the event.
		HideActiveScreen();

		_activeScreen = screen;

		if (_activeScreen != null)
		{
			_activeScreen.Initialize();
		}

		EventManager.Get.FireEvent(EngineEvent.SCREEN_SWITCHED);
	}

	public void HideActiveScreen()
	{
		if (_activeScreen == null)
		{
			return;
		}

		BaseScreen screen = _activeScreen;
		// Clearing the field before Shutdown makes a nested HideActiveScreen call return at once,
		// so the screen is not shut down twice.
		_activeScreen = null;
		screen.Shutdown();
	}

	/// <summary>
	/// visible: the screen under the windows can be seen; notActiveVisible: the shown windows under
	/// the active one stay drawn (and dimmed by the fader).
	/// </summary>
	public void SetVisibleInvisibleStuff(bool visible, bool notActiveVisible)
	{
		// The map is switched only when the global map screen and its map both exist.
		if (globalMapScreen != null && globalMapScreen.GlobalMap != null)
		{
			globalMapScreen.SetGlobalMapActive(visible);
		}

		// Windows under the active one stay drawn when either flag is true: visible false with
		// notActiveVisible true hides the map but keeps those windows.
		WindowManager.Get.SetVisibleNotActiveStuff(visible || notActiveVisible);
	}

	public void BlockedMouseOfTouch(bool blocked)
	{
		// Does nothing when no blocker is assigned.
		if (inputBlocker != null)
		{
			RSNGUITools.SetActive(inputBlocker, blocked);
		}
	}

	public void SetSelectionFrameDepth(int depth)
	{
		if (selectionPanel != null)
		{
			selectionPanel.depth = depth;
		}
	}

	public void SetEnableArrowsSelectionFrame(bool left, bool top, bool right, bool down)
	{
		// A frame object without a SelectionFrame component, like the bare one Initialize creates,
		// is left as it is.
		SelectionFrame frame = selectionFrame != null ? selectionFrame.GetComponent<SelectionFrame>() : null;

		if (frame != null)
		{
			frame.SetEnabledArrows(left, top, right, down);
		}
	}

	public void HideFrameSelection()
	{
		RSNGUITools.SetActive(selectionFrame, false);
	}
}
