using Xunit;

namespace Tests
{
	/// <summary>
	/// Quest goals in a run other than finding the exit: the story quest after "Into the woods"
	/// chains a distance goal, a score goal and the exit, shown in the run HUD and saved in the
	/// quest's goal counters.
	/// </summary>
	public class RunGoalTests
	{
		private const int Quest = 4;
		private const int RunGoal = 4;
		private const int ScoreGoal = 5;
		private const int ExitGoal = 6;

		/// <summary>
		/// Closes the story quest before the goal quest, which starts it, then plays the goal quest.
		/// </summary>
		private static void StartGoalRun(Session game)
		{
			player.PlayerQuest.Instance.FinalUserQuest(3);
			game.StartQuestRun(Quest);
		}

		private static UserQuestGoalData Saved(int goalId)
		{
			return UserQuestGoalStorage.Get.getUserGoal(goalId);
		}

		[Fact]
		public void DistanceThenScoreThenExitGoalsProgressInTheHudAndSaveTheirCounters()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			StartGoalRun(game);
			Assert.Equal(RunGoal, Session.CurrentGoal());
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/title: \"Run 30 meters\""), 30);

			// Running completes the distance goal: its after event shows its message and the score
			// goal follows in the HUD.
			game.WaitFor(() => Session.CurrentGoal() == ScoreGoal, 1000);
			Assert.Equal(30, Saved(RunGoal).counter);
			Assert.Equal((int)UserQuestGoalData.Status.SUCCESS, Saved(RunGoal).status);
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfo/title: \"Score 20 points\""), 300);
			string screen = game.Screen();
			Assert.Contains("RunHUD/missionInfo/value: \"0/20\"", screen);
			Assert.Contains("RunHUD/redLabel: \"The path opens\"", screen);

			game.TakeCoin();
			game.Frames(2);
			Assert.Contains("RunHUD/missionInfo/value: \"10/20\"", game.Screen());
			Assert.Equal(ScoreGoal, Session.CurrentGoal());
			Assert.Equal(0, Saved(ScoreGoal).counter);

			game.TakeCoin();
			Assert.Equal(ExitGoal, Session.CurrentGoal());
			Assert.Equal(20, Saved(ScoreGoal).counter);
			Assert.Equal((int)UserQuestGoalData.Status.SUCCESS, Saved(ScoreGoal).status);
			Assert.False(MissionsManager.instance.IsMissionsComplete());

			game.EnterFinalGate();
			Assert.True(MissionsManager.instance.IsMissionsComplete());
			Assert.Null(MissionsManager.instance.GetCurrentMission());
		}

		[Fact]
		public void TheCoinsTheForestPlacesCompleteTheScoreGoal()
		{
			Isolated.OnMap(PlacedCoins);
		}

		private static void PlacedCoins(Session game)
		{
			StartGoalRun(game);
			game.WaitFor(() => Session.CurrentGoal() == ExitGoal, 1500);
			Assert.Equal((int)UserQuestGoalData.Status.SUCCESS, Saved(ScoreGoal).status);
			Assert.True(player.PlayerLevelInfo.Get.currentScore >= 20);
		}

		[Fact]
		public void ARelativeScoreGoalCountsOnlyTheScoreMadeAfterItBecomesCurrent()
		{
			Isolated.OnMap(RelativeScore);
		}

		private static void RelativeScore(Session game)
		{
			StartGoalRun(game);
			player.PlayerLevelInfo.Get.currentScore += 25;
			Assert.Equal(RunGoal, Session.CurrentGoal());

			game.WaitFor(() => Session.CurrentGoal() == ScoreGoal, 1000);
			Mission score = MissionsManager.instance.GetCurrentMission();
			Assert.Equal("0/20", score.getStatus());

			player.PlayerLevelInfo.Get.currentScore += 19;
			Assert.False(score.isComplete());
			Assert.Equal("19/20", score.getStatus());
			player.PlayerLevelInfo.Get.currentScore += 1;
			Assert.True(score.isComplete());
			Assert.Equal(ExitGoal, Session.CurrentGoal());
		}

		[Fact]
		public void TheExitBeforeTheEarlierGoalsAreDoneLeavesTheChainWhereItWas()
		{
			Isolated.OnMap(EarlyExit);
		}

		private static void EarlyExit(Session game)
		{
			StartGoalRun(game);
			Assert.True(player.PlayerLevelInfo.Get.CurrentMeters < 30);
			game.EnterFinalGate();
			Assert.Equal(RunGoal, Session.CurrentGoal());
			Assert.False(MissionsManager.instance.IsMissionsComplete());
			Assert.Equal(0, Saved(ExitGoal).counter);
			Assert.NotEqual((int)UserQuestGoalData.Status.SUCCESS, Saved(ExitGoal).status);
		}
	}
}
