/*
 * Plays the intro level through a Session: the opening cut scene and its skip, the HUD goal and
 * pause window, finishing through the final gate, a coin, and quitting from pause. Checks read
 * game singletons and game.Screen(), a text dump of widgets written as path: "text" that the
 * asserts search with Contains. The order inside each test follows the game's flow. For example,
 * the results window must reach LOAD_END before its background is clicked, and the reward closes
 * the quest only after the statistics have been shown.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The intro level a first start goes into: its cut scenes, the run HUD and the quest goal, the
	/// results window and the way back to the global map.
	/// </summary>
	public class RunStoryTests
	{
		[Fact]
		public void IntroLevelOpensWithItsCutSceneThatSkipEnds()
		{
			Isolated.Run(IntroCutScene);
		}

		private static void IntroCutScene()
		{
			using (Session game = new Session())
			{
				// A fresh start opens in the cut scene; the wait ends once its first line shows.
				game.WaitFor(() => game.Screen().Contains("The elder sends you into the forest."));
				Assert.True(CutScenesPlayer.Get.IsPlay);
				Assert.False(RunModeScreen.runHUD.activeSelf);
				// Cut scene 1 is the one playing while the HUD is hidden.
				Assert.True(UserCutScenesStorage.Get.IsCutScenePlaying(1));

				game.Run("click Skip");
				game.WaitFor(() => !CutScenesPlayer.Get.IsPlay);
				Assert.True(RunModeScreen.runHUD.activeSelf);
				// After the skip, time must run at normal speed again, and no before-level cut
				// scene may still be due.
				Assert.Equal(1f, Time.timeScale);
				Assert.DoesNotContain("skipButton", game.Screen());
				Assert.False(CutScenesManager.Get.NeedPlay(CONDITION_TYPE.BEFORE_LEVEL));
			}
		}

		[Fact]
		public void RunHudShowsTheGoalAndAbilitiesAndItsPauseButtonPauses()
		{
			Isolated.Run(RunHud);
		}

		private static void RunHud()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/title: \"Find the exit\""));
				string screen = game.Screen();
				// the abilities wait, unseen, for a trick ahead
				Assert.Contains(Object.FindObjectsOfType(typeof(RunAbility)), a => ((RunAbility)a).abilityName.text == "Jump over");
				Assert.Contains("RunHUD/amountLabel: \"3\"", screen);

				game.Run("click pauseButton");
				game.WaitFor(() => RunWndPauseBuy.Get != null);
				Assert.Contains("BtnExit", game.Screen());
			}
		}

		[Fact]
		public void FinishingTheIntroClosesTheFirstStoryQuestAndOpensTheMap()
		{
			Isolated.Run(FinishIntro);
		}

		private static void FinishIntro()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				// The missions stay open until EnterFinalGate, which completes them at once.
				Assert.False(MissionsManager.instance.IsMissionsComplete());
				game.EnterFinalGate();
				Assert.True(MissionsManager.instance.IsMissionsComplete());

				// The cut scene after the level plays, then the results load the map behind them.
				game.WaitFor(() => CutScenesPlayer.Get.IsPlay);
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				// Cut scene 2, the one after the level, is the one that played.
				Assert.True(UserCutScenesStorage.Get.IsCutScenePlaying(2));
				Assert.Contains("exitLocationSuccess/missionSuccess/npcName: \"Elder\"", game.Screen());
				// While the results show, the story quest is still open. It closes only when the
				// reward is taken.
				Assert.False(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());

				// The first tap moves the window to STATISTIC_SHOWN. After 40 frames, a second tap
				// moves it on until the reward button is active.
				game.Run("click backgroundTouchCatcher");
				Assert.Equal(ExitLocationHUD.ExitLocationStates.STATISTIC_SHOWN, ExitLocationHUD.Get.State);
				game.Frames(40);
				game.Run("click backgroundTouchCatcher");
				game.WaitFor(() => ExitLocationHUD.Get.btnGetReward.gameObject.activeInHierarchy);
				game.Run("click btnGetReward");

				// Taking the reward removes the results window and lands on the global map with
				// the next story quest.
				Assert.Null(ExitLocationHUD.Get);
				Assert.True(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());
				Assert.True(ScreenManager.Get.activeScreen is GlobalMapScreen);
				Assert.Contains("storyQuestDescription: \"Hear out the guard\"", game.Screen());
				Assert.Equal(3, player.PlayerQuest.Instance.GetCurrentStoryQuest().id);
			}
		}

		[Fact]
		public void ACoinTheRunnerReachesAddsGoldAndScoreToTheHud()
		{
			Isolated.Run(CollectCoin);
		}

		private static void CollectCoin()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.TakeCoin();
				// One coin gives 1 gold and 10 score, and the HUD shows the score at once.
				Assert.Equal(1, GoldDropManager.Get.earnedGold);
				Assert.Equal(10, player.PlayerLevelInfo.Get.currentScore);
				Assert.Contains("RunHUD/scoreValue: \"10\"", game.Screen());
			}
		}

		[Fact]
		public void LeavingTheRunFromPauseShowsTheFailureAndKeepsTheQuestOpen()
		{
			Isolated.Run(LeaveFromPause);
		}

		private static void LeaveFromPause()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.Run("click pauseButton");
				game.WaitFor(() => RunWndPauseBuy.Get != null);
				game.Run("click BtnExit");
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				// Leaving from pause plays no after-level cut scene and shows the failure panel
				// instead.
				Assert.False(CutScenesPlayer.Get.IsPlay);
				Assert.False(UserCutScenesStorage.Get.IsCutScenePlaying(2));
				Assert.True(ExitLocationHUD.Get.exitLocationFailed.Visible);

				game.Run("click backgroundTouchCatcher");
				// A single tap closes the failure window, and both the missions and the first
				// story quest stay open.
				Assert.Null(ExitLocationHUD.Get);
				Assert.False(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());
				Assert.False(MissionsManager.instance.IsMissionsComplete());
			}
		}
	}
}
