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
	}
}
