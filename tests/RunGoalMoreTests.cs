using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The goal quest after the distance-and-score quest: collect points, destroy an object (whose
	/// after events open a gate, choose the next maze part and apply a bonus), kill a typed enemy,
	/// then the exit; its run also holds a gold pool of its own.
	/// </summary>
	public class RunGoalMoreTests
	{
		private const int Quest = 5;
		private const int PointGoal = 7;
		private const int DestroyGoal = 8;
		private const int KillGoal = 9;
		private const int ExitGoal = 10;

		/// <summary>
		/// The level's object of that name, once the maze has built it near the runner.
		/// </summary>
		private static MazeObj Placed(Session game, string name)
		{
			MazeObj placed = null;
			game.WaitFor(() => MazeGenerator.Get.MazeElements.Exists(e => (placed = e.ObjList.Find(o => o.prefabName == name && o.go != null)) != null), 1500);
			return placed;
		}

		[Fact]
		public void PointDestroyAndTypedKillGoalsChainAndTheDestroyEventsOpenTheGateAndApplyTheBonus()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			game.StartQuestRun(Quest);
			game.StartFromShop();
			Assert.Equal(PointGoal, Session.CurrentGoal());
			Mission points = MissionsManager.instance.GetCurrentMission();
			Assert.Equal("0/2", points.getStatus());

			// The level's coins come first: a pickup of another object id does not count. Its two
			// points, taken as the runner passes them, do.
			game.WaitFor(() => GoldDropManager.Get.earnedGold == 3, 1500);
			Assert.Equal("0/2", points.getStatus());
			game.WaitFor(() => Session.CurrentGoal() == DestroyGoal, 1500);
			// each point adds the mana a point is worth, up to what the worn suit holds
			Assert.Equal(2 * PlayerSkills.Get.ManaCost, PlayerLevelInfo.Get.currentMana);
			Assert.Equal(50, PlayerLevelInfo.Get.maxMana);

			// Running into the barrel the level places next destroys it and fires the after events.
			Assert.Null(PlayerBuffsContainer.get.GetBuff(typeof(Key)));
			int pool = GoldDropManager.Get.avalibleGold;
			Assert.True(pool >= 20);
			// Destroying another object does not count, nor does a kill of another difficulty below.
			MissionsManager.instance.OnDestroyGameObject(new MazeObj(null, "Barrel", PlayerMotor.Get.transform.position, 0) { ObjectId = 56 });
			Assert.Equal(DestroyGoal, Session.CurrentGoal());
			Placed(game, "Barrel");
			game.Run("reach Barrel");
			Assert.Equal(KillGoal, Session.CurrentGoal());
			Assert.NotNull(PlayerBuffsContainer.get.GetBuff(typeof(Key)));
			Assert.Equal(3, LevelTreeNode.NextPartId);
			// The bonus holds 200 gold, but a run pays out no more than its pool.
			Assert.Equal(3 + pool, GoldDropManager.Get.earnedGold);
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);

			// The guard after it is of the goal's difficulty; the swiped attack fells it.
			Assert.Equal(2, EnemiesStorage.Get.GetEnemiesDataById(Placed(game, "Guard").ObjectId).Difficulty);
			MissionsManager.instance.CheckMissionKillTypedEnemy(1, 4, 1, 0);
			Assert.Equal(KillGoal, Session.CurrentGoal());
			game.Run("enter Guard");
			game.Run("swipe up");
			game.WaitFor(() => Session.CurrentGoal() == ExitGoal, 300);
			Assert.False(MissionsManager.instance.IsMissionsComplete());
		}

		[Fact]
		public void TheIntroRunHasNoGoldPoolSoAGoldBonusPaysNothing()
		{
			Isolated.Run(IntroGold);
		}

		private static void IntroGold()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				Assert.Equal(0, GoldDropManager.Get.avalibleGold);
				Assert.False(GoldDropManager.Get.IsAvalibleGold());
				RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(4));
				Assert.Equal(0, GoldDropManager.Get.earnedGold);
				Assert.Equal(0, GoldDropManager.Get.GetGold(1));
			}
		}

		[Fact]
		public void AKnifeIsThrownOnlyWhileTheRunnerStandsAndCountsDownWhenItLeavesTheHand()
		{
			Isolated.Run(Knife);
		}

		private static void Knife()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				BattleItemsManager items = PlayerMotor.Get.GetComponent<BattleItemsManager>();
				items.Add(BattleItemType.Knife, 2, 0);
				items.Add(BattleItemType.Knife, 1, 0);
				BattleItem knife = items.Get(BattleItemType.Knife);
				Assert.Equal(3, knife.CurrentCount);
				Animator animator = PlayerMotor.Get.GetComponent<PlayerAnimation>().animatorController;

				// While running nothing is thrown.
				knife.applyEffect();
				animator.SetFloat("Knife", 1f);
				game.Frames(2);
				Assert.Equal(3, knife.CurrentCount);
				animator.SetFloat("Knife", 0f);

				// Standing, the throw starts; the knife leaves at the release frame of the clip.
				PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController.State = PlayerState.Idle;
				knife.applyEffect();
				game.Frames(2);
				Assert.Equal(3, knife.CurrentCount);
				animator.SetFloat("Knife", 1f);
				game.Frames(1);
				Assert.Equal(2, knife.CurrentCount);
				Assert.NotNull(Object.FindObjectOfType(typeof(CrossbowArrow)));
			}
		}
	}
}
