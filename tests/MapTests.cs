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
				UIButton b = Commands.Find("BtnShop").GetComponent<UIButton>();
				log.AppendLine("DIAG onClick " + b.onClick.Count + " " + (b.onClick.Count > 0 ? b.onClick[0].target + " " + b.onClick[0].methodName + " " + (b.onClick[0].target == MapHUD.Get) : "") + " enabled " + b.isEnabled);
				game.Run("click main_map_screen.shop");
				game.Frames(5);
				foreach (Exception e in EngineLoop.Exceptions)
				{
					log.AppendLine(e.ToString());
				}
				log.AppendLine(game.Screen());
				File.WriteAllText("/tmp/w2/diag.txt", log.ToString());
			}
		}
	}
}
