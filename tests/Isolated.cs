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
			MethodInfo method = body.Method;
			Assembly tests = new GameContext().LoadFromAssemblyName(typeof(Isolated).Assembly.GetName());
			MethodInfo copy = tests.GetType(method.DeclaringType.FullName).GetMethod(method.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			try
			{
				copy.Invoke(null, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
