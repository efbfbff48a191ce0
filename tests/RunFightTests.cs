using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The fight of quest 5's level: its guard captain, a boss, places the combat tricks in its zone;
	/// the run HUD offers those the player can pay for, a gesture uses one and its cinematic fells
	/// the boss; kills fill rage up to what the worn gloves hold, and full rage opens the rage
	/// attack, whose kill starts rage mode for the ability's duration.
	/// </summary>
	public class RunFightTests
	{
		private const string Zone = "Guard/UniversalMOBTrick/TrickActivator";

		/// <summary>
		/// The boss once the maze has built it near the runner, with its trick zone placed and open.
		/// </summary>
		private static MazeObj Boss(Session game)
		{
			MazeObj boss = null;
			game.WaitFor(() => MazeGenerator.Get.MazeElements.Exists(e => (boss = e.ObjList.Find(o => o.enemyType == 2 && o.go != null
				&& o.go.GetComponentInChildren<CinematicScoreGestureActivator>() != null
				&& o.go.GetComponentInChildren<CinematicScoreGestureActivator>().isTrickEnable)) != null), 2000);
			return boss;
		}

		/// <summary>
		/// The trick's cinematic plays its exit animation and the animator leaves it.
		/// </summary>
		private static void EndCinematic(Session game, string trick)
		{
			game.Run("state " + trick + ".strike");
			game.Run("wait 0.5");
			game.Run("state Run");
			game.WaitFor(() => !PlayerMotor.isCinematic, 100);
		}

		[Fact]
		public void ABossOffersTheTricksThePlayerCanPayForAndOneUsedPaysItsManaAppliesItsBonusAndFellsTheBoss()
		{
			Isolated.OnMap(Fight);
		}

		private static void Fight(Session game)
		{
			game.StartQuestRun(5);
			game.StartFromShop();
			MazeObj boss = Boss(game);
			Assert.Equal(20, PlayerLevelInfo.Get.currentMana);
			Assert.Equal(0, PlayerLevelInfo.Get.currentRage);

			// Mana (10) is offered; Rage (25) costs more than the run holds, Health is full and
			// the rage attack needs full rage.
			game.Run("enter " + Zone);
			game.Frames(10);
			string screen = game.Screen();
			Assert.Contains("abilityName: \"Mana\"", screen);
			Assert.DoesNotContain("abilityName: \"Rage\"", screen);
			Assert.DoesNotContain("abilityName: \"Health\"", screen);
			Assert.DoesNotContain("abilityName: \"Rage attack\"", screen);

			game.Run("swipe right");
			game.Run("leave " + Zone);
			game.WaitFor(() => !boss.isReInitOnThisLevel, 100);
			EndCinematic(game, "regen");
			// The kill adds the sword's rage, short of the gloves' maximum.
			Assert.Equal(10, PlayerLevelInfo.Get.currentRage);
			Assert.Equal(20, PlayerLevelInfo.Get.MaxRage);
			Assert.DoesNotContain("Glove charged", game.Screen());
			// 10 paid, then 4 a second for the ability's 5 seconds
			game.Run("wait 6");
			Assert.Equal(30, PlayerLevelInfo.Get.currentMana);
		}

		[Fact]
		public void KillsFillRageToTheGlovesMaximumAndTheRageAttackStartsRageModeForItsDuration()
		{
			Isolated.OnMap(Rage);
		}

		private static void Rage(Session game)
		{
			// the rage an earlier run left
			PlayerSkills.Get.CurrentRage = 10;
			game.StartQuestRun(5);
			game.StartFromShop();
			Assert.Equal(10, PlayerLevelInfo.Get.currentRage);
			MazeObj guard = null;
			game.WaitFor(() => MazeGenerator.Get.MazeElements.Exists(e => (guard = e.ObjList.Find(o => o.enemyType == 0 && o.prefabName == "Guard" && o.go != null)) != null
				&& UnityEngine.Vector3.Distance(guard.go.transform.position, PlayerMotor.Get.transform.position) < 10f), 2000);
			game.Run("enter Guard");
			game.Run("swipe up");
			game.Run("leave Guard");
			Assert.Equal(20, PlayerLevelInfo.Get.currentRage);
			Assert.Contains("Glove charged", game.Screen());

			Boss(game);
			game.Run("enter " + Zone);
			game.Frames(10);
			Assert.Contains("abilityName: \"Rage attack\"", game.Screen());
			game.Run("draw 0.3,0.7 0.5,0.3 0.7,0.7");
			game.Run("leave " + Zone);
			game.WaitFor(() => PlayerLevelInfo.Get.IsRageActive, 100);
			// the attack took the full rage; the boss's kill adds the sword's
			Assert.Equal(10, PlayerLevelInfo.Get.currentRage);
			EndCinematic(game, "rage_attack");
			game.Run("wait 10");
			Assert.False(PlayerLevelInfo.Get.IsRageActive);
		}
	}
}
