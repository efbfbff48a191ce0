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
	}
}
