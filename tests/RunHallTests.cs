using System;
using System.Collections.Generic;
using evbenia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The halls level (a cross bar hall, a gate hall, a corner) built from its catalogue rows, the
	/// way onto a cross bar from the zone before it, and the bombs a runner standing under it throws.
	/// </summary>
	public class RunHallTests
	{
		private static int Normal(int angle)
		{
			return ((angle % 360) + 360) % 360;
		}

		/// <summary>
		/// A zone of the first hall, as a hall prefab holds it, fired for a runner heading the way
		/// this one runs.
		/// </summary>
		private static T Zone<T>(PlayerMotor runner) where T : CommonCollider
		{
			GameObject zone = new GameObject(typeof(T).Name);
			zone.transform.parent = MazeGenerator.Get.MazeElements[0].go.transform;
			T collider = zone.AddComponent<T>();
			collider.ColliderDirections = new List<int> { Normal(Mathf.RoundToInt(runner.transform.eulerAngles.y - zone.transform.eulerAngles.y)) };
			return collider;
		}

		/// <summary>
		/// A bar over the runner with its grip, as a cross bar hall holds it.
		/// </summary>
		private static CrossBar Bar(PlayerMotor runner, int direction, float yaw)
		{
			GameObject bar = new GameObject("CrossBar");
			bar.transform.parent = MazeGenerator.Get.MazeElements[0].go.transform;
			bar.transform.position = runner.transform.position + new Vector3(0f, 4f, 0f);
			bar.transform.eulerAngles = new Vector3(0f, yaw, 0f);
			GameObject hand = new GameObject("Hand");
			hand.transform.parent = bar.transform;
			CrossBar crossBar = bar.AddComponent<CrossBar>();
			crossBar.direction = direction;
			return crossBar;
		}

		[Fact]
		public void LeavingTheCrossBarHallsStartZoneStopsTheRunnerUnderTheBarAndTheButtonJumpsItUp()
		{
			Isolated.OnMap(CrossBarApproach);
		}

		private static void CrossBarApproach(Session game)
		{
			PlayerMotor runner = StartHalls(game);
			GameObject hall = HallOf("HallCrossBar").go;
			Assert.NotNull(hall);
			CrossbarStart start = hall.GetComponentInChildren<CrossbarStart>();
			Session.Touch(start, runner);
			Session.Touch(start, runner, "OnTriggerExit");
			Assert.True(runner.PlayerController.isStopping());
			Assert.Equal(PlayerMotor.MovementType.IdleNormal, runner.Movement);
			// While it slows down it neither changes lanes nor jumps.
			game.Run("swipe left");
			game.Run("swipe up");
			Assert.Equal(PlayerMotor.StrafePosition.Center, runner.CurrentStrafePosition);
			game.WaitFor(() => runner.PlayerController.State == PlayerState.CrossBar, 600);
			Assert.Equal(0f, runner.currentSpeed, 2);
			Assert.Equal((int)CrossBarPlayerStateProcessor.StateType.None, runner.PlayerController.GetState());

			// The attack button jumps the runner up to the bar, whose grip holds it.
			EventManager.Get.FireEvent(EngineEvent.CLICK_ATTACK_BUTTON, new EventData("empty"));
			game.WaitFor(() => runner.transform.position.y > 1f, 60);
			Assert.Equal((int)CrossBarPlayerStateProcessor.StateType.CrossBar, runner.PlayerController.GetState());
			CrossBar bar = hall.GetComponentInChildren<CrossBar>();
			Session.Touch(bar, runner);
			Assert.Equal(bar.transform.position.y - 1.7f, runner.transform.position.y, 2);
			Assert.False(runner.gravity);
			Assert.False(runner.jumpToNextCrossBar);
		}

		[Fact]
		public void ABarForAnotherHeadingOnlyLetsTheRunnerDropAndItWalksOnUnlessTheBarSaysRun()
		{
			Isolated.Run(DropFromBar);
		}

		private static void DropFromBar()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				runner.PlayerController.State = PlayerState.CrossBar;
				// A bar for runners heading its own way, met from its side.
				CrossBar bar = Bar(runner, 2, runner.transform.eulerAngles.y + 90f);
				Session.Touch(bar, runner);
				Assert.False(runner.jumpToNextCrossBar);
				runner.JumpFromCrossBar();
				Assert.Equal(new Vector3(-11f, 4f, 0f), runner.MoveVector);
				game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 300);
				Assert.Equal(PlayerMotor.MovementType.Walk, runner.Movement);

				runner.PlayerController.State = PlayerState.CrossBar;
				CrossBar runOn = Bar(runner, 2, runner.transform.eulerAngles.y + 90f);
				runOn.RunAfterCrossBar = true;
				Session.Touch(runOn, runner);
				runner.JumpFromCrossBar();
				game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 300);
				Assert.Equal(PlayerMotor.MovementType.Run, runner.Movement);
			}
		}

		/// <summary>
		/// Through the zone before a bar until the runner stands under it.
		/// </summary>
		private static void StopUnderBar(Session game, PlayerMotor runner)
		{
			CrossbarStart start = Zone<CrossbarStart>(runner);
			game.Frames(1);
			Session.Touch(start, runner);
			Session.Touch(start, runner, "OnTriggerExit");
			game.WaitFor(() => runner.PlayerController.State == PlayerState.CrossBar, 600);
		}

		private static CrossbowArrow Shell()
		{
			return (CrossbowArrow)UnityEngine.Object.FindObjectOfType(typeof(CrossbowArrow));
		}

		/// <summary>
		/// The throw's release frame: the animation curve the item waits for opens.
		/// </summary>
		private static void Release(PlayerMotor runner)
		{
			runner.GetComponent<PlayerAnimation>().animatorController.SetFloat("Bomb", 1f);
		}

		[Fact]
		public void ABombThrownUnderTheBarWithNoPursuerFliesOffAndBurstsOnItsOwn()
		{
			Isolated.Run(BombWithoutTarget);
		}

		private static void BombWithoutTarget()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				StopUnderBar(game, runner);
				BattleItemsManager items = runner.GetComponent<BattleItemsManager>();
				items.Add(BattleItemType.Bomb, 2, 0);
				BattleItem bomb = items.Get(BattleItemType.Bomb);
				bomb.applyEffect();
				game.Frames(5);
				Assert.Null(Shell());
				Assert.Equal(2, bomb.CurrentCount);
				Release(runner);
				game.Frames(1);
				CrossbowArrow shell = Shell();
				Assert.NotNull(shell);
				Assert.Equal(1, bomb.CurrentCount);
				Vector3 thrown = shell.transform.position;
				game.Frames(5);
				Assert.NotEqual(thrown, shell.transform.position);
				game.WaitFor(() => Shell() == null, 600);
				Assert.Equal(1, bomb.CurrentCount);
			}
		}

		[Fact]
		public void ABombHitsTheGuardThatCaughtUpWithTheStoppedRunner()
		{
			Isolated.OnMap(BombAtGuard);
		}

		private static void BombAtGuard(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(2, 2);
			PlayerMotor runner = game.StartRun();
			StopUnderBar(game, runner);
			GuardAIPersecutor guard = runner.PersecutorAI;
			BaseEnemyAI mind = guard.GetComponent<BaseEnemyAI>();
			int life = mind.Life;
			BattleItemsManager items = runner.GetComponent<BattleItemsManager>();
			items.Add(BattleItemType.Bomb, 1, 0);
			items.Get(BattleItemType.Bomb).applyEffect();
			Release(runner);
			game.Frames(1);
			CrossbowArrow shell = Shell();
			Assert.NotNull(shell);
			// The thrower turned nothing else into the target: the runner's body is passed through.
			shell.gameObject.SendMessage("OnTriggerEnter", runner.GetComponent<CharacterController>());
			Assert.Equal(life, mind.Life);
			shell.gameObject.SendMessage("OnTriggerEnter", guard.GetComponent<CharacterController>());
			Assert.True(mind.Life < life);
		}

		[Fact]
		public void OneBombAtATimeAndNoneWithNoneLeft()
		{
			Isolated.Run(BombRefused);
		}

		private static void BombRefused()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				StopUnderBar(game, runner);
				BattleItemsManager items = runner.GetComponent<BattleItemsManager>();
				items.Add(BattleItemType.Bomb, 1, 0);
				items.Add(BattleItemType.Bomb, 1, 0);
				BattleItem bomb = items.Get(BattleItemType.Bomb);
				Assert.Equal(2, bomb.CurrentCount);
				bomb.applyEffect();
				bomb.applyEffect();
				Release(runner);
				game.Frames(3);
				Assert.Equal(1, bomb.CurrentCount);
				Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(CrossbowArrow)));

				bomb.CurrentCount = 0;
				bomb.applyEffect();
				game.Frames(3);
				Assert.Equal(0, bomb.CurrentCount);
				Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(CrossbowArrow)));
			}
		}

		/// <summary>
		/// From the map, the halls level (its blocks: a plain hall, a cross bar hall, a gate hall
		/// asking for key 7, a corner turning right, then two plain halls and the final gate's hall
		/// the new way).
		/// </summary>
		private static PlayerMotor StartHalls(Session game)
		{
			player.PlayerLocation.instance.StartLocationByCheat(3, 3);
			return game.StartRun();
		}

		private static MazeElement HallOf(string type)
		{
			return MazeGenerator.Get.MazeElements.Find(e => e.MazeElementTypeString == type);
		}

		/// <summary>
		/// The debug level dialog starts a level by location and level, as its panel's player types it.
		/// </summary>
		private static PlayerMotor StartByDialog(Session game, string input)
		{
			LoadLevelDialog.Show();
			game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			game.Run("input InputDialog/Input " + input);
			game.Run("click BtnOk");
			PlayerMotor runner = game.StartRun();
			float z = runner.transform.position.z;
			game.WaitFor(() => runner.transform.position.z > z + 5f, 300);
			return runner;
		}

		[Fact]
		public void TheDebugLevelDialogStartsTheHallsAndTheCavesLevelsAndTheyPlay()
		{
			Isolated.OnMap(LevelsByDialog);
		}

		private static void LevelsByDialog(Session game)
		{
			StartByDialog(game, "3,3");
			Assert.NotNull(HallOf("HallCrossBar"));
			Assert.NotNull(HallOf("HallCrossGate"));
			Assert.NotNull(HallOf("HallCorner"));
			PlayerMotor runner = StartByDialog(game, "2,2");
			game.WaitFor(() => runner.PersecutorAI != null, 300);
			Assert.IsType<GuardAIPersecutor>(runner.PersecutorAI);
		}

		[Fact]
		public void TheHallsLevelBuildsItsCrossBarGateAndCornerHallsAndTheCornerTurnsTheRunner()
		{
			Isolated.OnMap(HallsLevel);
		}

		private static void HallsLevel(Session game)
		{
			PlayerMotor runner = StartHalls(game);
			MazeGenerator maze = MazeGenerator.Get;
			Assert.Equal(new List<string> { "Hall1", "HallCrossBar", "HallCrossGate", "HallCorner", "Hall1", "Hall1", "Hall1" },
				maze.MazeElements.ConvertAll(e => e.MazeElementTypeString));
			Assert.Equal(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 40), new Vector3(0, 0, 80), new Vector3(0, 0, 120),
				new Vector3(40, 0, 120), new Vector3(80, 0, 120), new Vector3(120, 0, 120) }, maze.MazeElements.ConvertAll(e => e.Position));
			MazeElement gate = HallOf("HallCrossGate");
			Assert.Equal(7, gate.KeyID);
			Assert.True(gate.OpenOnce);
			// The corner's group: in from behind, out to the right only.
			MazeElement corner = HallOf("HallCorner");
			Assert.Equal(new List<int> { 90 }, corner.AvailableDirections.FindAll(d => d.EnableExit && d.Angle != 180).ConvertAll(d => d.Angle));
			Assert.False(corner.AvailableDirections.Find(d => d.Angle == 0).EnableExit);

			game.WaitFor(() => corner.go != null, 900);
			Assert.Equal("HallCorner", corner.go.name);
			int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);
			Session.Touch(corner.go.GetComponentInChildren<PrepareTurning>(), runner);
			Assert.Equal(PlayerState.Turning, runner.PlayerController.State);
			game.Run("swipe right");
			game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 600);
			Assert.Equal(Normal(heading + 90), Mathf.RoundToInt(runner.transform.eulerAngles.y));
			Assert.Equal(120f, runner.transform.position.z, 0);
			// On along the halls of the block after the turn, which the maze builds as the runner comes.
			MazeElement last = maze.MazeElements[5];
			game.WaitFor(() => last.go != null, 900);
			Assert.True(runner.transform.position.x > 20f);
			Assert.Equal(120f, runner.transform.position.z, 0);
		}

		[Fact]
		public void TheGateHallOpensItsSideOnlyForItsKeyAndShutsForGoodBehindTheRunner()
		{
			Isolated.OnMap(GateHall);
		}

		private static void GateHall(Session game)
		{
			PlayerMotor runner = StartHalls(game);
			MazeElement gate = HallOf("HallCrossGate");
			game.WaitFor(() => gate.go != null, 900);
			PrepareTurningWithGate open = gate.go.GetComponentInChildren<PrepareTurningWithGate>();
			Turning turning = gate.go.GetComponentInChildren<Turning>();
			Animation leaves = gate.go.transform.FindChild("Mesh").GetComponent<Animation>();
			int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);

			// Without key 7 the side stays shut and the runner goes on straight.
			Session.Touch(open, runner);
			Assert.False(leaves.IsPlaying("Opening"));
			Assert.False(gate.AvailableDirections[1].EnableExit);
			Session.Touch(turning, runner);
			Session.Touch(turning, runner, "OnTriggerExit");
			Session.Touch(open, runner, "OnTriggerExit");
			Assert.Equal(PlayerState.Run, runner.PlayerController.State);
			Assert.Equal(heading, Mathf.RoundToInt(runner.transform.eulerAngles.y));

			// With it the leaves open and the runner turns through the side.
			PlayerBuffsContainer buffs = runner.GetComponent<PlayerBuffsContainer>();
			buffs.AddBuff(new Key(7, false));
			Session.Touch(open, runner);
			Assert.True(leaves.IsPlaying("Opening"));
			Assert.True(gate.AvailableDirections[1].EnableExit);
			game.Run("swipe right");
			game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 600);
			Assert.Equal(Normal(heading + 90), Mathf.RoundToInt(runner.transform.eulerAngles.y));
			// Behind the gate the key is used up and a once gate leaves no way through.
			gate.go.GetComponentInChildren<CrossGateClose>().gameObject.SendMessage("OnTriggerExit", runner.GetComponent<CharacterController>());
			Assert.False(buffs.CheckForKey(7));
			Assert.Empty(gate.AvailableDirections);
		}
	}
}
