/*
 * Exercises a started run: maze streaming, lane changes, barrel damage, death followed by retry or
 * leaving, a rat fight, rolling, pause, trap and speed zones, the crossbow and jumping. Each test
 * starts the run in its own Session and gets the PlayerMotor. It then feeds input strings through
 * game.Run, calls trigger callbacks directly with Session.Touch or SendMessage, or steps frames.
 * The checks read the motor, the player singletons and the screen text. currentSpeed is negative
 * while z grows, so a faster runner has a lower value. Die is shared by the three death tests so
 * that each begins at zero hit points with the after-death window open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The run: the intro level a first start goes into, its maze, the runner and its controls.
	/// </summary>
	public class RunTests
	{
		private static List<float> Built(MazeGenerator maze)
		{
			// The z of each built hall in order, showing which halls are loaded around the runner.
			return maze.MazeInitElements.ConvertAll(e => e.Position.z);
		}

		[Fact]
		public void IntroLevelBuildsItsMazeAndStreamsItNearTheRunner()
		{
			Isolated.Run(IntroLevelMaze);
		}

		private static void IntroLevelMaze()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				MazeGenerator maze = MazeGenerator.Get;
				// Three blocks of four halls, each 40 long, one after another, then the exit hall.
				Assert.Equal(13, maze.MazeElements.Count);
				// Only two halls are built at a time: 0 and 40 at the start.
				Assert.Equal(new List<float> { 0f, 40f }, Built(maze));
				MazeElement first = maze.MazeInitElements[0];
				Assert.Equal("Hall1", first.go.name);
				Assert.Same(GameManager.Get.Level.transform, first.go.transform.parent);
				// A hall's objects appear some frames after the hall, so the wait comes before the
				// name check.
				game.WaitFor(() => first.ObjList[0].go != null);
				Assert.Equal("Barrel", first.ObjList[0].go.name);

				// Past z 45, inside the second hall, the first hall is unloaded (its go becomes
				// null) and the one at 80 is built.
				game.WaitFor(() => runner.transform.position.z > 45f, 600);
				game.Frames(10);
				Assert.Equal(new List<float> { 40f, 80f }, Built(maze));
				Assert.Null(first.go);
			}
		}

		[Fact]
		public void SwipesAndKeysMoveTheRunnerBetweenLanes()
		{
			Isolated.Run(Strafes);
		}

		private static void Strafes()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				float start = runner.transform.position.z;
				// Below -1 means the runner is already moving forward.
				Assert.True(runner.currentSpeed < -1f);
				Assert.Equal(PlayerMotor.StrafePosition.Center, runner.CurrentStrafePosition);
				game.Run("swipe left");
				Assert.Equal(PlayerMotor.StrafePosition.Left, runner.CurrentStrafePosition);
				game.Frames(30);
				// The x check shows that the body has moved, not just the lane state.
				Assert.True(runner.transform.position.x < -1.5f);
				// Already in the left lane: another swipe left keeps it there.
				game.Run("swipe left");
				Assert.Equal(PlayerMotor.StrafePosition.Left, runner.CurrentStrafePosition);
				game.Run("button Right");
				Assert.Equal(PlayerMotor.StrafePosition.Center, runner.CurrentStrafePosition);
				game.Frames(30);
				// The axis is pushed to 1 and released to 0; that one push moves the runner one
				// lane, from center to right.
				game.Run("axis Horizontal 1");
				game.Run("axis Horizontal 0");
				Assert.Equal(PlayerMotor.StrafePosition.Right, runner.CurrentStrafePosition);
				game.Frames(30);
				Assert.True(runner.transform.position.x > 1.5f);
				Assert.True(runner.transform.position.z > start + 20f);
			}
		}

		/// <summary>
		/// The barrel of the first hall, once it stands in its hall.
		/// </summary>
		private static Damage FirstBarrel(Session game)
		{
			MazeElement first = MazeGenerator.Get.MazeElements[0];
			game.WaitFor(() => first.ObjList[0].go != null);
			// The Damage sits somewhere under the hall's first object, so GetComponentInChildren
			// is used to reach it.
			return first.ObjList[0].go.GetComponentInChildren<Damage>();
		}

		[Fact]
		public void ABarrelHurtsOncePerContactAndBreaksInKillAllMode()
		{
			Isolated.Run(BarrelHits);
		}

		private static void BarrelHits()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				Damage barrel = FirstBarrel(game);
				// Fixed at 10 so the expected values are full, full - 10 and full - 20, whatever
				// the level data holds.
				barrel.DamageValue = 10;
				int full = player.PlayerLevelInfo.Get.HitPoints;
				Session.Touch(barrel, runner);
				Assert.Equal(full - 10, player.PlayerLevelInfo.Get.HitPoints);
				// Still touching: no second hit until the runner has left it.
				Session.Touch(barrel, runner);
				Assert.Equal(full - 10, player.PlayerLevelInfo.Get.HitPoints);
				// The exit callback re-arms the barrel, so the next touch hurts again.
				Session.Touch(barrel, runner, "OnTriggerExit");
				Session.Touch(barrel, runner);
				Assert.Equal(full - 20, player.PlayerLevelInfo.Get.HitPoints);
				Session.Touch(barrel, runner, "OnTriggerExit");
				// In kill-all mode the runner breaks it instead.
				runner.isKillAllMode = true;
				Session.Touch(barrel, runner);
				Assert.Equal(full - 20, player.PlayerLevelInfo.Get.HitPoints);
				// Breaking the barrel costs no hit points and completes its effect.
				Assert.True(barrel.IsEffectComplete);
			}
		}

		/// <summary>
		/// Kills the runner on the first barrel and waits for the window after a death.
		/// </summary>
		private static PlayerMotor Die(Session game)
		{
			PlayerMotor runner = game.StartRun();
			Damage barrel = FirstBarrel(game);
			// Damage equal to the current hit points brings them to exactly 0, which puts the
			// runner in Dead.
			barrel.DamageValue = player.PlayerLevelInfo.Get.HitPoints;
			Session.Touch(barrel, runner);
			Assert.Equal(0, player.PlayerLevelInfo.Get.HitPoints);
			Assert.Equal(PlayerState.Dead, runner.PlayerController.State);
			game.WaitFor(() => RunWndSimple.Get != null && RunWndSimple.Get.gameObject.activeInHierarchy, 100);
			return runner;
		}

		[Fact]
		public void AfterAKillingHitTheRetryCostsEnergyAndRevives()
		{
			Isolated.Run(RetryForEnergy);
		}

		private static void RetryForEnergy()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = Die(game);
				int energy = player.PlayerSkills.Get.Energy;
				// The price of entering the current location. A retry charges it and refills hit
				// points to the maximum.
				int cost = EnergyHelper.Get.GetValueForEnterLocation(player.PlayerLevelInfo.Get.CurrentLocationId);
				Assert.Contains("BtnRetry", game.Screen());
				game.Run("click BtnRetry");
				Assert.Equal(energy - cost, player.PlayerSkills.Get.Energy);
				Assert.Equal(player.PlayerLevelInfo.Get.HitPointMax, player.PlayerLevelInfo.Get.HitPoints);
				Assert.Equal(PlayerState.Run, runner.PlayerController.State);
				game.WaitFor(() => RunWndSimple.Get == null, 100);
			}
		}

		[Fact]
		public void LeavingAfterADeathEndsOnTheLossAndPaysNoQuest()
		{
			Isolated.Run(LeaveAfterDeath);
		}

		private static void LeaveAfterDeath()
		{
			using (Session game = new Session())
			{
				Die(game);
				// Gold is read after the death, so leaving must pay nothing at all.
				int gold = player.PlayerMoney.Get.GetGameMoney();
				game.Run("click RunWndSimple/BtnExit");
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.LOAD_END);
				string screen = game.Screen();
				Assert.Contains("You lose", screen);
				// Unlike a success, the loss window has no Elder line.
				Assert.DoesNotContain("Elder", screen);
				game.Run("click ExitLocation/backgroundTouchCatcher");
				game.Frames(40);
				Assert.Equal(gold, player.PlayerMoney.Get.GetGameMoney());
				Assert.False(player.PlayerQuest.Instance.IsQuestComplete(1));
			}
		}

		[Fact]
		public void ARetryWithoutEnergyOpensTheShopAndRevivesNobody()
		{
			Isolated.Run(RetryWithoutEnergy);
		}

		private static void RetryWithoutEnergy()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = Die(game);
				// With the energy set to 0 after the death, the retry opens the mini shop instead.
				// The runner stays dead at 0 hit points.
				player.PlayerSkills.Get.Energy = 0;
				game.Run("click BtnRetry");
				game.WaitFor(() => MiniShop.Get != null, 100);
				Assert.Equal(0, player.PlayerSkills.Get.Energy);
				Assert.Equal(0, player.PlayerLevelInfo.Get.HitPoints);
				Assert.Equal(PlayerState.Dead, runner.PlayerController.State);
			}
		}

		[Fact]
		public void ARatTheRunnerMeetsBitesAndIsKilledByTheSwipedAttack()
		{
			Isolated.Run(RatFight);
		}

		private static void RatFight()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				// The second block's halls hold a rat each.
				MazeElement hall = MazeGenerator.Get.MazeElements[4];
				game.WaitFor(() => hall.ObjList[0].go != null, 1500);
				GameObject rat = hall.ObjList[0].go;
				BaseEnemyMotor ratMotor = rat.GetComponent<BaseEnemyMotor>();
				// Waits until the rat is in its run state and its z has dropped below 159.
				game.WaitFor(() => ratMotor.State == BaseEnemyMotor.RunState && rat.transform.position.z < 159f, 300);

				// The contact reaches the runner's checkers too: the rat is their target.
				game.Run("enter Rat");
				Assert.Same(rat, runner.TargetForAttack);
				Assert.Contains(rat.GetComponent<BaseEnemyAI>(), runner.Enemies);
				// With ApplyMode at APPLY_ATTACK, the swipe up below attacks the rat; in Jump,
				// with no enemy, the same swipe jumps.
				Assert.Equal(PlayerInput.APPLY_ATTACK, PlayerInput.ApplyMode);

				Damage bite = rat.GetComponentInChildren<Damage>();
				int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
				// A fixed bite of 5 makes the expected hit points hitPoints - 5.
				bite.DamageValue = 5;
				Session.Touch(bite, runner);
				Assert.Equal(hitPoints - 5, player.PlayerLevelInfo.Get.HitPoints);

				game.Run("swipe up");
				game.WaitFor(() => rat.GetComponent<BaseEnemyAI>().Life <= 0, 100);
			}
		}

		[Fact]
		public void SwipeDownRollsTheRunnerUnderAndItStandsUpAgain()
		{
			Isolated.Run(Roll);
		}

		private static void Roll()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				CharacterController body = runner.GetComponent<CharacterController>();
				game.Run("swipe down");
				// Rolling shrinks the CharacterController to SubRollHeight, and it is back at
				// NormalHeight after "wait 1.5".
				Assert.Equal(runner.SubRollHeight, body.height);
				game.Run("wait 1.5");
				Assert.Equal(runner.NormalHeight, body.height);
			}
		}

		[Fact]
		public void ThePauseButtonStopsTheRunUntilContinue()
		{
			Isolated.Run(Pause);
		}

		private static void Pause()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				game.Run("click pauseButton");
				game.WaitFor(() => RunWndPauseBuy.Get != null, 100);
				// timeScale 0 freezes motion, so z stays unchanged across 30 frames. Continue
				// restores timeScale 1, and the runner moves on.
				Assert.Equal(0f, Time.timeScale);
				float z = runner.transform.position.z;
				game.Frames(30);
				Assert.Equal(z, runner.transform.position.z);
				game.Run("click BtnContinue");
				game.WaitFor(() => RunWndPauseBuy.Get == null, 300);
				Assert.Equal(1f, Time.timeScale);
				game.Frames(30);
				Assert.True(runner.transform.position.z > z + 1f);
			}
		}

		[Fact]
		public void ATrapZoneCatchesTheRunnerOnlyFromItsDangerousSideAndOnce()
		{
			Isolated.Run(TrapZone);
		}

		private static void TrapZone()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				// A blade trap's zone in the first hall, as a hall prefab holds it: dangerous for a
				// runner heading the way this one runs, or the opposite way.
				GameObject hall = MazeGenerator.Get.MazeElements[0].go;
				GameObject zone = new GameObject("TrapZone");
				zone.transform.parent = hall.transform;
				TrapSword trap = zone.AddComponent<TrapSword>();
				trap.type = ColliderType.Jump_middle;
				// Rounded so it matches the whole-degree entries of ColliderDirections.
				int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);
				// Only the opposite way is listed at first (heading 270 gives 90), so this touch
				// must not catch the runner.
				trap.ColliderDirections = new List<int> { (heading + 180) % 360 };
				game.Frames(1);
				Session.Touch(trap, runner);
				Assert.False(trap.isTriggered);
				Assert.False(runner.existColliderByType(ColliderType.Jump_middle));

				trap.ColliderDirections.Add(heading);
				Session.Touch(trap, runner);
				Assert.True(trap.isTriggered);
				Assert.True(runner.existColliderByType(ColliderType.Jump_middle));
				// A second touch while already triggered adds no further collider.
				int colliders = runner.CurrentColliders.Count;
				Session.Touch(trap, runner);
				Assert.Equal(colliders, runner.CurrentColliders.Count);
			}
		}

		/// <summary>
		/// A zone of the first hall, as a hall prefab holds it.
		/// </summary>
		private static T Zone<T>(PlayerMotor runner) where T : CommonCollider
		{
			GameObject zone = new GameObject(typeof(T).Name);
			zone.transform.parent = MazeGenerator.Get.MazeElements[0].go.transform;
			T collider = zone.AddComponent<T>();
			// The zone fires for the runner's current heading, rounded to whole degrees.
			collider.ColliderDirections = new List<int> { Mathf.RoundToInt(runner.transform.eulerAngles.y) };
			return collider;
		}

		[Fact]
		public void ASpeedZoneSlowsTheRunnerToAWalkAndTheWayOutSpeedsItUp()
		{
			Isolated.Run(SpeedZone);
		}

		private static void SpeedZone()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				int heading = Mathf.RoundToInt(runner.transform.eulerAngles.y);
				ChangeMovingType slow = Zone<ChangeMovingType>(runner);
				// A FireDirection equal to the heading slows the runner. The way out below uses
				// heading + 180 unfolded, so heading 270 gives 450.
				slow.FireDirection = heading;
				game.Frames(1);
				Session.Touch(slow, runner);
				Assert.Equal(PlayerMotor.MovementType.Walk, runner.Movement);
				game.Run("wait 2");
				// Negated because forward speed is negative, and compared to one decimal.
				Assert.Equal(-runner.Speeds[(int)PlayerMotor.MovementType.Walk], runner.currentSpeed, 1);
				ChangeMovingType fast = Zone<ChangeMovingType>(runner);
				fast.FireDirection = heading + 180;
				game.Frames(1);
				Session.Touch(fast, runner);
				Assert.Equal(PlayerMotor.MovementType.Run, runner.Movement);
				game.Run("wait 3");
				Assert.True(runner.currentSpeed < -runner.Speeds[(int)PlayerMotor.MovementType.Walk] - 1f);
			}
		}

		[Fact]
		public void TheCrossbowShootsABoltThatWoundsTheRat()
		{
			Isolated.Run(Crossbow);
		}

		private static void Crossbow()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				MazeElement hall = MazeGenerator.Get.MazeElements[4];
				game.WaitFor(() => hall.ObjList[0].go != null, 1500);
				GameObject rat = hall.ObjList[0].go;
				BaseEnemyAI ai = rat.GetComponent<BaseEnemyAI>();
				int life = ai.Life;
				// Hands the rat's contact to the far-enemy checker by hand, which makes the rat
				// one of the runner's enemies.
				runner.GetComponentInChildren<CheckForFarEnemies>().gameObject.SendMessage("OnTriggerEnter", rat.GetComponent<CharacterController>());
				Assert.Contains(ai, runner.Enemies);
				BaseDistanceWeapon crossbow = (BaseDistanceWeapon)runner.GetComponent<DistanceWeaponControl>().weaponStruct[0].baseWeapon;
				runner.attackByCrossbow();
				// The wait ends when the crossbow's shell count reads 2, after which the bolt
				// should exist.
				game.WaitFor(() => crossbow.CurrentShellCount == 2, 60);
				CrossbowArrow bolt = (CrossbowArrow)UnityEngine.Object.FindObjectOfType(typeof(CrossbowArrow));
				Assert.NotNull(bolt);
				// The bolt's hit is delivered by hand, so the wound does not depend on the flight.
				bolt.gameObject.SendMessage("OnTriggerEnter", rat.GetComponent<CharacterController>());
				Assert.True(ai.Life < life);
			}
		}

		[Fact]
		public void SwipeUpJumpsTheRunnerWhichLandsAndRunsOn()
		{
			Isolated.Run(Jump);
		}

		private static void Jump()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = game.StartRun();
				game.Run("swipe up");
				// The runner must first rise above 1.5 and then be grounded again at exactly 0,
				// still in Run.
				game.WaitFor(() => runner.transform.position.y > 1.5f, 30);
				game.WaitFor(() => runner.GetComponent<CharacterController>().isGrounded, 60);
				Assert.Equal(0f, runner.transform.position.y);
				Assert.Equal(PlayerState.Run, runner.PlayerController.State);
				float z = runner.transform.position.z;
				game.Frames(30);
				Assert.True(runner.transform.position.z > z + 5f);
			}
		}
	}
}
