using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the catalogue's levels place for a player: the traps and zones of the forest's second
	/// level, and the final gates that end the Caves' and the Castle's levels.
	/// </summary>
	public class LevelDataTests
	{
		[Fact]
		public void TheForestsTrapLevelHoldsEachTrapAndZoneTheRunnerMeets()
		{
			Isolated.OnMap(Traps);
		}

		private static void Traps(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(1, 4);
			PlayerMotor runner = game.StartRun();
			game.WaitFor(() => Object.FindObjectOfType(typeof(TrapDragon)) != null && Object.FindObjectOfType(typeof(BarrelWithRedMana)) != null, 600);
			TrapDragon dragon = (TrapDragon)Object.FindObjectOfType(typeof(TrapDragon));
			Assert.NotEqual(dragon.TopObject.activeSelf, dragon.BottomObject.activeSelf);

			BarrelWithRedMana barrel = (BarrelWithRedMana)Object.FindObjectOfType(typeof(BarrelWithRedMana));
			Session.Touch(barrel, runner);
			Assert.True(runner.existColliderByType(ColliderType.CanAttackBarrel));
			Session.Touch(barrel, runner, "OnTriggerExit");

			game.WaitFor(() => Object.FindObjectOfType(typeof(TrapSword)) != null, 900);
			game.Frames(1);
			TrapSword sword = (TrapSword)Object.FindObjectOfType(typeof(TrapSword));
			game.Run("reach TrapSword");
			Assert.True(sword.transform.parent.FindChild("hall_trap").GetComponent<Animation>().isPlaying);
			game.Run("reach TrapRocks");
			Assert.True(sword.transform.parent.FindChild("pitfall_S/HitEffect_rock_top").GetComponent<ParticleSystem>().isPlaying);
			game.Run("reach ChangeMovingType");
			Assert.Equal(PlayerMotor.MovementType.Walk, runner.Movement);
			game.Run("reach ChangeMovingTypeBack");
			Assert.Equal(PlayerMotor.MovementType.Run, runner.Movement);
		}

		[Fact]
		public void TheCavesLevelEndsInAFinalGateThatFinishesTheRun()
		{
			Isolated.OnMap(CavesGate);
		}

		private static void CavesGate(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(2, 2);
			game.StartRun();
			game.EnterFinalGate();
			game.WaitFor(() => ExitLocationHUD.Get != null);
		}

		/// <summary>
		/// The Castle's halls turn right at their corner; the runner who turns there runs over the
		/// coins past it on to the final gate, which finishes the run.
		/// </summary>
		[Fact]
		public void TheCastleLevelEndsInAFinalGateTheRunnerReachesPastItsCorner()
		{
			Isolated.OnMap(CastleGate);
		}

		private static void CastleGate(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(3, 3);
			PlayerMotor runner = game.StartRun();
			MazeElement corner = MazeGenerator.Get.MazeElements.Find(e => e.MazeElementTypeString == "HallCorner");
			game.WaitFor(() => corner.go != null, 900);
			Session.Touch(corner.go.GetComponentInChildren<PrepareTurning>(), runner);
			game.Run("swipe right");
			HallFinalGateOpen gate = null;
			game.WaitFor(() => (gate = Object.FindObjectOfType(typeof(HallFinalGateOpen)) as HallFinalGateOpen) != null, 900);
			game.Frames(1);
			Session.Touch(gate, runner);
			game.WaitFor(() => ExitLocationHUD.Get != null);
			// the coins of the hall past the corner, which the results' stars count
			Assert.True(player.LevelState.Get.TotalScore > 0);
			Assert.Equal(player.LevelState.Get.TotalScore, player.PlayerLevelInfo.Get.currentScore);
			// the debug start of the still locked Castle plays a contract of its level, whose
			// results pay
			Assert.Contains(MissionsManager.instance.GetCurrentQuestId(), new[] { 350, 351 });
			game.TakeReward();
		}
	}
}
