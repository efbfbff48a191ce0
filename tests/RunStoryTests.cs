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
