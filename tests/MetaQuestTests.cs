using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Meta quests that the run's events complete.
	/// </summary>
	public class MetaQuestTests
	{
		/// <summary>
		/// Finishing the Forest (the intro level) closes "Through the forest"; on the map its panel
		/// entry takes the reward, 100 gold.
		/// </summary>
		[Fact]
		public void FinishingTheForestClosesItsMetaQuestAndItsRewardIsTaken()
		{
			Isolated.Run(ForestQuest);
		}

		private static void ForestQuest()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				Assert.True(PlayerMetaQuest.Get.IsMetaQuestActive(1));
				game.WaitFor(() => GameObject.Find("FinalGate") != null);
				game.Run("reach FinalGate");
				game.TakeReward();
				Assert.Equal(MetaQuestState.Complete, PlayerMetaQuest.Get.GetMetaQuestState(1));

				game.Frames(300);
				game.WaitFor(() => !DropManager.Get.isPlaying);
				game.Run("click LevelUpWindow/BtnOk");
				game.FinishTutorials();
				int gold = player.PlayerMoney.Get.GetGameMoney();
				Assert.Contains("grid/0/questTitle: \"Through the forest\"", game.Screen());
				game.Run("click QuestPanel/grid/0");
				game.WaitFor(() => !DropManager.Get.isPlaying);
				Assert.Equal(MetaQuestState.CompleteAndTakeReward, PlayerMetaQuest.Get.GetMetaQuestState(1));
				Assert.Equal(gold + 100, player.PlayerMoney.Get.GetGameMoney());
			}
		}
	}
}
