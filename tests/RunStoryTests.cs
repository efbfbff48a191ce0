using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The intro level a first start goes into: its cut scene, the run HUD and the quest goal, the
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
				game.WaitFor(() => game.Screen().Contains("The elder sends you into the forest."));
				Assert.True(CutScenesPlayer.Get.IsPlay);
				Assert.False(RunModeScreen.runHUD.activeSelf);
				Assert.True(UserCutScenesStorage.Get.IsCutScenePlaying(1));

				game.Run("click Skip");
				game.WaitFor(() => !CutScenesPlayer.Get.IsPlay);
				Assert.True(RunModeScreen.runHUD.activeSelf);
				Assert.Equal(1f, Time.timeScale);
				Assert.DoesNotContain("Skip", game.Screen());
				Assert.False(CutScenesManager.Get.NeedPlay(CONDITION_TYPE.BEFORE_LEVEL));
			}
		}
	}
}
namespace Tests
{
	public class RunStoryScratch
	{
		[Fact]
		public void Scratch()
		{
			Isolated.Run(Body);
		}

		private static void Body()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => game.Screen().Contains("\"Skip\""));
				game.Run("click Skip");
				game.WaitFor(() => !CutScenesPlayer.Get.IsPlay);
				game.Frames(30);
				MissionsManager.instance.CheckMissionFindExit();
				ExitLocationHUD.Show(MissionsManager.instance.GetCurrentQuestId(), player.PlayerLevelInfo.Get.CurrentLocationId, MazeGenerator.MazeGen.GetLastLevelId, 12, false);
				for (int i = 0; i < 8; i++)
				{
					game.Frames(40);
					System.Console.WriteLine("---- " + i + " state " + (ExitLocationHUD.Get == null ? "none" : ExitLocationHUD.Get.State.ToString()) + " cut " + CutScenesPlayer.Get.IsPlay);
					System.Console.WriteLine(game.Screen());
				}
				game.Run("click backgroundTouchCatcher");
				game.Frames(60);
				game.Run("click backgroundTouchCatcher");
				game.Frames(10);
				System.Console.WriteLine("---- after tap " + (ExitLocationHUD.Get == null ? "none" : ExitLocationHUD.Get.State.ToString()));
				System.Console.WriteLine(game.Screen());
				game.Run("click btnGetReward");
				game.Frames(60);
				System.Console.WriteLine("---- after reward, quest done " + player.PlayerQuest.Instance.IsFirstStoryQuestComplete() + " screen " + ScreenManager.Get.activeScreen);
				System.Console.WriteLine(game.Screen());
				foreach (System.Exception e in EngineLoop.Exceptions) System.Console.WriteLine("EXC " + e);
			}
		}
	}
}
