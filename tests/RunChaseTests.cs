using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The persecutor a level names (the caves level's guard) and the gates of a run.
	/// </summary>
	public class RunChaseTests
	{
		/// <summary>
		/// From the map, the caves level (its row names the guard as its enemy) until the runner is
		/// on its way.
		/// </summary>
		private static PlayerMotor StartCaves(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(2, 2);
			game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy
				&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading
				&& InitMaze.LastInitMaze != null);
			return PlayerMotor.Get.GetComponent<PlayerMotor>();
		}

		private static PlayerMotor StartIntro(Session game)
		{
			game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy
				&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading
				&& InitMaze.LastInitMaze != null);
			return PlayerMotor.Get.GetComponent<PlayerMotor>();
		}

		[Fact]
		public void TheLevelsGuardChasesTheRunnerReplayingItsMovesAndStrikesWhenItCloses()
		{
			Isolated.OnMap(Chase);
		}

		private static void Chase(Session game)
		{
			PlayerMotor runner = StartCaves(game);
			GuardAIPersecutor guard = runner.PersecutorAI;
			Assert.NotNull(guard);
			Assert.True(guard.isEnabled);
			Assert.Equal("40", BaseEnemyAIPersecutor.StandartName);
			Assert.Equal(runner.Persecutor, guard.gameObject);
			Assert.Same(GameManager.Get.Level.transform, guard.transform.parent);
			// The level's guard row: 20 s of chase, kept 5 back, 2 closer per hit, striking at 2.
			Assert.Equal(5f, guard.PersecutorDistance);
			Assert.True(guard.PersecutionTime > 15f && guard.PersecutionTime <= 20f);
			// The runner's moves are queued for the guard and replayed only once they are as old as
			// the time the runner takes to cover the guard's distance.
			game.Run("swipe left");
			Predicate<PersecutorEvent> lean = e => e.Persecuter == PersecutorEventType.Strafe && e.Strafe != 0.5f;
			game.WaitFor(() => guard.PersecutorEventList.Exists(lean), 60);
			float leaned = guard.PersecutorEventList.Find(lean).TimeEvent;
			game.WaitFor(() => !guard.PersecutorEventList.Exists(lean), 120);
			float delay = guard.PersecutorDistance / Mathf.Abs(runner.currentSpeed);
			Assert.True(Time.time - leaned >= delay - 0.1f, "replayed after " + (Time.time - leaned) + " of " + delay);
			Assert.True(Time.time - leaned < delay + 0.3f, "replayed after " + (Time.time - leaned) + " of " + delay);
			// Two hits on the runner bring the guard into striking range: it strikes.
			runner.Damage(5);
			Assert.Equal(3f, guard.TargetPersecutorDistance);
			runner.Damage(5);
			game.WaitFor(() => guard.PersecutorDistance <= 2f, 120);
			Assert.Equal(5f, guard.TargetPersecutorDistance);
			Assert.Contains(guard.PersecutorEventList, e => e.Persecuter == PersecutorEventType.AttackWide);
			int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
			// The blade lands when the strike animation's curve opens (no clips here: set it).
			guard.GetComponent<BaseEnemyAnimation>().animatorController.SetFloat("AttackEnabled", 1f);
			game.WaitFor(() => player.PlayerLevelInfo.Get.HitPoints < hitPoints, 60);
		}

		[Fact]
		public void TheRunnerWhoOutlastsTheChaseIsLeftBehind()
		{
			Isolated.OnMap(Escape);
		}

		private static void Escape(Session game)
		{
			PlayerMotor runner = StartCaves(game);
			GuardAIPersecutor guard = runner.PersecutorAI;
			GuardAI mind = guard.GetComponent<GuardAI>();
			guard.PersecutionTime = 0.5f;
			game.WaitFor(() => !guard.isEnabled, 120);
			Assert.Null(runner.PersecutorAI);
			Assert.Null(runner.Persecutor);
			Assert.False(mind.isIgnoreLifeTime);
			// No more moves are queued for it.
			int queued = guard.PersecutorEventList.Count;
			game.Run("swipe right");
			game.Frames(10);
			Assert.Equal(queued, guard.PersecutorEventList.Count);
		}

		[Fact]
		public void OneHitBringsTheGuardCloserWithoutAStrikeThenItFallsBackAfterItsNormalTime()
		{
			Isolated.OnMap(OneHit);
		}

		private static void OneHit(Session game)
		{
			PlayerMotor runner = StartCaves(game);
			GuardAIPersecutor guard = runner.PersecutorAI;
			runner.Damage(5);
			Assert.Equal(3f, guard.TargetPersecutorDistance);
			game.WaitFor(() => guard.PersecutorDistance == 3f, 120);
			Assert.DoesNotContain(guard.PersecutorEventList, e => e.Persecuter == PersecutorEventType.AttackWide);
			// The guard row's normal time (3 s) later it drops back to its full distance.
			float closed = Time.time;
			game.WaitFor(() => guard.TargetPersecutorDistance == 5f, 600);
			Assert.True(Time.time - closed > 2.5f, "fell back after " + (Time.time - closed));
			game.WaitFor(() => guard.PersecutorDistance == 5f, 120);
			Assert.True(guard.isEnabled);
		}

		[Fact]
		public void ALevelThatNamesNoEnemyHasNoPersecutor()
		{
			Isolated.Run(NoEnemy);
		}

		private static void NoEnemy()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy && !LevelResourceManager.isLoading
					&& InitMaze.LastInitMaze != null);
				PlayerMotor runner = PlayerMotor.Get.GetComponent<PlayerMotor>();
				Assert.Equal(string.Empty, BaseEnemyAIPersecutor.StandartName);
				Assert.Null(runner.Persecutor);
				Assert.Null(runner.PersecutorAI);
				// Hits and moves with no guard change nothing.
				runner.Damage(5);
				game.Run("swipe left");
				game.Frames(5);
				Assert.Null(runner.Persecutor);
			}
		}

		/// <summary>
		/// A gate ahead of the runner in the intro run as the level places it: its maze object (the
		/// key it asks for, once only or not) and its zones facing the runner.
		/// </summary>
		private static GameObject PlaceGate(Session game, PlayerMotor runner, int key, bool once)
		{
			GameObject gate = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Gate"));
			gate.transform.parent = GameManager.Get.Level.transform;
			gate.transform.position = runner.transform.position + runner.transform.forward * 5f;
			gate.transform.eulerAngles = runner.transform.eulerAngles;
			MazeObj obj = new MazeObj(null, "Gate", gate.transform.position, 0);
			obj.Value = key;
			obj.Open_once = once;
			gate.AddComponent<MazeObjTracker>().MObj = obj;
			gate.GetComponentInChildren<GateOpen>().ColliderDirections = new List<int> { 0 };
			game.Frames(2);
			return gate;
		}

		[Fact]
		public void TheRunnersKeyOpensItsGateAndAOnceGateShutsBehindIt()
		{
			Isolated.Run(GateWithKey);
		}

		private static void GateWithKey()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = StartIntro(game);
				GameObject gate = PlaceGate(game, runner, 7, true);
				Animation leaves = gate.GetComponentInChildren<Animation>();
				runner.GetComponent<PlayerBuffsContainer>().AddBuff(new Key(7, false));
				int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);
				GateOpen open = gate.GetComponentInChildren<GateOpen>();
				Session.Touch(open, runner, "OnTriggerEnter");
				Assert.True(leaves.IsPlaying("Opening"));
				Session.Touch(open, runner, "OnTriggerExit");
				Assert.Equal(heading, Mathf.RoundToInt(runner.transform.eulerAngles.y));
				// Through it, a gate that opens once shuts for good: the key no longer opens it.
				MazeObj obj = gate.GetComponent<MazeObjTracker>().MObj;
				Session.Touch(gate.GetComponentInChildren<GateClose>(), runner, "OnTriggerExit");
				Assert.False(obj.GateEnabled);
				leaves.Stop();
				Session.Touch(open, runner, "OnTriggerEnter");
				Assert.False(leaves.IsPlaying("Opening"));
			}
		}

		[Fact]
		public void AGateWithoutItsKeyStaysShutAndTurnsTheRunnerBack()
		{
			Isolated.Run(GateWithoutKey);
		}

		private static void GateWithoutKey()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = StartIntro(game);
				GameObject gate = PlaceGate(game, runner, 7, false);
				Animation leaves = gate.GetComponentInChildren<Animation>();
				// A key of another gate does not open it.
				runner.GetComponent<PlayerBuffsContainer>().AddBuff(new Key(3, false));
				int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);
				GateOpen open = gate.GetComponentInChildren<GateOpen>();
				Session.Touch(open, runner, "OnTriggerEnter");
				Assert.False(leaves.IsPlaying("Opening"));
				Session.Touch(open, runner, "OnTriggerExit");
				Assert.Equal(((heading + 180) % 360), Mathf.RoundToInt(runner.transform.eulerAngles.y) % 360);
				// A gate that asks for no key opens for anyone, and a gate not once-only stays usable.
				GameObject free = PlaceGate(game, runner, 0, false);
				Animation freeLeaves = free.GetComponentInChildren<Animation>();
				Session.Touch(free.GetComponentInChildren<GateClose>(), runner, "OnTriggerExit");
				Assert.True(free.GetComponent<MazeObjTracker>().MObj.GateEnabled);
				Session.Touch(free.GetComponentInChildren<GateOpen>(), runner, "OnTriggerEnter");
				Assert.True(freeLeaves.IsPlaying("Opening"));
			}
		}
	}
}
