using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The game booted the way the host boots it, in a fresh player folder, driven with the host's
	/// commands. Use inside Isolated.Run.
	/// </summary>
	public sealed class Session : IDisposable
	{
		public readonly string DataPath;

		public Session()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			GameHost.Speed = 20f;
			GameHost.Boot(DataPath);
		}

		public GameServer Server
		{
			get { return GameHost.Server; }
		}

		public void Dispose()
		{
			GameHost.Shutdown();
		}

		public void Run(string command)
		{
			Commands.Run(command);
		}

		public void Frames(int count)
		{
			GameHost.RunFrames(count);
		}

		public void WaitFor(Func<bool> condition, int maxFrames = 3000)
		{
			Assert.True(GameHost.RunUntil(condition, maxFrames), "the game did not get there in " + maxFrames + " frames");
		}

		public string Screen()
		{
			return Commands.Screen();
		}
	}
}
