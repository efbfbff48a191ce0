using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The gold and quest item goals of a run and the quest's splash pictures: a quest with no gold
	/// pool asks for coins, then for quest items, then the exit, whose own splash the results show.
	/// </summary>
	public class RunMissionTests
	{
		private const int Quest = 21;
		private const int GoldGoal = 21;
		private const int ItemGoal = 22;
		private const int ExitGoal = 23;

		/// <summary>
		/// Plays the quest; its enter window shows the location's picture.
		/// </summary>
		private static void StartQuestRun(Session game)
		{
			game.StartQuestRun(Quest, () => Assert.Equal("forest", TextureName(EnterLocationHUD.Get.backgroundImage)));
		}

		private static string TextureName(UIWidget widget)
		{
			return widget.mainTexture == null ? null : widget.mainTexture.name;
		}

		/// <summary>
		/// How many of the level's quest items the runner has taken.
		/// </summary>
		private static int ItemsTaken()
		{
			int taken = 0;
			foreach (MazeElement hall in MazeGenerator.Get.MazeElements)
			{
				taken += hall.ObjList.FindAll(o => o.prefabName == "CollectItem" && !o.isReInitOnThisLevel).Count;
			}
			return taken;
		}

		[Fact]
		public void CoinsFillTheGoldGoalQuestItemsTheArtikulGoalAndTheResultsShowTheExitSplash()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			StartQuestRun(game);
			Assert.Equal(GoldGoal, Session.CurrentGoal());
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/value: \"0/3\""), 30);
			// The gold goal's after event picks the maze group, so the level keeps its parts in groups.
			Assert.True(MissionsManager.instance.IsExistEventLoadGroupPart());
			Assert.Equal(0, LevelTreeNode.CurrentGroupId);

			// The level's coins and quest items, taken as the runner passes them.
			game.WaitFor(() => MissionsManager.instance.GetCurrentMission().getStatus() == "2/3", 1500);
			game.WaitFor(() => Session.CurrentGoal() == ItemGoal, 1500);
			Assert.Equal(2, LevelTreeNode.CurrentGroupId);
			Mission items = MissionsManager.instance.GetCurrentMission();
			game.WaitFor(() => items.getStatus() == "1/2", 1500);
			game.WaitFor(() => Session.CurrentGoal() == ExitGoal, 1500);
			// The level's third item counts no more.
			game.WaitFor(() => ItemsTaken() == 3, 1500);
			Assert.Equal("2/2", items.getStatus());

			game.EnterFinalGate();
			Assert.True(MissionsManager.instance.IsMissionsComplete());
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
			Assert.Equal("forest_exit", TextureName(ExitLocationHUD.Get.backgroundImage));
		}

		[Fact]
		public void WithNoPoolAGoldBonusPaysOnlyWhatTheGoldGoalStillNeeds()
		{
			Isolated.OnMap(GoldNeed);
		}

		private static void GoldNeed(Session game)
		{
			StartQuestRun(game);
			Assert.True(GoldDropManager.Get.IsAvalibleGold());

			// The bonus holds 200 gold: the goal still needs 3 coins.
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(3, GoldDropManager.Get.earnedGold);
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);

			// The level's first coin.
			game.WaitFor(() => GoldDropManager.Get.earnedGold == 4, 1500);
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(6, GoldDropManager.Get.earnedGold);

			// Once its other two close the goal, nothing more is paid.
			game.WaitFor(() => Session.CurrentGoal() == ItemGoal, 1500);
			Assert.Equal(8, GoldDropManager.Get.earnedGold);
			Assert.False(GoldDropManager.Get.IsAvalibleGold());
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(8, GoldDropManager.Get.earnedGold);
		}

		[Fact]
		public void AQuestItemTakenBeforeItsGoalCountsForNothing()
		{
			Isolated.OnMap(EarlyItem);
		}

		private static void EarlyItem(Session game)
		{
			StartQuestRun(game);
			game.StartFromShop();
			// The runner passes the coins in the left lane, then takes the first quest item.
			game.Run("swipe left");
			game.WaitFor(() => PlayerMotor.Get.transform.position.z > 140f, 1500);
			game.Run("swipe right");
			game.WaitFor(() => ItemsTaken() == 1, 1500);
			Assert.Equal(GoldGoal, Session.CurrentGoal());
			Assert.Equal("0/3", MissionsManager.instance.GetCurrentMission().getStatus());
		}

		[Fact]
		public void AFailedRunShowsTheFailSplashInsteadOfTheExitGoalOne()
		{
			Isolated.OnMap(FailSplash);
		}

		private static void FailSplash(Session game)
		{
			StartQuestRun(game);
			ExitLocationHUD.Show(Quest, player.PlayerLevelInfo.Get.CurrentLocationId, MazeGenerator.MazeGen.GetLastLevelId, 12, true);
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.backgroundImage.mainTexture != null, 300);
			Assert.Equal("mission_fail", TextureName(ExitLocationHUD.Get.backgroundImage));
		}
	}
}
