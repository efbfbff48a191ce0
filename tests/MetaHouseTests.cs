using System;
using System.IO;
using System.Reflection;
using evbenia;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MetaHouseTests
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		[Fact]
		public void Diag()
		{
			LaterStart(DiagBody);
		}

		/// <summary>
		/// Runs the body on a later start of a player past the intro, once the storages are loaded.
		/// </summary>
		private static void LaterStart(System.Action<Session> body)
		{
			string path = Environment.GetEnvironmentVariable("W6_PATH") ?? Session.NewDataPath();
			MethodInfo invoke = typeof(Isolated).GetMethod("Invoke", Any);
			Call(invoke, typeof(Session).GetMethod("FinishIntro"), new object[] { path });
			Call(invoke, typeof(MetaHouseTests).GetMethod("RunLater", Any), new object[] { body.Method.Name, path });
		}

		private static void Call(MethodInfo invoke, MethodInfo method, object[] args)
		{
			try
			{
				invoke.Invoke(null, new object[] { method, args });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		private static void RunLater(string method, string path)
		{
			using (Session game = new Session(path))
			{
				game.WaitFor(() => StorageManager.Get != null && StorageManager.Get.storagesInited && PlayerHouseNetwork.Get.PlayerRaiting != null);
				System.Action<Session> body = (System.Action<Session>)Delegate.CreateDelegate(typeof(System.Action<Session>), typeof(MetaHouseTests).GetMethod(method, Any));
				body(game);
			}
		}

		private static void DiagBody(Session game)
		{
			System.Text.StringBuilder log = new System.Text.StringBuilder();
			EngineLoop.Logged += (t, m) => log.AppendLine(t + ": " + m);
			GameHost.RunFrames(60);
			log.AppendLine("==== event active " + player.PlayerHolidayEvents.Get.HaveActiveEvent());
			game.Run("click BtnEvent");
			GameHost.RunFrames(60);
			log.AppendLine("==== after event click");
			log.AppendLine(game.Screen());
			foreach (Exception e in EngineLoop.Exceptions)
			{
				log.AppendLine(e.ToString());
			}
			log.AppendLine(game.Screen());
			File.WriteAllText("/tmp/w6/diag.txt", log.ToString());
		}
	}
}
