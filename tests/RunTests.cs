using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RunTests
	{
		[Fact]
		public void Explore()
		{
			Isolated.Run(ExploreBody);
		}

		private static void ExploreBody()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy);
				MazeGenerator maze = MazeGenerator.Get;
				Console.WriteLine("elements " + maze.MazeElements.Count + " init " + maze.MazeInitElements.Count + " octree " + MazeOctree.OctreeList.Count + " active " + (MazeOctree.ActiveOctreeElement != null ? MazeOctree.ActiveOctreeElement.Position.ToString() : "none") + " pool " + (LevelResourcePool.PrefabTypeDict != null ? string.Join(",", LevelResourcePool.PrefabTypeDict.Keys) : "null"));
				foreach (MazeElement e in maze.MazeElements)
				{
					Console.WriteLine(" el " + e.Position + " prefab " + e.PrefabId + " go " + (e.go != null ? e.go.name + " " + e.go.transform.position + " " + e.go.activeInHierarchy : "null") + " objs " + e.ObjList.Count);
				}
				Console.WriteLine("active list " + MazeOctree.ActiveOctreeElement.MazeElementList.Count + " near " + MazeOctree.ActiveOctreeElement.NearMazeOctreeElements.Count + " player " + maze.player.transform.position);
				maze.SetupMaze(null, 10, false);
				Console.WriteLine("init after " + maze.MazeInitElements.Count);
				for (int i = 0; i < 10; i++)
				{
					game.Frames(30);
					PlayerMotor motor = PlayerMotor.Get.GetComponent<PlayerMotor>();
					Console.WriteLine("t " + Time.time + " pos " + motor.transform.position + " speed " + motor.currentSpeed + " state " + motor.PlayerController.State + " init " + maze.MazeInitElements.Count);
				}
			}
		}
	}
}
