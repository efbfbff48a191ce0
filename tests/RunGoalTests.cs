using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Quest goals in a run other than finding the exit: the goal chain of the story quest after
	/// the second one (run, score, exit), its HUD and the quest's saved counters.
	/// </summary>
	public class RunGoalTests
	{
		private const int Quest = 4;
		private const int RunGoal = 4;
		private const int ScoreGoal = 5;

		/// <summary>
		/// Closes the story quest before the goal quest and plays location 1, where it is rolled.
		/// </summary>
		private static void StartGoalRun(Session game)
		{
			player.PlayerQuest.Instance.FinalUserQuest(3);
			game.Frames(2);
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			game.Run("click backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.WaitFor(() => MissionsManager.instance != null && MissionsManager.instance.GetCurrentQuestId() == Quest && RunModeScreen.runHUD != null && RunModeScreen.runHUD.activeSelf);
		}

		[Fact]
		public void Probe()
		{
			Isolated.OnMap(ProbeBody);
		}

		private static void ProbeBody(Session game)
		{
			StartGoalRun(game);
			System.Console.WriteLine(game.Screen());
			game.Frames(100);
			System.Console.WriteLine(game.Screen());
			System.Console.WriteLine("meters " + player.PlayerLevelInfo.Get.CurrentMeters);
		}
	}
}
