using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The red mana barrel of the forest's trap level under a roll, and the strike of the caves
	/// level's guard raised by typed input.
	/// </summary>
	public class RunZoneStrikeTests
	{
		/// <summary>
		/// A roll in the barrel's zone breaks the barrel: the runner takes its mana, not a hit.
		/// </summary>
		[Fact]
		public void ARollInTheRedManaBarrelsZoneBreaksItWithoutAHit()
		{
			Isolated.OnMap(RollThroughBarrel);
		}

		private static void RollThroughBarrel(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(1, 4);
			PlayerMotor runner = game.StartRun();
			game.WaitFor(() => Object.FindObjectOfType(typeof(BarrelWithRedMana)) != null, 600);
			int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
			game.Run("enter BarrelWithRedMana/BarrelWithRedMana");
			game.Run("swipe down");
			game.Run("leave BarrelWithRedMana/BarrelWithRedMana");
			game.Run("reach BarrelWithRedMana");
			Assert.Equal(hitPoints, player.PlayerLevelInfo.Get.HitPoints);
			Assert.Equal(1, runner.RedMana);
		}

		/// <summary>
		/// The guard's strike curve raised by typed input: the chasing guard's blade lands.
		/// </summary>
		[Fact]
		public void TheChasingGuardStrikesWhenItsAttackCurveIsRaised()
		{
			Isolated.OnMap(GuardStrikes);
		}

		private static void GuardStrikes(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(2, 2);
			game.StartRun();
			game.Frames(60);
			int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
			game.Run("curve Guard AttackEnabled 1");
			Assert.True(player.PlayerLevelInfo.Get.HitPoints < hitPoints);
		}
	}
}
