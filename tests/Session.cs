using System;
using System.IO;
using evbenia;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The game booted the way the host boots it, in a fresh player folder, driven with the host's
	/// commands. Use inside Isolated.Run.
	/// </summary>
	public sealed class Session : IDisposable
	{
		public readonly string DataPath;

		public Session() : this(NewDataPath())
		{
		}

		public static string NewDataPath()
		{
			return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// A first start of the player in that folder that closes the first story quest, as
		/// finishing the intro level does.
		/// </summary>
		public static void FinishIntro(string dataPath)
		{
			using (Session game = new Session(dataPath))
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				player.PlayerQuest.Instance.FinalUserQuest(SettingsStorage.Get.getInt(SETTING.FIRST_STORY_QUEST_ID));
			}
		}

		/// <summary>
		/// Runs until loading is over and the global map is the screen.
		/// </summary>
		public void WaitForMap()
		{
			WaitFor(() => ScreenManager.Get != null && ScreenManager.Get.activeScreen is GlobalMapScreen && !Preloader.isLoading);
		}

		/// <summary>
		/// A later start of the player whose folder that is.
		/// </summary>
		public Session(string dataPath)
		{
			DataPath = dataPath;
			GameHost.Speed = 20f;
			GameHost.Boot(DataPath);
		}

		public GameServer Server
		{
			get { return GameHost.Server; }
		}

		public void Dispose()
		{
			GameHost.Shutdown();
		}

		public void Run(string command)
		{
			Commands.Run(command);
		}

		public void Frames(int count)
		{
			GameHost.RunFrames(count);
		}

		public void WaitFor(Func<bool> condition, int maxFrames = 3000)
		{
			Assert.True(GameHost.RunUntil(condition, maxFrames), "the game did not get there in " + maxFrames + " frames");
		}

		public string Screen()
		{
			return Commands.Screen();
		}

		/// <summary>
		/// A first start: the intro's cut scene skipped, the run's HUD up.
		/// </summary>
		public void StartIntroRun()
		{
			WaitFor(() => Screen().Contains("skipButton/skipLabel: \"Skip\""));
			Run("click Skip");
			WaitFor(() => !CutScenesPlayer.Get.IsPlay && RunModeScreen.runHUD.activeSelf);
		}

		/// <summary>
		/// Runs until the runner stands in a built level and returns it.
		/// </summary>
		public PlayerMotor StartRun()
		{
			WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy
				&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading
				&& InitMaze.LastInitMaze != null);
			return PlayerMotor.Get.GetComponent<PlayerMotor>();
		}

		/// <summary>
		/// The runner's contact with a trigger (the contact the engine stand-in does not make).
		/// </summary>
		public static void Touch(Component trigger, PlayerMotor runner, string message = "OnTriggerEnter")
		{
			trigger.gameObject.SendMessage(message, runner.GetComponent<CharacterController>());
		}

		/// <summary>
		/// The game's coin (10 score points) at the runner, taken by its magnet.
		/// </summary>
		public void TakeCoin()
		{
			GameObject container = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Cash"));
			container.transform.parent = GameManager.Get.Level.transform;
			container.transform.position = PlayerMotor.Get.transform.position + Vector3.up * 0.5f;
			container.GetComponentInChildren<ScoreItem>().ForcedObjectId = UniversalBonusWave.COIN_ID;
			WaitFor(() => container == null || !container.activeSelf, 30);
		}

		/// <summary>
		/// The trick cinematic's exit animation plays and the animator leaves it (the transition
		/// the controller would start at its end): the cinematic ends.
		/// </summary>
		public void PlayExit(CinematicManager cinematic, string animation)
		{
			WaitFor(() => cinematic.ExitAfterAnimation == animation, 100);
			cinematic.PlayerAnimator.Play("spin." + animation);
			cinematic.PlayerAnimator.CrossFade("Run", 0.2f);
			WaitFor(() => !cinematic.isStarted, 100);
		}

		/// <summary>
		/// The pooled trick in front of the runner as a trap places it: the zone, its cinematic and
		/// the burning track beside it.
		/// </summary>
		public CinematicScoreGestureActivator PlaceTrick()
		{
			GameObject enemy = new GameObject("TrickEnemy");
			enemy.transform.parent = GameManager.Get.Level.transform;
			enemy.transform.position = PlayerMotor.Get.transform.position + PlayerMotor.Get.transform.forward * 5f;
			MazeObj obj = new MazeObj(null, "TrickEnemy", enemy.transform.position, 0);
			obj.AbilityIds = new System.Collections.Generic.List<int> { 1, 3 };
			enemy.AddComponent<MazeObjTracker>().MObj = obj;
			GameObject trick = LevelResourcePool.GetItemPrefabByType(PrefabStorage.Get.GetPrefabByName("UniversalTrick").Id.ToString(), null);
			trick.transform.parent = enemy.transform;
			trick.transform.localPosition = Vector3.zero;
			trick.SetActive(true);
			LevelResourcePool.ActivateMessage(trick);
			GameObject zone = trick.transform.FindChild("TrickActivator").gameObject;
			Frames(2);
			return zone.GetComponent<CinematicScoreGestureActivator>();
		}

		/// <summary>
		/// The map's tutorials done, once the camera has flown to where the first one points: while
		/// one shows, the map's buttons are hidden.
		/// </summary>
		public void FinishTutorials()
		{
			WaitFor(() => !GlobalMap.Get.mapCameraController.IsZooming, 300);
			while (ScreenManager.Get.tutorial.IsShow())
			{
				ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
				Frames(2);
			}
		}

		/// <summary>
		/// Opens the player's own home from the map, its tutorial done, with that much more gold.
		/// </summary>
		public void OpenHome(int gold)
		{
			FinishTutorials();
			UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
			player.PlayerMoney.Get.AddGameMoney(gold, false);
			Run("click BtnHome");
			WaitFor(() => HomeWindow.Get != null && PlayerHouseNetwork.Get.IsAtualUserHouse);
		}

		/// <summary>
		/// From the map, Play in the Forest without the trick the enter window offers: the pre-run
		/// shop.
		/// </summary>
		public void OpenPreRunShop()
		{
			Run("click Locations/Location_1/BtnEnter");
			WaitFor(() => EnterLocationHUD.Get != null, 60);
			Run("click backgroundTouchCatcher");
			Run("click BtnPlay");
			WaitFor(() => InfoWindow.Get != null || RunWndPauseBuy.Get != null, 300);
			if (InfoWindow.Get != null)
			{
				Run("click BtnRight");
			}
			WaitFor(() => RunWndPauseBuy.Get != null, 600);
		}

		/// <summary>
		/// Opens location 1's enter window with the quest through the debug quest dialog, past its
		/// opening tap.
		/// </summary>
		public void OpenQuestEnterWindow(int quest)
		{
			LoadQuestDialog.Show();
			WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			Run("input InputDialog/Input " + quest + ",1");
			Run("click BtnOk");
			WaitFor(() => EnterLocationHUD.Get != null, 30);
			Run("click backgroundTouchCatcher");
		}

		/// <summary>
		/// Opens location 1 with the quest through the debug quest dialog (then looks at the enter
		/// window if asked) and plays.
		/// </summary>
		public void StartQuestRun(int quest, System.Action onEnterWindow = null)
		{
			OpenQuestEnterWindow(quest);
			if (onEnterWindow != null)
			{
				onEnterWindow();
			}
			Run("click BtnPlay");
			WaitFor(() => MissionsManager.instance.GetCurrentQuestId() == quest && RunModeScreen.runHUD != null && RunModeScreen.runHUD.activeSelf, 600);
		}

		/// <summary>
		/// The pre-run shop over the run closed with its Start, so that typed input reaches the
		/// runner.
		/// </summary>
		public void StartFromShop()
		{
			WaitFor(() => RunWndPauseBuy.Get != null, 600);
			Run("click BtnContinue");
			WaitFor(() => RunWndPauseBuy.Get == null, 300);
		}

		public static int CurrentGoal()
		{
			Mission mission = MissionsManager.instance.GetCurrentMission();
			return mission == null ? -1 : mission.getID();
		}

		/// <summary>
		/// The run's results, from their first tap to the reward taken.
		/// </summary>
		public void TakeReward()
		{
			WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
			Run("click ExitLocation/backgroundTouchCatcher");
			Frames(40);
			Run("click ExitLocation/backgroundTouchCatcher");
			WaitFor(() => ExitLocationHUD.Get.btnGetReward.gameObject.activeInHierarchy);
			Run("click btnGetReward");
		}

		/// <summary>
		/// The runner enters the final gate the level places: put in the gate's hall (a jump that
		/// the run's meters do not count), the maze builds that hall and its gate around it, and
		/// the runner touches the gate (the contact the engine stand-in does not make).
		/// </summary>
		public void EnterFinalGate()
		{
			MazeElement hall = MazeGenerator.Get.MazeElements.Find(e => e.ObjList.Exists(o => o.prefabName == "FinalGate"));
			PlayerMotor.Get.transform.position = hall.Position;
			MazeOctree.CalcActiveOctreeElements(hall.Position);
			MazeGenerator.Get.SetupMaze(hall, 10, false);
			HallFinalGateOpen gate = null;
			WaitFor(() => (gate = UnityEngine.Object.FindObjectOfType(typeof(HallFinalGateOpen)) as HallFinalGateOpen) != null, 100);
			Frames(1);
			gate.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
		}
	}
}
