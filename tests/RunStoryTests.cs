using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The intro level a first start goes into: its cut scenes, the run HUD and the quest goal, the
	/// results window and the way back to the global map.
	/// </summary>
	public class RunStoryTests
	{
		/// <summary>
		/// The runner enters the level's final gate (the contact the engine stand-in does not make).
		/// </summary>
		private static void EnterFinalGate(Session game)
		{
			HallFinalGateOpen gate = Object.FindObjectOfType(typeof(HallFinalGateOpen)) as HallFinalGateOpen;
			if (gate == null)
			{
				GameObject part = (GameObject)Object.Instantiate(Resources.Load("Halls/FinalGate"));
				part.transform.parent = GameManager.Get.Level.transform;
				gate = part.GetComponent<HallFinalGateOpen>();
				game.Frames(1);
			}
			gate.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
		}

		[Fact]
		public void IntroLevelOpensWithItsCutSceneThatSkipEnds()
		{
			Isolated.Run(IntroCutScene);
		}

		private static void IntroCutScene()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => game.Screen().Contains("The elder sends you into the forest."));
				Assert.True(CutScenesPlayer.Get.IsPlay);
				Assert.False(RunModeScreen.runHUD.activeSelf);
				Assert.True(UserCutScenesStorage.Get.IsCutScenePlaying(1));

				game.Run("click Skip");
				game.WaitFor(() => !CutScenesPlayer.Get.IsPlay);
				Assert.True(RunModeScreen.runHUD.activeSelf);
				Assert.Equal(1f, Time.timeScale);
				Assert.DoesNotContain("skipButton", game.Screen());
				Assert.False(CutScenesManager.Get.NeedPlay(CONDITION_TYPE.BEFORE_LEVEL));
			}
		}

		[Fact]
		public void RunHudShowsTheGoalAndAbilitiesAndItsPauseButtonPauses()
		{
			Isolated.Run(RunHud);
		}

		private static void RunHud()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/title: \"Find the exit\""));
				string screen = game.Screen();
				Assert.Contains("abilityName: \"Jump over\"", screen);
				Assert.Contains("RunHUD/amountLabel: \"3\"", screen);

				game.Run("click pauseButton");
				game.WaitFor(() => RunWndPauseBuy.Get != null);
				Assert.Contains("BtnExit", game.Screen());
			}
		}

		[Fact]
		public void FinishingTheIntroClosesTheFirstStoryQuestAndOpensTheMap()
		{
			Isolated.Run(FinishIntro);
		}

		private static void FinishIntro()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				Assert.False(MissionsManager.instance.IsMissionsComplete());
				EnterFinalGate(game);
				Assert.True(MissionsManager.instance.IsMissionsComplete());

				// The cut scene after the level plays, then the results load the map behind them.
				game.WaitFor(() => CutScenesPlayer.Get.IsPlay);
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				Assert.True(UserCutScenesStorage.Get.IsCutScenePlaying(2));
				Assert.Contains("exitLocationSuccess/npcName: \"Elder\"", game.Screen());
				Assert.False(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());

				game.Run("click backgroundTouchCatcher");
				Assert.Equal(ExitLocationHUD.ExitLocationStates.STATISTIC_SHOWN, ExitLocationHUD.Get.State);
				game.Frames(40);
				game.Run("click backgroundTouchCatcher");
				game.WaitFor(() => ExitLocationHUD.Get.btnGetReward.gameObject.activeInHierarchy);
				game.Run("click btnGetReward");

				Assert.Null(ExitLocationHUD.Get);
				Assert.True(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());
				Assert.True(ScreenManager.Get.activeScreen is GlobalMapScreen);
				Assert.Contains("storyQuestDescription: \"Find the exit\"", game.Screen());
				Assert.Equal(3, player.PlayerQuest.Instance.GetCurrentStoryQuest().id);
			}
		}

		[Fact]
		public void ACoinTheRunnerReachesAddsGoldAndScoreToTheHud()
		{
			Isolated.Run(CollectCoin);
		}

		private static void CollectCoin()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				GameObject container = new GameObject("Coin");
				container.transform.parent = GameManager.Get.Level.transform;
				container.transform.position = PlayerMotor.Get.transform.position + Vector3.up * 0.5f;
				GameObject coin = new GameObject("CoinItem");
				coin.transform.parent = container.transform;
				coin.transform.localPosition = Vector3.zero;
				ScoreItem item = coin.AddComponent<ScoreItem>();
				item.ForcedObjectId = UniversalBonusWave.COIN_ID;
				item.ScoreCost = 10;
				item.SoundGet = string.Empty;
				item.MinXZMagnetRadius = 1f;

				game.WaitFor(() => container == null, 10);
				Assert.Equal(1, GoldDropManager.Get.earnedGold);
				Assert.Equal(10, player.PlayerLevelInfo.Get.currentScore);
				Assert.Contains("RunHUD/scoreValue: \"10\"", game.Screen());
			}
		}

		[Fact]
		public void GestureRecognizerNamesASwipedLineAndTimesOutOnATap()
		{
			Isolated.Run(Gestures);
		}

		private static void Gestures()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				Component recognizer = GameManager.Get.GetComponent("GestureRecognizer");
				System.Type type = recognizer.GetType();
				string recognized = "none";
				System.Action<string> onRecognized = name => recognized = name;
				System.Delegate callback = System.Delegate.CreateDelegate(type.GetNestedType("RecognizedCallback"), onRecognized.Target, onRecognized.Method);
				System.Reflection.MethodInfo start = type.GetMethod("StartRecognize");

				start.Invoke(recognizer, new object[] { new System.Collections.Generic.List<string> { "gesture_line", "gesture_v" }, callback });
				game.Run("swipe right");
				Assert.Equal("gesture_line", recognized);
				Assert.False(((Behaviour)recognizer).enabled);

				recognized = "none";
				start.Invoke(recognizer, new object[] { new System.Collections.Generic.List<string> { "gesture_line" }, callback });
				game.Run("tap 640 360");
				Assert.Equal("none", recognized);
				game.WaitFor(() => recognized != "none", 200);
				Assert.Null(recognized);
			}
		}

		[Fact]
		public void LeavingTheRunFromPauseShowsTheFailureAndKeepsTheQuestOpen()
		{
			Isolated.Run(LeaveFromPause);
		}

		private static void LeaveFromPause()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.Run("click pauseButton");
				game.WaitFor(() => RunWndPauseBuy.Get != null);
				game.Run("click BtnExit");
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				Assert.False(CutScenesPlayer.Get.IsPlay);
				Assert.False(UserCutScenesStorage.Get.IsCutScenePlaying(2));
				Assert.True(ExitLocationHUD.Get.exitLocationFailed.Visible);

				game.Run("click backgroundTouchCatcher");
				Assert.Null(ExitLocationHUD.Get);
				Assert.False(player.PlayerQuest.Instance.IsFirstStoryQuestComplete());
				Assert.False(MissionsManager.instance.IsMissionsComplete());
			}
		}
	}
}
