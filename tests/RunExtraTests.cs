/*
 * Each scenario starts a fresh intro run through Session helpers and then acts on it. It covers
 * the story dialog after the final gate and reward, trick zones placed by PlaceTrick, a talisman
 * pickup built on the spot, and the health potion slot. Contacts are made by sending trigger
 * messages with the runner's CharacterController. Results are read from singletons, Time.timeScale
 * and the screen text.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What a run holds besides its story: the story dialogs its quests raise, tricks and QTEs,
	/// talismans, buffs, battle items and gold drops.
	/// </summary>
	public class RunExtraTests
	{
		[Fact]
		public void TheStoryDialogOfAFinishedQuestShowsOnTheMapAndTapsCloseIt()
		{
			Isolated.Run(QuestFinishDialog);
		}

		private static void QuestFinishDialog()
		{
			using (Session game = new Session())
			{
				// Finishing the intro run and taking the reward brings the quest's story dialog
				// onto the map, with no further dialog left queued.
				game.StartIntroRun();
				game.EnterFinalGate();
				game.TakeReward();
				game.WaitFor(() => Dialog2D.Get != null);
				string screen = game.Screen();
				Assert.Contains("Dialog2D/speechBubble/speechText: \"You found the way out of the forest.\"", screen);
				Assert.Contains("Dialog2D/leftPlatform/characterName: \"Elder\"", screen);
				Assert.False(player.PlayerDialogs.isQueued);

				// A tap shows the next line once the bubble has faded; the skip button closes the rest.
				game.Run("click clickCacher");
				game.WaitFor(() => game.Screen().Contains("speechText: \"Now the herald waits for you in the village.\""), 100);
				// The skip button closes the remaining lines at once, and the map screen is active
				// again.
				game.Run("click skipButton");
				game.Frames(1);
				Assert.Null(Dialog2D.Get);
				Assert.DoesNotContain("Dialog2D", game.Screen());
				Assert.True(ScreenManager.Get.activeScreen is GlobalMapScreen);
			}
		}

		[Fact]
		public void ATrickZoneSlowsTheRunAndTheSwipedGestureFiresTheTrick()
		{
			Isolated.Run(TrickSuccess);
		}

		private static void TrickSuccess()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				CinematicScoreGestureActivator trick = game.PlaceTrick();
				// The placed trick starts enabled. Entering it slows time below 1 and turns the
				// GestureRecognizer on.
				Assert.True(trick.isTrickEnable);
				trick.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				game.Frames(2);
				Assert.True(trick.isPlayerInside);
				Assert.True(Time.timeScale < 1f);
				Assert.True(((Behaviour)GameManager.Get.GetComponent("GestureRecognizer")).enabled);

				// A line is the gesture of the zone's "Dash" ability: the trick fires and time runs again.
				game.Run("swipe right");
				game.Frames(2);
				Assert.Equal(1f, Time.timeScale);
				// Leaving after a successful trick neither marks it failed nor shows Missed!.
				trick.SendMessage("OnTriggerExit", PlayerMotor.Get.GetComponent<CharacterController>());
				game.Frames(5);
				Assert.False(trick.isTrickAlreadyFailed);
				Assert.DoesNotContain("Missed!", game.Screen());
			}
		}

		[Fact]
		public void LeavingATrickZoneWithoutAGestureFailsTheTrick()
		{
			Isolated.Run(TrickFailure);
		}

		private static void TrickFailure()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				CinematicScoreGestureActivator trick = game.PlaceTrick();
				trick.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				game.Frames(2);
				// Leaving without a gesture marks the trick failed, sets time back to 1, turns the
				// recognizer off and shows Missed! on the run HUD.
				trick.SendMessage("OnTriggerExit", PlayerMotor.Get.GetComponent<CharacterController>());
				game.Frames(2);
				Assert.True(trick.isTrickAlreadyFailed);
				Assert.Equal(1f, Time.timeScale);
				Assert.False(((Behaviour)GameManager.Get.GetComponent("GestureRecognizer")).enabled);
				Assert.Contains("RunHUD/redLabel: \"Missed!\"", game.Screen());
			}
		}

		[Fact]
		public void AnInvulnerabilityTalismanGivesItsBuffAndScoreAndTheBuffRunsOut()
		{
			Isolated.Run(Talisman);
		}

		private static void Talisman()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				// The pickup is a child with a collider under a Talisman container inside the
				// level. One frame lets the bonus start before contact.
				GameObject container = new GameObject("Talisman");
				container.transform.parent = GameManager.Get.Level.transform;
				GameObject pickup = new GameObject("TalismanItem");
				pickup.transform.parent = container.transform;
				pickup.AddComponent<BoxCollider>();
				InvulnerabilityBonus bonus = pickup.AddComponent<InvulnerabilityBonus>();
				bonus.ScoreCost = 25;
				game.Frames(1);

				// The first contact gives the Invulnerability buff with more than 4 seconds left,
				// and it adds the ScoreCost of 25 to the score.
				pickup.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				Assert.NotNull(PlayerBuffsContainer.get.GetBuff(typeof(Invulnerability)));
				Assert.Equal(25, player.PlayerLevelInfo.Get.currentScore);
				Assert.True(PlayerBuffsContainer.get.GetTimeToEndBuffByType(typeof(Invulnerability)) > 4f);

				// A second contact with the taken talisman gives nothing more.
				pickup.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
				Assert.Equal(25, player.PlayerLevelInfo.Get.currentScore);

				// The buff then runs out on its own within the wait limit of 1000.
				game.WaitFor(() => PlayerBuffsContainer.get.GetBuff(typeof(Invulnerability)) == null, 1000);
			}
		}

		[Fact]
		public void TheHealthPotionSlotHealsTheRunnerAndCountsDown()
		{
			Isolated.Run(HealthPotion);
		}

		private static void HealthPotion()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				// Health set to 40 becomes 90 after the slot is pressed, a heal of 50. The slot's
				// Health count drops to 2, and the HUD's amount label shows it.
				player.PlayerLevelInfo.Get.HitPoints = 40;
				game.Run("click btnRunSlot");
				Assert.Equal(90, player.PlayerLevelInfo.Get.HitPoints);
				Assert.Equal(2, PlayerMotor.Get.GetComponent<BattleItemsManager>().Get(BattleItemType.Health).CurrentCount);
				Assert.Contains("RunHUD/amountLabel: \"2\"", game.Screen());
			}
		}
	}
}
