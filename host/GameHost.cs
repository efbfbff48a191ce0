using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays Unity's part: starts the game server stand-in, points the game at it, builds the scenes
	/// and runs frames. The program and the tests boot the game through this one class.
	/// </summary>
	public static class GameHost
	{
		private static GameServer _server;

		public static GameServer Server
		{
			get { return _server; }
		}

		public static Assembly GameAssembly
		{
			get { return Assembly.Load("Game"); }
		}

		/// <summary>
		/// Starts the server stand-in and loads scene 0. dataPath is the player's folder
		/// (persistentDataPath); null keeps the default one.
		/// </summary>
		public static void Boot(string dataPath)
		{
			EngineLoop.Reset();
			if (_server == null)
			{
				_server = new GameServer();
				_server.StatePath = Environment.GetEnvironmentVariable("GAME_SERVER_STATE") ?? (dataPath == null ? null : Path.Combine(dataPath, "server.json"));
				_server.CataloguePath = Environment.GetEnvironmentVariable("GAME_CATALOGUE");
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Start(ServerPort(dataPath)));
			}

			if (dataPath != null)
			{
				Directory.CreateDirectory(dataPath);
				Application.SetPersistentDataPath(dataPath);
			}

			EngineLoop.SetFrameStep(1f / 30f);
			Scenes.Register();
			EngineLoop.LoadScene(0);
		}

		/// <summary>
		/// A port that stays the same for one player's folder, so that a later start finds the
		/// server at the address the game saved in its fault check (a device's server address is
		/// fixed); 0, any free port, when there is no folder.
		/// </summary>
		private static int ServerPort(string dataPath)
		{
			if (dataPath == null)
			{
				return 0;
			}
			uint hash = 2166136261;
			foreach (char c in Path.GetFullPath(dataPath).TrimEnd(Path.DirectorySeparatorChar))
			{
				hash = (hash ^ c) * 16777619;
			}
			return 20000 + (int)(hash % 10000);
		}

		public static void Shutdown()
		{
			EngineLoop.Quit();
			if (_server != null)
			{
				_server.Stop();
				_server = null;
			}
		}

		/// <summary>
		/// How many times faster than real time the frames run; the game's server replies and
		/// background work take real time, as on a device.
		/// </summary>
		public static float Speed = 1f;

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; false when it did not within maxFrames.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				RunFrame();
			}
			return condition();
		}

		/// <summary>
		/// One frame, paced to the frame step over the speed.
		/// </summary>
		public static void RunFrame()
		{
			long start = Stopwatch.GetTimestamp();
			EngineLoop.RunFrame();
			int wait = (int)(EngineLoop.FrameStep * 1000f / Speed - Stopwatch.GetElapsedTime(start).TotalMilliseconds);
			if (wait > 0)
			{
				Thread.Sleep(wait);
			}
		}

		/// <summary>
		/// The game's script type of that name, as a scene file names it.
		/// </summary>
		public static Type ScriptType(string name)
		{
			return GameAssembly.GetType(name, true);
		}
	}
}
