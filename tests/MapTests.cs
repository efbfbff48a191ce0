using System;
using System.IO;
using evbenia;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MapTests
	{
		[Fact]
		public void Diag()
		{
			Isolated.Run(DiagBody);
		}

		private static void DiagBody()
		{
			string path = Environment.GetEnvironmentVariable("W2_PATH") ?? Session.NewDataPath();
			Session.FinishIntro(path);
			using (Session game = new Session(path))
			{
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				EngineLoop.Logged += (t, m) => log.AppendLine(t + ": " + m);
				GameHost.RunUntil(() => ScreenManager.Get != null && ScreenManager.Get.activeScreen is GlobalMapScreen && !Preloader.isLoading, 1500);
				foreach (Exception e in EngineLoop.Exceptions)
				{
					log.AppendLine(e.ToString());
				}
				EngineLoop.Exceptions.Clear();
				foreach (string name in (Environment.GetEnvironmentVariable("W2_CLICKS") ?? "BtnShop").Split(','))
				{
					try
					{
						game.Run("click " + name);
					}
					catch (Exception e)
					{
						log.AppendLine("DIAG click failed " + e.Message);
					}
					game.Frames(10);
					log.AppendLine("DIAG " + name + " -> " + (WindowManager.Get.activeWindow == null ? "none" : WindowManager.Get.activeWindow.GetType().Name));
					foreach (Exception e in EngineLoop.Exceptions)
					{
						log.AppendLine("DIAG " + e.ToString().Substring(0, Math.Min(1500, e.ToString().Length)));
					}
					EngineLoop.Exceptions.Clear();
					if (Environment.GetEnvironmentVariable("W2_KEEP") == null)
					{
						WindowManager.Get.HideAllWindow();
						game.Frames(5);
					}
				}
				log.AppendLine(game.Screen());
				File.WriteAllText("/tmp/w2/diag.txt", log.ToString());
			}
		}
	}
}
