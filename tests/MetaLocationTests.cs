using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The meta game around the locations: stars earned by runs, the Castle's contracts, and the
	/// enter window's reroll, time lock and locked screen.
	/// </summary>
	public class MetaLocationTests
	{
		/// <summary>
		/// Level 2 raises the star maximum; a run short of three stars shows the stars tutorial on
		/// its results, and taking the reward pays the stars it earned.
		/// </summary>
		[Fact]
		public void RunsPayTheirStarsUpToTheMaximum()
		{
			Isolated.OnMap(Stars);
		}

		private static void Stars(Session game)
		{
			game.FinishTutorials();
			PlayerLevelup.Get.levelUP(150);
			game.Frames(2);
			game.Run("click LevelUpWindow/BtnOk");
			Assert.Equal(10, PlayerSkills.Get.MaxStars);
			// the level's gold would buy the trick the enter window offers
			PlayerMoney.Get.AddGameMoney(-PlayerMoney.Get.GetGameMoney(), false);
			game.StartQuestRun(3);
			// the enter window's item tutorial
			ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
			// the runner keeps off the coins' middle lane
			game.Run("button Left");
			game.Frames(600);
			game.Run("button Right");
			while (PlayerLevelInfo.Get.GetResultScore().StarCount < 2)
			{
				game.TakeCoin();
			}
			game.EnterFinalGate();
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
			game.Run("click ExitLocation/backgroundTouchCatcher");
			game.Frames(40);
			game.Run("click ExitLocation/backgroundTouchCatcher");
			game.WaitFor(() => ExitLocationHUD.Get.btnGetReward.gameObject.activeInHierarchy);
			game.Frames(2);
			Assert.Equal(2, PlayerLevelInfo.Get.GetResultScore().StarCount);
			Assert.Contains("TutorialText: \"See what you missed\"", game.Screen());
			game.Run("click ArrowRight");
			Assert.True(PlayerTutorials.Instance.CheckTutorialComplete("not_collect_free_star"));
			// the swipe to the statistics, where the missed stars show
			game.WaitFor(() => ExitLocationHUD.Get.exitLocationResult.statistic.gameObject.activeSelf, 60);
			game.Run("click btnGetReward");
			game.WaitFor(() => PlayerSkills.Get.CurrentStars == 2, 600);
		}

		/// <summary>
		/// Unlocks the Castle for gems from its map marker; the click that follows enters it.
		/// </summary>
		private static void UnlockCastle(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddRealMoney(30);
			game.Run("tap _map_button_3 MapInput");
			game.WaitFor(() => !GlobalMap.Get.mapCameraController.IsZooming, 300);
			game.Run("tap _map_button_3 MapInput");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterLocationHUD.Get != null, 60);
		}

		/// <summary>
		/// The Castle, unlocked for gems, opens its enter window on one of its two contracts; each
		/// reroll gives the other, and the contract plays on the Castle's level.
		/// </summary>
		[Fact]
		public void CastleOpensOnAContractThatRerollsAndPlays()
		{
			Isolated.OnMap(Castle);
		}

		private static void Castle(Session game)
		{
			// the guard heard out, neither contract is locked
			PlayerQuest.Instance.FinalUserQuest(3);
			UnlockCastle(game);
			int quest = EnterLocationHUD.Get.GetQuestId();
			Assert.Contains(quest, new[] { 350, 351 });
			PlayerMoney.Get.AddRealMoney(2);
			for (int roll = 0; roll < 2; roll++)
			{
				game.Run("click EnterLocation/Frame/backgroundTouchCatcher");
				Assert.True(EnterLocationHUD.Get.enterLocationOpened.ButtonRerollQuest.gameObject.activeInHierarchy);
				game.Run("click BtnRerollQuest");
				game.Run("click BtnOk");
				game.WaitFor(() => WindowManager.Get.activeWindow == EnterLocationHUD.Get, 60);
				Assert.NotEqual(quest, EnterLocationHUD.Get.GetQuestId());
				quest = EnterLocationHUD.Get.GetQuestId();
			}
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			game.Run("click EnterLocation/Frame/backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.WaitFor(() => MissionsManager.instance.GetCurrentQuestId() == quest && RunModeScreen.runHUD != null && RunModeScreen.runHUD.activeSelf, 600);
			Assert.Equal(3, PlayerLevelInfo.Get.CurrentLocationId);
			Assert.Equal(3, MazeGenerator.MazeGen.GetLastLevelId);
		}

		/// <summary>
		/// The Castle, unlocked, opened on that contract through the debug quest dialog.
		/// </summary>
		private static void OpenContract(Session game, int quest)
		{
			UnlockCastle(game);
			WindowManager.Get.HideAllWindow();
			LoadQuestDialog.Show();
			game.Run("input InputDialog/Input " + quest + ",3");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterLocationHUD.Get != null && EnterLocationHUD.Get.GetQuestId() == quest, 60);
		}

		/// <summary>
		/// The Castle's need, the amulet part its unlock gives, is listed in the enter window and
		/// kept by the run, so the Castle can be played again.
		/// </summary>
		[Fact]
		public void CastleNeedIsListedAndKeptByItsRun()
		{
			Isolated.OnMap(CastleNeed);
		}

		private static void CastleNeed(Session game)
		{
			OpenContract(game, 350);
			game.Run("click EnterLocation/Frame/backgroundTouchCatcher");
			Assert.Contains(EnterLocationHUD.Get.enterLocationOpened.needScroll.needList, need => need.artikulId == 601 && need.needCount == 1);
			game.Run("click BtnPlay");
			game.StartRun();
			Assert.Equal(1, PlayerInventory.Get.ItemCount(601));
		}

		/// <summary>
		/// The contract that waits for the guard's quest shows the locked screen, which offers no
		/// reroll and leads to the Forest.
		/// </summary>
		[Fact]
		public void CastleContractLockedByAQuestShowsWhatItNeeds()
		{
			Isolated.OnMap(LockedContract);
		}

		private static void LockedContract(Session game)
		{
			OpenContract(game, 351);
			Assert.Contains("questConditionLabel: \"Complete quests [ff5e20]0[-]/1 Hear out the guard\"", game.Screen());
			Assert.Throws<System.ArgumentException>(() => game.Run("click BtnRerollQuest"));
			game.Run("click BtnGoTo");
			game.WaitFor(() => EnterLocationHUD.Get == null && GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
		}

		/// <summary>
		/// The finished gate contract closes the Castle for its lock time; the enter window shows the
		/// time lock and its price in gems.
		/// </summary>
		[Fact]
		public void FinishedContractLocksTheCastleForItsLockTime()
		{
			Isolated.OnMap(TimeLock);
		}

		private static void TimeLock(Session game)
		{
			OpenContract(game, 350);
			game.Run("click EnterLocation/Frame/backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.StartRun();
			game.EnterFinalGate();
			game.TakeReward();
			game.WaitFor(() => ScreenManager.Get.activeScreen is GlobalMapScreen && ExitLocationHUD.Get == null);
			Assert.True(PlayerLocation.instance.IsLocationLockedByTime(3));
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow, 300);
			WindowManager.Get.HideAllWindow();
			game.Frames(2);
			LoadQuestDialog.Show();
			game.Run("input InputDialog/Input 351,3");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterLocationHUD.Get != null && EnterLocationHUD.Get.GetQuestId() == 351, 60);
			string screen = game.Screen();
			// an hour, less the second the window may take to open
			Assert.Matches("TimeLock/Timer: \"(01:00:00|00:59:59)\"", screen);
			Assert.Contains("TimeLock/ButtonPriceLabel: \"120\"", screen);
		}
	}
}
