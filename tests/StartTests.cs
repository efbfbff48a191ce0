/*
 * Covers the game's start: a first start stepping through preloader messages into the intro level,
 * a restart that keeps saved data, a restart with reset that clears it, loading one level's data
 * alone, and a later start on the map. IntroLevel uses a fresh Session. The others get a Session
 * from Isolated.OnMap, on the global map, as MapShown checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using evbenia;
using player;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartShowsItsStepsAndPlaysTheIntroLevel()
		{
			Isolated.Run(IntroLevel);
		}

		private static void IntroLevel()
		{
			using (Session game = new Session())
			{
				List<string> steps = new List<string>();
				game.WaitFor(() =>
				{
					// Each polled screen is searched for the preloader's description text. A step
					// is recorded only when it differs from the last one, so a message shown over
					// many frames is kept once.
					Match step = Regex.Match(game.Screen(), "descriptionLabel: \"([^\"]*)\"");
					if (step.Success && (steps.Count == 0 || steps[steps.Count - 1] != step.Groups[1].Value))
					{
						steps.Add(step.Groups[1].Value);
					}
					// The wait ends in run mode once loading has finished.
					return ScreenManager.Get != null && ScreenManager.Get.isRunMode && !Preloader.isLoading;
				});

				Assert.True(steps.IndexOf("scene loaded ") < steps.IndexOf("load start level with intro "));
				Assert.True(steps.Contains("loading storages ") || steps.Contains("init data model ") || steps.Contains("Update game data..."));
				// The step texts end in a space, so they are matched exactly as shown.
				Assert.Equal("game started ", steps[steps.Count - 1]);
				Assert.DoesNotContain("load global map ", steps);
				Assert.DoesNotContain("PreloaderHUD/", game.Screen());

				int intro = SettingsStorage.Get.getInt(SETTING.INTRO_LEVEL);
				int quest = SettingsStorage.Get.getInt(SETTING.FIRST_STORY_QUEST_ID);
				int location = PlayerLocation.instance.GetLocationIdQuest(quest);
				// INTRO_LEVEL wins when it is above 0. Otherwise, the level is the one the first
				// story quest names in its location.
				int level = intro > 0 ? intro : LocationsStorage.Get.getLocation(location).GetLevelIdByQuest(quest, location);
				Assert.True(ScreenManager.Get.isRunMode);
				Assert.Equal(level, GameManager.Get.GetComponent<MazeGenerator>().GetLastLevelId);
			}
		}

		[Fact]
		public void RestartReloadsTheSavedDataAndReturnsToTheMap()
		{
			Isolated.OnMap(Restart);
		}

		private static void Restart(Session game)
		{
			int gold = PlayerMoney.Get.GetGameMoney();
			PlayerMoney.Get.AddGameMoney(50, false);
			Settings.ShowWindow();

			// RestartGame starts loading at once and closes the open settings window. The support
			// id shows while it loads.
			GameManager.Get.RestartGame();
			Assert.True(Preloader.isLoading);
			Assert.Null(WindowManager.Get.activeWindow);
			Assert.Contains("Support ID: S", game.Screen());

			game.WaitForMap();
			Assert.True(StorageManager.Get.storagesInited);
			Assert.False(StorageManager.Get.isFirstStart);
			// The 50 added before the restart survive it, and so does the finished first story
			// quest.
			Assert.Equal(gold + 50, PlayerMoney.Get.GetGameMoney());
			Assert.True(PlayerQuest.Instance.IsFirstStoryQuestComplete());
			Assert.DoesNotContain("PreloaderHUD/", game.Screen());
		}

		[Fact]
		public void ResetClearsThePlayersData()
		{
			Isolated.OnMap(Reset);
		}

		private static void Reset(Session game)
		{
			int gold = PlayerMoney.Get.GetGameMoney();
			PlayerMoney.Get.AddGameMoney(50, false);

			// With true, the restart resets the player's data, so the added gold and the first
			// story quest are gone.
			GameManager.Get.RestartGame(true);
			game.WaitForMap();
			Assert.True(StorageManager.Get.storagesInited);
			Assert.NotEqual(gold + 50, PlayerMoney.Get.GetGameMoney());
			Assert.False(PlayerQuest.Instance.IsFirstStoryQuestComplete());
		}

		[Fact]
		public void InitOneLevelReadsOnlyThatLevel()
		{
			Isolated.OnMap(OneLevel);
		}

		private static void OneLevel(Session game)
		{
			// Only level 2 is read: level 1 is absent, the storage size is 1, and every block
			// belongs to level 2.
			Drive(StorageManager.Get.InitOneLevel(2));
			LocationLevelData level = RunnerLevelStorage.get.GetLevelData(2);
			Assert.NotNull(level);
			Assert.Null(RunnerLevelStorage.get.GetLevelData(1));
			Assert.Equal(1, RunnerLevelStorage.get.Size());
			Assert.NotEmpty(level.runnerLevelBlocksData);
			Assert.All(level.runnerLevelBlocksData, block => Assert.Equal(2, block.LevelId));

			// a level the deploy does not have leaves nothing of the last one
			Drive(StorageManager.Get.InitOneLevel(999));
			Assert.Equal(0, RunnerLevelStorage.get.Size());
		}

		private static void Drive(IEnumerator routine)
		{
			// Runs the routine to its end at once, calling MoveNext until it returns false.
			// Yielded values, nested routines included, are ignored.
			while (routine.MoveNext())
			{
			}
		}

		[Fact]
		public void LaterStartOpensTheGlobalMap()
		{
			Isolated.OnMap(MapShown);
		}

		private static void MapShown(Session game)
		{
			Assert.False(StorageManager.Get.isFirstStart);
			Assert.Contains("MapHUD", game.Screen());
		}
	}
}
