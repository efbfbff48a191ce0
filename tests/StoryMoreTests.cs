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
		/// The run's quest given a first goal "play dialog 2", its goals rebuilt as a level start
		/// builds them.
		/// </summary>
		private static void AddDialogGoal()
		{
			QuestData quest = QuestsStorage.Get.getQuest(MissionsManager.instance.GetCurrentQuestId());
			QuestGoalData goal = new QuestGoalData();
			goal.id = 99;
			goal.questId = quest.id;
			goal.goalType = 7;
			goal.sequence = 0;
			goal.counter = 1;
			goal.value1 = 2;
			goal.description = "quest_goal.1";
			quest.goalsList.Add(goal);
			MissionsManager.instance.CreateMissions(MazeGenerator.Get.GetLastLevelId);
		}

		/// <summary>
		/// The level's dialog trigger, entered by the given collider (the contact the engine
		/// stand-in does not make).
		/// </summary>
		private static void EnterDialogTrigger(Session game, Component collider)
		{
			GameObject trigger = new GameObject("Dialog3DTrigger");
			trigger.transform.parent = GameManager.Get.Level.transform;
			trigger.AddComponent<BoxCollider>();
			trigger.AddComponent<Dialog3DActivate>();
			game.Frames(1);
			trigger.SendMessage("OnTriggerEnter", collider);
		}

		[Fact]
		public void TheLevelsDialogTriggerPausesTheRunForTheDialogThatTapsStepAndClose()
		{
			Isolated.Run(TriggerDialog);
		}

		private static void TriggerDialog()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				AddDialogGoal();
				Assert.Equal(2, MissionsManager.instance.GetDialogIdForCurrentMission());

				EnterDialogTrigger(game, PlayerMotor.Get.GetComponent<CharacterController>());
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
		}

		[Fact]
		public void TheDialogTriggerIgnoresOtherCollidersAndRunsWithoutADialogGoal()
		{
			Isolated.Run(TriggerWithoutDialog);
		}

		private static void TriggerWithoutDialog()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				Assert.Equal(-1, MissionsManager.instance.GetDialogIdForCurrentMission());
				EnterDialogTrigger(game, PlayerMotor.Get.GetComponent<CharacterController>());
				game.Frames(1);
				Assert.False(WindowManager.Get.activeWindow is Dialog3D);
				Assert.Equal(1f, Time.timeScale);

				AddDialogGoal();
				GameObject other = new GameObject("Rat");
				other.transform.parent = GameManager.Get.Level.transform;
				EnterDialogTrigger(game, other.AddComponent<BoxCollider>());
				game.Frames(1);
				Assert.False(WindowManager.Get.activeWindow is Dialog3D);
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(2, MissionsManager.instance.GetDialogIdForCurrentMission());
			}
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
			Isolated.Run(CinematicDialog);
		}

		private static void CinematicDialog()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				GameObject holder = new GameObject("Cinematic");
				holder.transform.parent = GameManager.Get.Level.transform;
				CinematicManager manager = holder.AddComponent<CinematicManager>();
				game.Frames(1);

				DialogEvent(manager, "%DIALOG%");
				DialogEvent(manager, "bridge");
				game.Frames(1);
				Assert.False(WindowManager.Get.activeWindow is Dialog3D);
				Assert.Equal(1f, Time.timeScale);

				AddDialogGoal();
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
}
