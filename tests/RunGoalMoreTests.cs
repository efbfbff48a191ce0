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
		/// A mana point pickup of the given object id at the runner, taken by its magnet.
		/// </summary>
		private static void TakePoint(Session game, int objectId)
		{
			GameObject container = new GameObject("Point");
			container.transform.parent = GameManager.Get.Level.transform;
			container.transform.position = PlayerMotor.Get.transform.position + Vector3.up * 0.5f;
			GameObject point = new GameObject("PointItem");
			point.transform.parent = container.transform;
			point.transform.localPosition = Vector3.zero;
			ScoreItem item = point.AddComponent<ScoreItem>();
			item.ForcedObjectId = objectId;
			item.ManaCost = 1;
			item.SoundGet = string.Empty;
			item.MinXZMagnetRadius = 1f;
			game.WaitFor(() => container == null, 30);
		}

		private static MazeObj Destroyed(int objectId)
		{
			MazeObj obj = new MazeObj(null, "Barrel", PlayerMotor.Get.transform.position, 0);
			obj.ObjectId = objectId;
			return obj;
		}

		[Fact]
		public void PointDestroyAndTypedKillGoalsChainAndTheDestroyEventsOpenTheGateAndApplyTheBonus()
		{
			Isolated.OnMap(GoalChain);
		}

		private static void GoalChain(Session game)
		{
			game.StartQuestRun(Quest);
			Assert.Equal(PointGoal, Session.CurrentGoal());
			Mission points = MissionsManager.instance.GetCurrentMission();
			Assert.Equal("0/2", points.getStatus());

			// A pickup of another object id does not count.
			TakePoint(game, 78);
			Assert.Equal("0/2", points.getStatus());
			TakePoint(game, 77);
			Assert.Equal("1/2", points.getStatus());
			TakePoint(game, 77);
			Assert.Equal(DestroyGoal, Session.CurrentGoal());

			// Destroying another object leaves the goal; the right one fires its after events.
			MissionsManager.instance.OnDestroyGameObject(Destroyed(56));
			Assert.Equal(DestroyGoal, Session.CurrentGoal());
			Assert.Null(PlayerBuffsContainer.get.GetBuff(typeof(Key)));
			int pool = GoldDropManager.Get.avalibleGold;
			Assert.True(pool >= 20);
			Assert.Equal(0, GoldDropManager.Get.earnedGold);
			MissionsManager.instance.OnDestroyGameObject(Destroyed(55));
			Assert.Equal(KillGoal, Session.CurrentGoal());
			Assert.NotNull(PlayerBuffsContainer.get.GetBuff(typeof(Key)));
			Assert.Equal(3, LevelTreeNode.NextPartId);
			// The bonus holds 200 gold, but a run pays out no more than its pool.
			Assert.Equal(pool, GoldDropManager.Get.earnedGold);
			Assert.Equal(0, GoldDropManager.Get.avalibleGold);

			// The typed kill counts only an enemy of the goal's difficulty.
			MissionsManager.instance.CheckMissionKillTypedEnemy(1, 4, 1, 0);
			Assert.Equal(KillGoal, Session.CurrentGoal());
			MissionsManager.instance.CheckMissionKillTypedEnemy(2, 4, 1, 0);
			Assert.Equal(ExitGoal, Session.CurrentGoal());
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
