using System;
using System.Linq;
using evbenia;
using Host;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Windows, texts, the map's tutorial and the sounds of the meta game.
	/// </summary>
	public class MetaWindowSoundTests
	{
		/// <summary>
		/// The room tutorial ("Tap the forest") waits for the Forest's marker: a later start whose
		/// map opens where it was, the Castle tapped shows no arrow, the Forest tapped shows it.
		/// </summary>
		[Fact]
		public void RoomTutorialPointsOnlyAtTheForest()
		{
			Isolated.Run(RoomTutorial);
		}

		private static void RoomTutorial()
		{
			string path = Session.NewDataPath();
			Session.FinishIntro(path);
			using (Session game = new Session(path))
			{
				game.WaitFor(() => GameManager.Get != null);
				GameManager.Get.showStoryLocationAtStart = false;
				game.WaitForMap();
				game.WaitFor(() => WindowManager.Get.activeWindow is Dialog2D);
				while (WindowManager.Get.activeWindow is Dialog2D)
				{
					game.Run("click clickCacher");
					game.Frames(30);
				}
				Assert.Null(WindowManager.Get.activeWindow);
				GlobalMap.Get.MoveToLocation(3);
				game.Frames(100);
				Assert.False(ScreenManager.Get.tutorial.IsShow());
				GlobalMap.Get.MoveToLocation(1);
				game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
			}
		}
	}
}
