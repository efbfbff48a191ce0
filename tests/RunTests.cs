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
		/// <summary>
		/// Runs until the intro level is built and the runner is on its way.
		/// </summary>
		private static PlayerMotor StartRun(Session game)
		{
			game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy
				&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading
				&& InitMaze.LastInitMaze != null);
			return PlayerMotor.Get.GetComponent<PlayerMotor>();
		}

		private static List<float> Built(MazeGenerator maze)
		{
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
				PlayerMotor runner = StartRun(game);
				MazeGenerator maze = MazeGenerator.Get;
				// Three blocks of four halls, each 40 long, one after another.
				Assert.Equal(12, maze.MazeElements.Count);
				Assert.Equal(new List<float> { 0f, 40f }, Built(maze));
				MazeElement first = maze.MazeInitElements[0];
				Assert.Equal("Hall1", first.go.name);
				Assert.Same(GameManager.Get.Level.transform, first.go.transform.parent);
				game.WaitFor(() => first.ObjList[0].go != null);
				Assert.Equal("Barrel", first.ObjList[0].go.name);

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
				PlayerMotor runner = StartRun(game);
				float start = runner.transform.position.z;
				Assert.True(runner.currentSpeed < -1f);
				Assert.Equal(PlayerMotor.StrafePosition.Center, runner.CurrentStrafePosition);
				game.Run("swipe left");
				Assert.Equal(PlayerMotor.StrafePosition.Left, runner.CurrentStrafePosition);
				game.Frames(30);
				Console.WriteLine("pos " + runner.transform.position + " start " + start);
				game.Run("swipe right");
				Assert.Equal(PlayerMotor.StrafePosition.Center, runner.CurrentStrafePosition);
				game.Frames(30);
				game.Run("axis Horizontal 1");
				game.Run("axis Horizontal 0");
				Assert.Equal(PlayerMotor.StrafePosition.Right, runner.CurrentStrafePosition);
				game.Frames(30);
				Console.WriteLine("pos " + runner.transform.position);
			}
		}

		/// <summary>
		/// The barrel of the first hall, once it stands in its hall.
		/// </summary>
		private static Damage FirstBarrel(Session game)
		{
			MazeElement first = MazeGenerator.Get.MazeElements[0];
			game.WaitFor(() => first.ObjList[0].go != null);
			return first.ObjList[0].go.GetComponentInChildren<Damage>();
		}

		/// <summary>
		/// The runner's body touching the trigger, as the physics engine would report it.
		/// </summary>
		private static void Touch(Component trigger, PlayerMotor runner, string message = "OnTriggerEnter")
		{
			trigger.gameObject.SendMessage(message, runner.GetComponent<CharacterController>());
		}

		[Fact]
		public void ABarrelHurtsOncePerContactAndBreaksInRage()
		{
			Isolated.Run(BarrelHits);
		}

		private static void BarrelHits()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = StartRun(game);
				Damage barrel = FirstBarrel(game);
				barrel.DamageValue = 10;
				int full = player.PlayerLevelInfo.Get.HitPoints;
				Touch(barrel, runner);
				Assert.Equal(full - 10, player.PlayerLevelInfo.Get.HitPoints);
				// Still touching: no second hit until the runner has left it.
				Touch(barrel, runner);
				Assert.Equal(full - 10, player.PlayerLevelInfo.Get.HitPoints);
				Touch(barrel, runner, "OnTriggerExit");
				Touch(barrel, runner);
				Assert.Equal(full - 20, player.PlayerLevelInfo.Get.HitPoints);
				Touch(barrel, runner, "OnTriggerExit");
				// In kill-all mode the runner breaks it instead.
				runner.isKillAllMode = true;
				Touch(barrel, runner);
				Assert.Equal(full - 20, player.PlayerLevelInfo.Get.HitPoints);
				Assert.True(barrel.IsEffectComplete);
			}
		}

		/// <summary>
		/// Kills the runner on the first barrel and waits for the window after a death.
		/// </summary>
		private static PlayerMotor Die(Session game)
		{
			PlayerMotor runner = StartRun(game);
			Damage barrel = FirstBarrel(game);
			barrel.DamageValue = player.PlayerLevelInfo.Get.HitPoints;
			Touch(barrel, runner);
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
		public void ARetryWithoutEnergyOpensTheShopAndRevivesNobody()
		{
			Isolated.Run(RetryWithoutEnergy);
		}

		private static void RetryWithoutEnergy()
		{
			using (Session game = new Session())
			{
				PlayerMotor runner = Die(game);
				player.PlayerSkills.Get.Energy = 0;
				game.Run("click BtnRetry");
				game.WaitFor(() => MiniShop.Get != null, 100);
				Assert.Equal(0, player.PlayerSkills.Get.Energy);
				Assert.Equal(0, player.PlayerLevelInfo.Get.HitPoints);
				Assert.Equal(PlayerState.Dead, runner.PlayerController.State);
			}
		}
	}
}
