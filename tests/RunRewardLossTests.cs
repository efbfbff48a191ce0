using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A run's reward that flies to the map in many packs, and the score of a plain enemy.
	/// </summary>
	public class RunRewardLossTests
	{
		/// <summary>
		/// A run whose reward flies as sixteen packs (its gold, experience, trophies and the amulet
		/// parts picked up on the way) is paid once its last pack lands, though the first packs have
		/// ended their flight by then; and it is paid once.
		/// </summary>
		[Fact]
		public void ARunRewardOfSixteenPacksIsPaidOnce()
		{
			Isolated.Run(SixteenPacks);
		}

		private static void SixteenPacks()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				// Five amulet parts picked up, as the level's drop items keep them.
				RunModeBonusManager.Get.SaveArtikul(600, 5);
				game.EnterFinalGate();
				game.TakeReward();
				game.WaitFor(() => player.PlayerMoney.Get.GetGameMoney() > 0, 600);
				game.Frames(300);
				Assert.Equal(250, player.PlayerMoney.Get.GetGameMoney());
				Assert.Equal(150, player.PlayerSkills.Get.getSkill("EXP"));
				Assert.Equal(5, player.PlayerInventory.Get.ItemCount(600));
			}
		}

		/// <summary>
		/// A rat, a plain enemy, killed by the swiped sword attack scores its points.
		/// </summary>
		[Fact]
		public void ARatKilledByTheSwordScores()
		{
			Isolated.Run(RatKill);
		}

		private static void RatKill()
		{
			using (Session game = new Session())
			{
				game.StartRun();
				// The second block's halls hold a rat each.
				MazeElement hall = MazeGenerator.Get.MazeElements[4];
				game.WaitFor(() => hall.ObjList[0].go != null, 1500);
				GameObject rat = hall.ObjList[0].go;
				game.WaitFor(() => rat.GetComponent<BaseEnemyMotor>().State == BaseEnemyMotor.RunState && rat.transform.position.z < 159f, 300);
				game.Run("enter Rat");
				game.Run("swipe up");
				game.WaitFor(() => rat.GetComponent<BaseEnemyAI>().Life <= 0, 100);
				Assert.Equal(EnemiesStorage.Get.GetEnemiesDataById(1).score, player.PlayerLevelInfo.Get.GetDetailedScore()[player.PlayerLevelInfo.ScoreSource.ENEMY]);
			}
		}
	}
}
