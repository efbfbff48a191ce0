using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The gold and quest item goals of a run and the quest's splash pictures: a quest with no gold
	/// pool asks for coins, then for quest items, then the exit, whose own splash the results show.
	/// </summary>
	public class RunMissionTests
	{
		private const int Quest = 21;
		private const int GoldGoal = 21;
		private const int ItemGoal = 22;
		private const int ExitGoal = 23;

		/// <summary>
		/// Plays the quest; its enter window shows the location's picture.
		/// </summary>
		private static void StartQuestRun(Session game)
		{
			game.StartQuestRun(Quest, () => Assert.Equal("forest", TextureName(EnterLocationHUD.Get.backgroundImage)));
		}

		private static string TextureName(UIWidget widget)
		{
			return widget.mainTexture == null ? null : widget.mainTexture.name;
		}

		/// <summary>
		/// A pickup at the runner, taken by its magnet.
		/// </summary>
		private static void Take(Session game, GameObject container)
		{
			container.transform.parent = GameManager.Get.Level.transform;
			container.transform.position = PlayerMotor.Get.transform.position + Vector3.up * 0.5f;
			game.WaitFor(() => container == null, 30);
		}

		private static void TakeQuestItem(Session game)
		{
			GameObject container = new GameObject("QuestItem");
			GameObject quest = new GameObject("QuestObjectItem");
			quest.transform.parent = container.transform;
			GameObject particles = new GameObject("Particles");
			particles.transform.parent = quest.transform;
			particles.AddComponent<MeshRenderer>();
			QuestObjectItem item = quest.AddComponent<QuestObjectItem>();
			item.Partikles = particles.AddComponent<ParticleSystem>();
			item.inWave = new GameObject("inWave");
			item.SoundGet = string.Empty;
			item.inWave.transform.parent = quest.transform;
			item.MinXZMagnetRadius = 1f;
			// The item looks up the current goal while the runner is still away from it.
			container.transform.parent = GameManager.Get.Level.transform;
			container.transform.position = PlayerMotor.Get.transform.position + Vector3.up * 50f;
			game.Frames(1);
			Take(game, container);
		}

		[Fact]
		public void CoinsFillTheGoldGoalQuestItemsTheArtikulGoalAndTheResultsShowTheExitSplash()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			StartQuestRun(game);
			Assert.Equal(GoldGoal, Session.CurrentGoal());
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);
			game.WaitFor(() => game.Screen().Contains("RunHUD/missionInfoGold/value: \"0/3\""), 30);
			// The gold goal's after event picks the maze group, so the level keeps its parts in groups.
			Assert.True(MissionsManager.instance.IsExistEventLoadGroupPart());
			Assert.Equal(0, LevelTreeNode.CurrentGroupId);

			game.TakeCoin();
			game.TakeCoin();
			Assert.Equal("2/3", MissionsManager.instance.GetCurrentMission().getStatus());
			game.TakeCoin();
			Assert.Equal(ItemGoal, Session.CurrentGoal());
			Assert.Equal(2, LevelTreeNode.CurrentGroupId);

			TakeQuestItem(game);
			Assert.Equal("1/2", MissionsManager.instance.GetCurrentMission().getStatus());
			TakeQuestItem(game);
			Assert.Equal(ExitGoal, Session.CurrentGoal());

			GameObject part = (GameObject)Object.Instantiate(Resources.Load("Halls/FinalGate"));
			part.transform.parent = GameManager.Get.Level.transform;
			game.Frames(1);
			part.SendMessage("OnTriggerEnter", PlayerMotor.Get.GetComponent<CharacterController>());
			Assert.True(MissionsManager.instance.IsMissionsComplete());
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
			Assert.Equal("forest_exit", TextureName(ExitLocationHUD.Get.backgroundImage));
		}

		[Fact]
		public void WithNoPoolAGoldBonusPaysOnlyWhatTheGoldGoalStillNeeds()
		{
			Isolated.OnMap(GoldNeed);
		}

		private static void GoldNeed(Session game)
		{
			StartQuestRun(game);
			Assert.True(GoldDropManager.Get.IsAvalibleGold());

			// The bonus holds 200 gold: the goal still needs 3 coins.
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(3, GoldDropManager.Get.earnedGold);
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);

			game.TakeCoin();
			Assert.Equal(4, GoldDropManager.Get.earnedGold);
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(6, GoldDropManager.Get.earnedGold);

			// Once the goal is done, nothing more is paid.
			game.TakeCoin();
			game.TakeCoin();
			Assert.Equal(ItemGoal, Session.CurrentGoal());
			Assert.False(GoldDropManager.Get.IsAvalibleGold());
			RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
			Assert.Equal(8, GoldDropManager.Get.earnedGold);
		}

		[Fact]
		public void AQuestItemTakenBeforeItsGoalCountsForNothingAndTheGoalStopsAtItsCount()
		{
			Isolated.OnMap(EarlyItem);
		}

		private static void EarlyItem(Session game)
		{
			StartQuestRun(game);
			TakeQuestItem(game);
			Assert.Equal(GoldGoal, Session.CurrentGoal());
			Assert.Equal("0/3", MissionsManager.instance.GetCurrentMission().getStatus());

			game.TakeCoin();
			game.TakeCoin();
			game.TakeCoin();
			Mission items = MissionsManager.instance.GetCurrentMission();
			Assert.Equal("0/2", items.getStatus());
			TakeQuestItem(game);
			TakeQuestItem(game);
			TakeQuestItem(game);
			Assert.Equal("2/2", items.getStatus());
			Assert.True(items.isComplete());
			Assert.Equal(ExitGoal, Session.CurrentGoal());
		}

		[Fact]
		public void AFailedRunShowsTheFailSplashInsteadOfTheExitGoalOne()
		{
			Isolated.OnMap(FailSplash);
		}

		private static void FailSplash(Session game)
		{
			StartQuestRun(game);
			ExitLocationHUD.Show(Quest, player.PlayerLevelInfo.Get.CurrentLocationId, MazeGenerator.MazeGen.GetLastLevelId, 12, true);
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.backgroundImage.mainTexture != null, 300);
			Assert.Equal("mission_fail", TextureName(ExitLocationHUD.Get.backgroundImage));
		}
	}
}
