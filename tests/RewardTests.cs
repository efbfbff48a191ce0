using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The run's reward: the gold and experience the results window shows are paid when the player
	/// takes them, reach the map's top panel and stay for a later start.
	/// </summary>
	public class RewardTests
	{
		private const string FolderVariable = "REWARD_TESTS_FOLDER";

		[Fact]
		public void TakingTheIntroRewardPaysGoldAndExperienceAndLevelsUp()
		{
			System.Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(IntroReward);
			Isolated.Run(LaterStart);
		}

		private static void IntroReward()
		{
			using (Session game = new Session(System.Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitFor(() => game.Screen().Contains("skipButton/skipLabel: \"Skip\""));
				game.Run("click Skip");
				HallFinalGateOpen gate = null;
				game.WaitFor(() => (gate = Object.FindObjectOfType(typeof(HallFinalGateOpen)) as HallFinalGateOpen) != null && RunModeScreen.runHUD.activeSelf);
				game.Frames(1);
				gate.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				game.Run("click backgroundTouchCatcher");
				game.Frames(40);
				game.Run("click backgroundTouchCatcher");
				game.WaitFor(() => ExitLocationHUD.Get.btnGetReward.gameObject.activeInHierarchy);
				Assert.Contains("grid/000/specialLabel: \"[ebd9ba]156[-]\"", game.Screen());

				game.Run("click btnGetReward");
				Assert.Null(ExitLocationHUD.Get);
				// The level's end is the in-run tutorial's last step.
				Assert.Equal(-1, UserTutorialsStorage.Get.GetTutorial((int)player.TutorialNumber.HARD_TUTOR).Step);
				// Paid when the reward lands on the map; 150 exp passes level 1's 100, so level 2
				// comes with its 100 gold bonus; the 6 coins of the way add 6 gold.
				game.WaitFor(() => player.PlayerMoney.Get.GetGameMoney() > 0, 600);
				Assert.Equal(256, player.PlayerMoney.Get.GetGameMoney());
				Assert.Equal(150, player.PlayerSkills.Get.getSkill("EXP"));
				Assert.Equal(2, player.Player.Get.GetUserLevel());
				string screen = game.Screen();
				Assert.Contains("TopPanel/BtnAddGold/Label: \"256\"", screen);
				Assert.Contains("MapHUD/experienceValue: \"50[9cffb3]/200[-]\"", screen);
				Assert.Contains("LevelUpWindow/levelLabel: \"2\"", screen);
			}
		}

		private static void LaterStart()
		{
			using (Session game = new Session(System.Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitForMap();
				Assert.Equal(256, player.PlayerMoney.Get.GetGameMoney());
				Assert.Contains("MapHUD/experienceValue: \"50[9cffb3]/200[-]\"", game.Screen());
			}
		}
	}
}
