using UnityEngine;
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
		/// Closes the story quest before the goal quest, which starts it, then opens location 1 with
		/// it through the debug quest dialog and plays.
		/// </summary>
		private static void StartGoalRun(Session game)
		{
			player.PlayerQuest.Instance.FinalUserQuest(3);
			LoadQuestDialog.Show();
			game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			game.Run("input InputDialog/Input " + Quest + ",1");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterLocationHUD.Get != null, 30);
			game.Run("click backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.WaitFor(() => MissionsManager.instance.GetCurrentQuestId() == Quest && RunModeScreen.runHUD != null && RunModeScreen.runHUD.activeSelf, 600);
		}

		private static int CurrentGoal()
		{
			Mission mission = MissionsManager.instance.GetCurrentMission();
			return mission == null ? -1 : mission.getID();
		}

		private static UserQuestGoalData Saved(int goalId)
		{
			return UserQuestGoalStorage.Get.getUserGoal(goalId);
		}

		private static void EnterFinalGate(Session game)
		{
			GameObject part = (GameObject)Object.Instantiate(Resources.Load("Halls/FinalGate"));
			part.transform.parent = GameManager.Get.Level.transform;
			game.Frames(1);
			part.GetComponent<HallFinalGateOpen>().SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
		}

		[Fact]
		public void DistanceThenScoreThenExitGoalsProgressInTheHudAndSaveTheirCounters()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			StartGoalRun(game);
			Assert.Equal(RunGoal, CurrentGoal());
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/title: \"Run 30 meters\""), 30);

			// Running completes the distance goal: its after event shows its message and the score
			// goal follows in the HUD.
			game.WaitFor(() => CurrentGoal() == ScoreGoal, 1000);
			Assert.Equal(30, Saved(RunGoal).counter);
			Assert.Equal((int)UserQuestGoalData.Status.SUCCESS, Saved(RunGoal).status);
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfo/title: \"Score 20 points\""), 300);
			string screen = game.Screen();
			Assert.Contains("RunHUD/missionInfo/value: \"0/20\"", screen);
			Assert.Contains("RunHUD/redLabel: \"The path opens\"", screen);

			game.TakeCoin();
			game.Frames(2);
			Assert.Contains("RunHUD/missionInfo/value: \"10/20\"", game.Screen());
			Assert.Equal(ScoreGoal, CurrentGoal());
			Assert.Equal(0, Saved(ScoreGoal).counter);

			game.TakeCoin();
			Assert.Equal(ExitGoal, CurrentGoal());
			Assert.Equal(20, Saved(ScoreGoal).counter);
			Assert.Equal((int)UserQuestGoalData.Status.SUCCESS, Saved(ScoreGoal).status);
			Assert.False(MissionsManager.instance.IsMissionsComplete());

			EnterFinalGate(game);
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
			game.WaitFor(() => CurrentGoal() == ExitGoal, 1500);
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
			Assert.Equal(RunGoal, CurrentGoal());

			game.WaitFor(() => CurrentGoal() == ScoreGoal, 1000);
			Mission score = MissionsManager.instance.GetCurrentMission();
			Assert.Equal("0/20", score.getStatus());

			player.PlayerLevelInfo.Get.currentScore += 19;
			Assert.False(score.isComplete());
			Assert.Equal("19/20", score.getStatus());
			player.PlayerLevelInfo.Get.currentScore += 1;
			Assert.True(score.isComplete());
			Assert.Equal(ExitGoal, CurrentGoal());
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
			EnterFinalGate(game);
			Assert.Equal(RunGoal, CurrentGoal());
			Assert.False(MissionsManager.instance.IsMissionsComplete());
			Assert.Equal(0, Saved(ExitGoal).counter);
			Assert.NotEqual((int)UserQuestGoalData.Status.SUCCESS, Saved(ExitGoal).status);
		}
	}
}
