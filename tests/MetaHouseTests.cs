using System;
using System.IO;
using evbenia;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MetaHouseTests
	{
		[Fact]
		public void Diag()
		{
			Isolated.Run(DiagBody);
		}

		private static void DiagBody()
		{
			string path = Session.NewDataPath();
			Session.FinishIntro(path);
			using (Session game = new Session(path))
			{
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				EngineLoop.Logged += (t, m) => log.AppendLine(t + ": " + m);
				game.WaitFor(() => StorageManager.Get != null && StorageManager.Get.storagesInited);
				GameHost.RunFrames(300);
				log.AppendLine("house inited " + (PlayerHouseNetwork.Get.PlayerRaiting != null));
				foreach (Exception e in EngineLoop.Exceptions)
				{
					log.AppendLine(e.ToString());
				}
				log.AppendLine(game.Screen());
				File.WriteAllText("/tmp/w6/diag.txt", log.ToString());
			}
		}
	}
}
