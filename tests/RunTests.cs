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
				&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading);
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
	}
}
