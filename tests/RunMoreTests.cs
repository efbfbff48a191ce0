/*
 * Plays corner turns, a dead end, a cross bar hang, the rock trap and the dragon trap inside a
 * started run. Each test body runs through Isolated.Run in its own Session, disposed at the end.
 * Zones are built as components under maze halls and fired with Session.Touch. Because CornerZone
 * and RockTrap lay zones out from the runner's current heading, every test reads that heading
 * first. All headings are compared as whole degrees folded into 0..359 by Heading and Normal. The
 * checks then read state, heading, lane, height or hit points, either right after the callbacks or
 * after stepping frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The run's corners, traps and persecutor, their zones driven through the trigger callbacks
	/// the physics engine would make.
	/// </summary>
	public class RunMoreTests
	{
		private static int Heading(Component c)
		{
			// Rounds the yaw to whole degrees, so a float rotation such as 89.9999 compares equal
			// to 90. A yaw just under 360 can round to 360, which Normal folds to 0.
			return Mathf.RoundToInt(c.transform.eulerAngles.y);
		}

		private static int Normal(int angle)
		{
			// Folds any angle into 0..359. C#'s % keeps the dividend's sign, so -90 % 360 is -90;
			// adding 360 gives 270, and the outer % gives 270. For 450, the first % gives 90,
			// adding 360 gives 450, and the outer % brings it back to 90.
			return ((angle % 360) + 360) % 360;
		}

		/// <summary>
		/// A corner in the second hall, as a corner hall prefab holds it: the zone that arms the turn
		/// and the zone at the corner itself, each fired for a runner heading the way this one runs.
		/// The hall lets the runner leave by the given world directions only.
		/// </summary>
		private static T CornerZone<T>(PlayerMotor runner, ColliderType type, params int[] exits) where T : CommonCollider
		{
			// Always the second hall, index 1, which StartRun has already built.
			MazeElement hall = MazeGenerator.Get.MazeElements[1];
			GameObject zone = new GameObject(typeof(T).Name);
			zone.transform.parent = hall.go.transform;
			T collider = zone.AddComponent<T>();
			collider.type = type;
			// The zone's world yaw once parented; the directions below are written relative to it.
			int yaw = Heading(zone.transform);
			// The runner's heading relative to the zone, folded. With a runner at 90 and a yaw of
			// 0, the list is {90}, so the zone fires for that heading only.
			collider.ColliderDirections = new List<int> { Normal(Heading(runner) - yaw) };
			// Each hall direction is turned into world degrees by adding yaw. Entering is opened
			// everywhere, and leaving only at the world angles passed in exits, so an empty exits
			// list leaves the hall with no way out.
			foreach (Directions direction in hall.AvailableDirections)
			{
				int world = Normal(direction.Angle + yaw);
				direction.EnableEnter = true;
				direction.EnableExit = Array.IndexOf(exits, world) >= 0;
			}
			// Activated by hand, as the pool would do, and only once type, directions and hall
			// exits are all in place.
			collider.OnPoolActivate();
			return collider;
		}

		[Fact]
		public void ASwipeAtACornerTurnsTheRunnerIntoTheSideWay()
		{
			Isolated.Run(TurnAtCorner);
		}

		private static void TurnAtCorner()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				int heading = Heading(runner);
				// A right turn adds 90: heading 0 gives 90, and heading 270 gives 360, which folds
				// to 0.
				int right = Normal(heading + 90);
				PrepareTurning prepare = CornerZone<PrepareTurning>(runner, ColliderType.Corner_Prepare, right);
				Session.Touch(prepare, runner);
				// The prepare zone alone puts the runner into Turning, where it waits for a swipe.
				Assert.Equal(PlayerState.Turning, runner.PlayerController.State);
				game.Run("swipe right");
				// The turn is over when the state is back to Run.
				game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 600);
				Assert.Equal(right, Heading(runner));
				// The runner's z stays at 40, the second hall's z. The x check after 20 frames
				// proves that it now moves sideways.
				Assert.Equal(40f, runner.transform.position.z, 0);
				float x = runner.transform.position.x;
				game.Frames(20);
				Assert.True(Mathf.Abs(runner.transform.position.x - x) > 2f);
				Assert.Equal(40f, runner.transform.position.z, 0);
			}
		}

		[Fact]
		public void ACornerWithNoWayOnTurnsTheRunnerByItselfAndHurtsIt()
		{
			Isolated.Run(DamageTurn);
		}

		private static void DamageTurn()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				int heading = Heading(runner);
				// A left turn subtracts 90: heading 0 gives -90, which Normal turns into 270.
				int left = Normal(heading - 90);
				PrepareTurning prepare = CornerZone<PrepareTurning>(runner, ColliderType.Corner_Prepare, left);
				// The corner zone is fired straight after the prepare zone, with no swipe in
				// between, so the runner is turned without being asked.
				Turning corner = CornerZone<Turning>(runner, ColliderType.Corner, left);
				// Read before the touches so that exactly the forced turn's 10 points show as
				// lost.
				int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
				Session.Touch(prepare, runner);
				Session.Touch(corner, runner);
				game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 600);
				Assert.Equal(left, Heading(runner));
				// The forced turn lands the runner in the right lane.
				Assert.Equal(PlayerMotor.StrafePosition.Right, runner.CurrentStrafePosition);
				Assert.Equal(hitPoints - 10, player.PlayerLevelInfo.Get.HitPoints);
			}
		}

		[Fact]
		public void ADeadEndTurnsTheRunnerRoundAtOnceIntoTheMirroredLane()
		{
			Isolated.Run(DeadEnd);
		}

		private static void DeadEnd()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				int heading = Heading(runner);
				// The swipe first puts the runner in the left lane, so the turnaround can be seen
				// to mirror it into Right.
				game.Run("swipe left");
				game.Frames(30);
				// No exits are passed, so every way out of the hall is closed.
				PrepareTurning prepare = CornerZone<PrepareTurning>(runner, ColliderType.Corner_Prepare);
				foreach (Directions direction in MazeGenerator.Get.MazeElements[1].AvailableDirections)
				{
					// Entering stays open for every direction except the one whose world angle
					// equals the heading the runner came in on.
					direction.EnableEnter = Normal(direction.Angle + Heading(prepare)) != heading;
				}
				Session.Touch(prepare, runner);
				// No frames pass between the touch and this check, so the 180 turn happens inside
				// the touch: heading 90 becomes 270.
				Assert.Equal(Normal(heading + 180), Heading(runner));
				Assert.Equal(PlayerMotor.StrafePosition.Right, runner.CurrentStrafePosition);
				Assert.Equal(PlayerState.Run, runner.PlayerController.State);
			}
		}
			[Fact]
		public void ACrossBarHoldsTheStoppedRunnerAndAJumpOffLandsItRunning()
		{
			Isolated.Run(CrossBarHang);
		}

		private static void CrossBarHang()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				// The runner has stopped under the bar, as the run state hands it over.
				runner.PlayerController.State = PlayerState.CrossBar;
				GameObject bar = new GameObject("CrossBar");
				bar.transform.parent = MazeGenerator.Get.MazeElements[0].go.transform;
				// The bar hangs 4 above the runner, and its Hand child sits 0.5 ahead along the
				// bar's local z.
				bar.transform.position = runner.transform.position + new Vector3(0f, 4f, 0f);
				GameObject hand = new GameObject("Hand");
				hand.transform.parent = bar.transform;
				hand.transform.localPosition = new Vector3(0f, 0f, 0.5f);
				CrossBar crossBar = bar.AddComponent<CrossBar>();
				crossBar.direction = 4;
				Session.Touch(crossBar, runner);
				CrossBarPlayerStateProcessor.StateType hanging = CrossBarPlayerStateProcessor.StateType.CrossBar;
				// GetState returns an int, so it is compared with the cast cross bar processor
				// state.
				Assert.Equal((int)hanging, runner.PlayerController.GetState());
				// Hanging keeps the runner 1.7 below the bar, to two decimals. With gravity off,
				// the same height holds after 10 frames.
				Assert.Equal(bar.transform.position.y - 1.7f, runner.transform.position.y, 2);
				Assert.True(runner.jumpToNextCrossBar);
				Assert.False(runner.gravity);
				game.Frames(10);
				Assert.Equal(bar.transform.position.y - 1.7f, runner.transform.position.y, 2);

				// The jump off switches to Fly with gravity back on. The runner then lands at
				// height 0 and runs again.
				runner.JumpFromCrossBar();
				Assert.Equal((int)CrossBarPlayerStateProcessor.StateType.Fly, runner.PlayerController.GetState());
				Assert.True(runner.gravity);
				game.WaitFor(() => runner.PlayerController.State == PlayerState.Run, 300);
				Assert.Equal(0f, runner.transform.position.y, 2);
			}
		}
			[Fact]
		public void FallingRocksCatchTheRunnerOnlyOnTheFirstPassThroughTheirHall()
		{
			Isolated.Run(Rocks);
		}

		/// <summary>
		/// The game's trap hall laid in the given maze hall, facing the runner's way: the rock pit
		/// with its animation and dust, and the zone that drops the rocks.
		/// </summary>
		private static TrapRocks RockTrap(Session game, PlayerMotor runner, MazeElement hall)
		{
			// The cast expects the resource to be a GameObject; Instantiate throws if
			// Resources.Load finds nothing.
			GameObject traps = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Halls/HallTraps"));
			traps.transform.parent = hall.go.transform;
			// Turned to the runner's rotation so the trap faces the way the runner runs.
			traps.transform.rotation = runner.transform.rotation;
			// The maze hall keeps its own maze trigger.
			UnityEngine.Object.DestroyImmediate(traps.GetComponentInChildren<InitMaze>().gameObject);
			// Links the prefab to the maze hall, whose EnterOnce decides in Rocks whether the
			// rocks drop.
			traps.AddComponent<MazeElementTracker>().MElement = hall;
			TrapRocks trap = traps.GetComponentInChildren<TrapRocks>();
			// Activated by hand as the pool would do, then one frame is stepped before the trap is
			// handed back.
			trap.OnPoolActivate();
			game.Frames(1);
			return trap;
		}

		private static void Rocks()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				MazeElement hall = MazeGenerator.Get.MazeElements[1];
				// The second hall has not been entered yet. The first hall, where the run starts,
				// already has EnterOnce set.
				Assert.False(hall.EnterOnce);
				TrapRocks trap = RockTrap(game, runner, hall);
				// The pit is a sibling of the trap under the prefab's root. The touch starts its
				// dust and its animation.
				Transform pit = trap.transform.parent.FindChild("pitfall_S");
				ParticleSystem dust = pit.FindChild("HitEffect_rock_top").GetComponent<ParticleSystem>();
				Session.Touch(trap, runner);
				// Dropping rocks registers a Jump_big collider on the runner, and the exit
				// callback removes it again.
				Assert.True(runner.existColliderByType(ColliderType.Jump_big));
				Assert.True(dust.isPlaying);
				Assert.True(pit.GetComponent<Animation>().IsPlaying("HitEffect_rock_top"));
				Session.Touch(trap, runner, "OnTriggerExit");
				Assert.False(runner.existColliderByType(ColliderType.Jump_big));

				// The hall the runner has already been through drops nothing.
				MazeElement first = MazeGenerator.Get.MazeElements[0];
				Assert.True(first.EnterOnce);
				TrapRocks again = RockTrap(game, runner, first);
				Session.Touch(again, runner);
				// In a hall that has been entered already, the trap neither registers the collider
				// nor marks itself triggered.
				Assert.False(runner.existColliderByType(ColliderType.Jump_big));
				Assert.False(again.isTriggered);
			}
		}

		[Fact]
		public void ADragonTrapBreathesFromTheSideItsWeightsPick()
		{
			Isolated.Run(Dragon);
		}

		private static RunnerLevelBlockElementBehaviorData Behavior(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors id, string weight)
		{
			// The weight is kept as text, as in "3", next to the behavior id cast from the enum.
			RunnerLevelBlockElementBehaviorData behavior = new RunnerLevelBlockElementBehaviorData();
			behavior.BehaviorId = (int)id;
			behavior.Weight = weight;
			return behavior;
		}

		/// <summary>
		/// The game's dragon prefab made live for a maze entry with these weights, as MazeObj.InitObj
		/// does.
		/// </summary>
		private static TrapDragon PlaceDragon(MazeElement hall, params RunnerLevelBlockElementBehaviorData[] behaviors)
		{
			GameObject dragon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/TrapDragon"));
			MazeObj entry = new MazeObj(hall, "TrapDragon", hall.Position, 1);
			// The weights become the entry's behaviors; with none given, the list is empty.
			entry.Behaviors = new List<RunnerLevelBlockElementBehaviorData>(behaviors);
			// The tracker hands the entry and its weights to the prefab before it is activated.
			dragon.AddComponent<MazeObjTracker>().MObj = entry;
			// BroadcastMessage reaches OnObjectActivate on every component in the prefab's
			// hierarchy. DontRequireReceiver keeps it from failing where no component has that
			// method.
			dragon.BroadcastMessage("OnObjectActivate", SendMessageOptions.DontRequireReceiver);
			return dragon.GetComponent<TrapDragon>();
		}

		private static void Dragon()
		{
			using (Session game = new Session())
			{
				game.StartRun();
				MazeElement hall = MazeGenerator.Get.MazeElements[0];
				// ATTACK weighted 3 against IDLE 0 must light only the bottom side. IDLE 2 against
				// ATTACK 0 below must light only the top. A zero weight leaves the other side
				// certain, so both checks always come out the same.
				TrapDragon attack = PlaceDragon(hall, Behavior(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors.IDLE, "0"),
					Behavior(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors.ATTACK, "3"));
				Assert.True(attack.BottomObject.activeInHierarchy);
				Assert.False(attack.TopObject.activeSelf);
				TrapDragon idle = PlaceDragon(hall, Behavior(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors.IDLE, "2"),
					Behavior(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors.ATTACK, "0"));
				Assert.True(idle.TopObject.activeSelf);
				Assert.False(idle.BottomObject.activeSelf);
				// Without weights either side may come, one at a time.
				TrapDragon any = PlaceDragon(hall);
				Assert.NotEqual(any.TopObject.activeSelf, any.BottomObject.activeSelf);
				// Back to the pool, both flames go out.
				idle.gameObject.SendMessage("OnPoolDeactivate");
				Assert.False(idle.TopObject.activeSelf);
			}
		}
	}
}
