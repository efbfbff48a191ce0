using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The in-run 3D dialogs a level shows: through its dialog trigger for a dialog goal, and
	/// through a cinematic's dialog event.
	/// </summary>
	public class StoryMoreTests
	{
		/// <summary>
		/// The forest's trap level opened through the debug quest dialog with its quest, which opens
		/// with the goal "play dialog 2" (a trick offer on the way answered "Play", the window
		/// before the run closed).
		/// </summary>
		private static void StartDialogRun(Session game)
		{
			game.OpenQuestEnterWindow(3);
			game.Run("click BtnPlay");
			if (game.Screen().Contains("BtnRight [button]"))
			{
				game.Run("click BtnRight");
			}
			game.WaitFor(() => RunWndPauseBuy.Get != null, 600);
			game.Run("click BtnContinue");
			game.WaitFor(() => RunWndPauseBuy.Get == null && Object.FindObjectOfType(typeof(Dialog3DActivate)) != null, 1500);
			game.Frames(1);
		}

		/// <summary>
		/// The level's dialog trigger, entered by the given collider (the contact the engine
		/// stand-in does not make).
		/// </summary>
		private static void EnterDialogTrigger(Component collider)
		{
			((Component)Object.FindObjectOfType(typeof(Dialog3DActivate))).SendMessage("OnTriggerEnter", collider);
		}

		[Fact]
		public void TheLevelsDialogTriggerPausesTheRunForTheDialogThatTapsStepAndClose()
		{
			Isolated.OnMap(TriggerDialog);
		}

		private static void TriggerDialog(Session game)
		{
			StartDialogRun(game);
			Assert.Equal(2, MissionsManager.instance.GetDialogIdForCurrentMission());

			EnterDialogTrigger(PlayerMotor.Get.GetComponent<CharacterController>());
			game.Frames(1);
			Assert.True(WindowManager.Get.activeWindow is Dialog3D);
			Assert.Equal(0f, Time.timeScale);
			string screen = game.Screen();
			Assert.Contains("Dialog3D/leftNpc/npcText: \"Halt! The bridge ahead is guarded.\"", screen);
			Assert.DoesNotContain("rightNpc", screen);
			Assert.Contains("Dialog3D/skipButton/Label: \"Skip\"", screen);

			game.Run("click clickCacher");
			screen = game.Screen();
			Assert.Contains("Dialog3D/rightNpc/npcText: \"Then I will run through them.\"", screen);
			Assert.DoesNotContain("leftNpc", screen);

			game.Run("click clickCacher");
			game.Frames(1);
			Assert.False(WindowManager.Get.activeWindow is Dialog3D);
			Assert.DoesNotContain("Dialog3D", game.Screen());
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(-1, MissionsManager.instance.GetDialogIdForCurrentMission());
		}

		[Fact]
		public void TheDialogTriggerIgnoresOtherColliders()
		{
			Isolated.OnMap(TriggerWithoutDialog);
		}

		private static void TriggerWithoutDialog(Session game)
		{
			StartDialogRun(game);
			GameObject other = new GameObject("Rat");
			other.transform.parent = GameManager.Get.Level.transform;
			EnterDialogTrigger(other.AddComponent<BoxCollider>());
			game.Frames(1);
			Assert.False(WindowManager.Get.activeWindow is Dialog3D);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(2, MissionsManager.instance.GetDialogIdForCurrentMission());
		}

		/// <summary>
		/// A cinematic's dialog event (the event with no target object) as CinematicRound hands it
		/// to its manager.
		/// </summary>
		private static void DialogEvent(CinematicManager manager, string dialogId)
		{
			CinematicEvent cinematicEvent = new CinematicEvent();
			cinematicEvent.DialogId = dialogId;
			manager.ShowDialog(cinematicEvent);
		}

		[Fact]
		public void ACinematicDialogEventShowsItsDialogOnceAndSkipClosesItAtOnce()
		{
			Isolated.OnMap(CinematicDialog);
		}

		private static void CinematicDialog(Session game)
		{
			StartDialogRun(game);
			GameObject holder = new GameObject("Cinematic");
			holder.transform.parent = GameManager.Get.Level.transform;
			CinematicManager manager = holder.AddComponent<CinematicManager>();
			game.Frames(1);

			DialogEvent(manager, "bridge");
			game.Frames(1);
			Assert.False(WindowManager.Get.activeWindow is Dialog3D);
			Assert.Equal(1f, Time.timeScale);

			DialogEvent(manager, "2");
			game.Frames(1);
			Dialog3D dialog = WindowManager.Get.activeWindow as Dialog3D;
			Assert.NotNull(dialog);
			Assert.Equal(0f, Time.timeScale);
			DialogEvent(manager, "1");
			game.Frames(1);
			Assert.Same(dialog, WindowManager.Get.activeWindow);
			Assert.Contains("leftNpc/npcText: \"Halt! The bridge ahead is guarded.\"", game.Screen());

			game.Run("click skipButton");
			game.Frames(1);
			Assert.DoesNotContain("Dialog3D", game.Screen());
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(-1, MissionsManager.instance.GetDialogIdForCurrentMission());
		}
	}
}
