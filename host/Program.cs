/*
 * Runs the game as a console host. Environment variables set the data folder, the log echo, the
 * debug flag and the speed, and then GameHost.Boot starts the game. Each input line is echoed and
 * passed to Commands.Run. After every command, the script exceptions that EngineLoop collected are
 * printed, grouped, and cleared. The loop ends on quit, at end of input, or when the game asks to
 * quit, and then GameHost.Shutdown runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: boots the game and reads the player's part from standard input, a command a line.
	/// </summary>
	public static class Program
	{
		private const string Help =
			"commands: frames N | wait SECONDS | click NAME | press NAME | drag NAME DX DY | key KEYCODE | back"
			+ " | swipe left|right|up|down | tap X Y | tap NAME [WIDGET] | axis NAME VALUE | input NAME TEXT | reach NAME | enter NAME | leave NAME | state NAME | curve NAME PARAMETER VALUE | screen | tree | help | quit";

		public static int Main(string[] args)
		{
			string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
				?? Path.Combine(Path.GetTempPath(), "game-host", "persistent");
			EngineLoop.EchoLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
			GameManager.needDebug = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
			string speed = Environment.GetEnvironmentVariable("GAME_SPEED");
			if (speed != null)
			{
				// Parsed with the invariant culture, so "1.5" reads the same on any locale; a
				// malformed value throws here, before the game boots.
				GameHost.Speed = float.Parse(speed, System.Globalization.CultureInfo.InvariantCulture);
			}
			GameHost.Boot(dataPath);
			Console.WriteLine("game started; " + Help);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				// Blank lines and lines starting with # are skipped without an echo, so a command
				// script can hold comments.
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line);
				if (line == "quit")
				{
					break;
				}
				try
				{
					Commands.Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
				// Runs after every command, failed or not, so each batch of exceptions is reported
				// under the command that caused it.
				PrintExceptions();
				if (EngineLoop.QuitRequested)
				{
					Console.WriteLine("the game quit");
					break;
				}
			}
			GameHost.Shutdown();
			return 0;
		}

		/// <summary>
		/// The scripts' exceptions since the last command, each kind once with its count and the
		/// script line that threw it.
		/// </summary>
		private static void PrintExceptions()
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (Exception e in EngineLoop.Exceptions)
			{
				string message = e.Message.Split('\n')[0].Trim();
				// Only the first line of the message is kept, and past 100 characters it is cut
				// after the first ". ". For example, a 150-character message with ". " at index 40
				// keeps its first 41 characters.
				if (message.Length > 100 && message.IndexOf(". ") > 0)
				{
					message = message.Substring(0, message.IndexOf(". ") + 1);
				}
				string text = e.GetType().Name + ": " + message;
				string trace = e.StackTrace;
				if (trace != null)
				{
					text += " (" + trace.Split('\n')[0].Trim() + ")";
				}
				int count;
				// TryGetValue leaves count at 0 for a new key, so the first occurrence stores 1;
				// exceptions with the same type, message and top trace line fold into one entry.
				counts.TryGetValue(text, out count);
				counts[text] = count + 1;
			}
			foreach (KeyValuePair<string, int> entry in counts)
			{
				Console.WriteLine("script exception" + (entry.Value > 1 ? " (x" + entry.Value + ")" : string.Empty) + ": " + entry.Key);
			}
			EngineLoop.Exceptions.Clear();
		}
	}
}
