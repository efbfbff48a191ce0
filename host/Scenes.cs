using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The two scenes of the game, built the way Unity would load them from the scene files: the
	/// objects the code finds by name or through a singleton set in Awake, with their scripts.
	/// </summary>
	public static class Scenes
	{
		public static void Register()
		{
			EngineLoop.RegisterScene(0, "Preloader", BuildPreloaderScene);
			EngineLoop.RegisterScene(1, "Main", BuildMainScene);
			Prefabs.Register();
		}

		/// <summary>
		/// Scene 0: the preloader with its HUD and the UI camera.
		/// </summary>
		private static void BuildPreloaderScene()
		{
			Make("UICamera", null, "Camera", "UICamera");
			GameObject preloader = Make("Preloader", null);
			Make("PreloaderHUD", preloader.transform, "PreloaderHUD");
			Component script = Add(preloader, "Preloader");
			Set(script, "isForExternalLoading", true);
		}

		/// <summary>
		/// Scene 1: the game manager with the maze generator and the gesture recogniser, the GUI
		/// camera, the map quad, the level holder, the camera rig and the scene-wide managers.
		/// </summary>
		private static void BuildMainScene()
		{
			GameObject guiCamera = Make("GUICamera", null, "Camera", "UICamera", "GUICameraResolution");
			Make("GlobalMapQuad", null);
			GameObject level = Make("Level", null);

			// the scene's own preloader: it stays hidden at the first start and shows when the
			// game restarts
			GameObject preloader = Make("Preloader", null);
			Make("PreloaderHUD", preloader.transform, "PreloaderHUD");
			Add(preloader, "Preloader");

			GameObject rig = Make("CameraRig", null, "CameraController", "EnvironmentPlayer", "AudioListener");
			rig.GetComponent<EnvironmentPlayer>().TracksToPlay = new AudioClip[] { Track("Environment1"), Track("Environment2") };
			rig.GetComponent<CameraController>().arrow.gameObject.AddComponent<MeshRenderer>();
			rig.GetComponent<CameraController>().blackPlane.AddComponent<MeshRenderer>();
			GameObject mainCamera = Make("Camera", rig.GetComponent<CameraController>().cameraDummy.transform, "Camera", "AudioListener");
			mainCamera.tag = "MainCamera";
			Registered(mainCamera, "Shuffle", "TurnRight", "TurnLeft", "SkipTrick", "NoMana", "Man_Trick_perfect", "Man_Trick_good", "Man_Trick_excellent", "BonusGet");

			// The tutorial overlay is not in the scene: ScreenManager loads its prefab.
			ScreenManager screens = Make("ScreenManager", guiCamera.transform, "ScreenManager").GetComponent<ScreenManager>();
			UnityEngine.Object.DestroyImmediate(screens.tutorial.gameObject);
			screens.tutorial = null;
			GameObject audio = Make("AudioManager", null);
			AudioManager audioManager = audio.AddComponent<AudioManager>();
			audioManager.AudioSettingIdList = new AudioSettingId[] { Music("Setting1Music", 1) };
			audioManager.MenuMusic = Music("MenuMusic", 0);
			audioManager.RageMusic = Music("RageMusic", -1);
			Registered(Make("InterfaceAudio", null), "ButtonClick", "TabClick", "TakeOf", "BuySound", "GetEnergy", "ShowLoot", "MainMenuAmbient",
				"MapZoomIn", "MapZoomOut", "LocationClick", "EnterLocationWindowOpen", "EnterLocationWindowScroll", "EnterLocationNPCShown",
				"PauseCounter", "PauseCounterRun", "Dialog2DNextReplica", "ExitLocationOpen", "ExitLocationYouLose", "ExitLocationChest",
				"ExitLocationMedalShow", "ExitLocationMedalFly", "Reword_Male_Gold", "Reward_Male_Silver", "Reword_Male_Bronze", "GetClothes", "GetJewelry",
				"GetWeapon");
			AnimationManager animations = Make("AnimationManager", null, "AnimationManager").GetComponent<AnimationManager>();
			animations.cinematicEnableNames = new[] { Trick("jump_over"), Trick("spin"), Trick("regen"), Trick("rage_attack") };
			animations.cinematicNames = new[] { string.Empty, "Cinematic.spin", "Cinematic.regen", "Cinematic.rage_attack" };
			CutSceneHUD cutSceneHud = Make("CutScenesPlayer", null, "CutScenesPlayer").GetComponent<CutScenesPlayer>().hud;
			cutSceneHud.skipLabel.transform.parent = cutSceneHud.skipButton.transform;
			cutSceneHud.skipButton.onClick.Add(new EventDelegate(cutSceneHud, "OnSkipButtonClicked"));
			Make("EffectsManager", null, "EffectsManager", "EffectHolder");

			GameObject manager = new GameObject("GameManager");
			manager.SetActive(false);
			Component gameManager = Add(manager, "GameManager");
			Set(gameManager, "levelHolder", level);
			Set(gameManager, "trickSetup", new TrickSetup());
			Add(manager, "MazeGenerator");
			Component gestures = Add(manager, "GestureRecognizer");
			Set(gestures, "gestureSet", new GestureSet());
			Add(manager, "MissionsManager");
			Set(gameManager, "fontSettings", new[] { Fonts(manager, "en", true), Fonts(manager, "ru", false) });
			EngineLoop.FillSerializedFields(manager);
			manager.SetActive(true);
		}

		/// <summary>
		/// A trick the player has open from the start, named by its cinematic (the trick's code).
		/// </summary>
		private static AnimationManager.CinematicEnableName Trick(string name)
		{
			AnimationManager.CinematicEnableName trick = new AnimationManager.CinematicEnableName();
			trick.Name = name;
			return trick;
		}

		/// <summary>
		/// The bitmap fonts of a language, by size; firstborne keeps the fonts the windows were
		/// made with.
		/// </summary>
		private static BitmapFontSetting Fonts(GameObject manager, string lang, bool firstborne)
		{
			GameObject go = Make("Fonts_" + lang, manager.transform, "BitmapFontSetting");
			BitmapFontSetting setting = go.GetComponent<BitmapFontSetting>();
			setting.langCodes = new[] { lang };
			setting.firstborne = firstborne;
			setting.font8 = Make("Font8_" + lang, go.transform, "UIFont").GetComponent<UIFont>();
			setting.font16 = Make("Font16_" + lang, go.transform, "UIFont").GetComponent<UIFont>();
			setting.font32 = Make("Font32_" + lang, go.transform, "UIFont").GetComponent<UIFont>();
			setting.font64 = Make("Font64_" + lang, go.transform, "UIFont").GetComponent<UIFont>();
			return setting;
		}

		/// <summary>
		/// An object whose sounds the audio manager plays by the object's name and the sound's
		/// ("InterfaceAudioButtonClick").
		/// </summary>
		private static void Registered(GameObject go, params string[] names)
		{
			go.AddComponent<AudioPointer>().isNeedRegisterInAudioManager = true;
			Prefabs.SoundNames(go, names);
		}

		/// <summary>
		/// A blank track of a minute.
		/// </summary>
		private static AudioClip Track(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = 60f;
			return clip;
		}

		/// <summary>
		/// A music setting of the audio manager: a placeholder prefab with its track list.
		/// </summary>
		private static AudioSettingId Music(string name, int settingId)
		{
			string path = "Audio/" + name;
			Resources.RegisterPrefab(path, typeof(AudioSource), typeof(AudioList));
			Resources.RegisterPrefab(path, MusicSetup);
			AudioSettingId setting = new AudioSettingId();
			setting.SettingId = settingId;
			setting.Prefab = Resources.Load(path) as GameObject;
			return setting;
		}

		/// <summary>
		/// A music track list loops and follows the music setting.
		/// </summary>
		private static void MusicSetup(GameObject prefab)
		{
			prefab.GetComponent<AudioSource>().loop = true;
			prefab.GetComponent<AudioList>().isMusic = true;
		}

		/// <summary>
		/// A scene object with the named scripts, its empty reference fields filled as a scene file
		/// would fill them.
		/// </summary>
		public static GameObject Make(string name, Transform parent, params string[] scripts)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			foreach (string script in scripts)
			{
				Add(go, script);
			}
			EngineLoop.FillSerializedFields(go);
			go.SetActive(true);
			return go;
		}

		public static Component Add(GameObject go, string script)
		{
			Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + script)
				?? typeof(UICamera).Assembly.GetType(script)
				?? GameHost.ScriptType(script);
			return go.AddComponent(type);
		}

		public static void Set(Component script, string field, object value)
		{
			FieldInfo info = script.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			info.SetValue(script, value);
		}
	}
}
