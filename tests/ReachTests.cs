/*
 * Starts fresh runs of the intro level and skips its opening once the Skip label shows. Contacts
 * are made by sending OnTriggerEnter directly with the runner's CharacterController. The last maze
 * element's final gate completes the missions and opens the exit HUD, and a barrel's hit lowers
 * the health shown on the run HUD.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The intro level's exit hall: the runner meets the final gate at the level's end.
	/// </summary>
	public class ReachTests
	{
		[Fact]
		public void TheIntroLevelEndsInTheFinalGateHallWhoseGateFinishesTheRun()
		{
			Isolated.Run(FinalGateHall);
		}

		private static void FinalGateHall()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => game.Screen().Contains("skipButton/skipLabel: \"Skip\""));
				game.Run("click Skip");
				HallFinalGateOpen gate = null;
				game.WaitFor(() => (gate = Object.FindObjectOfType(typeof(HallFinalGateOpen)) as HallFinalGateOpen) != null);
				// The gate must be the first object of the last maze element, which places it at
				// the level's end.
				MazeElement last = MazeGenerator.Get.MazeElements[MazeGenerator.Get.MazeElements.Count - 1];
				Assert.Same(gate.gameObject, last.ObjList[0].go);
				// Missions are still incomplete before the gate, so the completion is shown to
				// come from this contact.
				Assert.False(MissionsManager.instance.IsMissionsComplete());
				game.Frames(1);

				gate.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				Assert.True(MissionsManager.instance.IsMissionsComplete());
				game.WaitFor(() => ExitLocationHUD.Get != null);
			}
		}

		[Fact]
		public void ABarrelsHitLowersTheHealthTheRunHudShows()
		{
			Isolated.Run(BarrelHit);
		}

		private static void BarrelHit()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => game.Screen().Contains("skipButton/skipLabel: \"Skip\""));
				game.Run("click Skip");
				game.WaitFor(() => Object.FindObjectOfType(typeof(Damage)) != null && RunModeScreen.runHUD.activeSelf);
				Damage barrel = Object.FindObjectOfType(typeof(Damage)) as Damage;
				// With DamageValue set to 10, the runner's 100 health falls to 90, and the HUD
				// text must show it right after the contact.
				barrel.DamageValue = 10;
				barrel.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				Assert.Contains("RunHUD/healthValue: \"90/100\"", game.Screen());
			}
		}
	}
}
