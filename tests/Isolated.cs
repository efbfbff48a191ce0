using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Tests
{
	/// <summary>
	/// Runs a test body in its own load context, with its own copy of the game, the stand-ins and
	/// the host, so that every test starts the game as a fresh process would: no static state is
	/// left over from an earlier test.
	/// </summary>
	public static class Isolated
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		private static readonly string[] Own = { "Game", "Stubs", "Host", "Tests" };

		private class GameContext : AssemblyLoadContext
		{
			public GameContext() : base("game")
			{
			}

			protected override Assembly Load(AssemblyName name)
			{
				if (Array.IndexOf(Own, name.Name) < 0)
				{
					return null;
				}
				return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
			}
		}

		public static void Run(System.Action body)
		{
			Invoke(body.Method);
		}

		/// <summary>
		/// Runs the body on the global map of a player who has finished the intro level: a first
		/// start that closes the first story quest, then a later start of the same player.
		/// </summary>
		public static void OnMap(System.Action<Session> body)
		{
			string path = Session.NewDataPath();
			Invoke(typeof(Session).GetMethod("FinishIntro"), path);
			Invoke(typeof(Isolated).GetMethod("RunOnMap", Any), body.Method.DeclaringType.FullName, body.Method.Name, path);
		}

		private static void RunOnMap(string type, string method, string path)
		{
			MethodInfo body = typeof(Isolated).Assembly.GetType(type).GetMethod(method, Any);
			using (Session game = new Session(path))
			{
				game.WaitForMap();
				Call(body, game);
			}
		}

		private static void Invoke(MethodInfo method, params object[] args)
		{
			Assembly tests = new GameContext().LoadFromAssemblyName(typeof(Isolated).Assembly.GetName());
			Call(tests.GetType(method.DeclaringType.FullName).GetMethod(method.Name, Any), args);
		}

		private static void Call(MethodInfo method, params object[] args)
		{
			try
			{
				method.Invoke(null, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
