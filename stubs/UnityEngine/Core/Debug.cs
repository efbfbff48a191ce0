// Stand-in for UnityEngine.Debug: logs to the console (Log to stdout, warnings and errors to stderr).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public sealed class Debug
	{
		internal static bool s_Echo = true;
		internal static event Action<LogType, string> s_Logged;
		static readonly object s_Lock = new object();

		internal static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Action<LogType, string> logged = s_Logged;
			if (logged != null)
				logged(type, text);
			if (!s_Echo)
				return;
			lock (s_Lock)
			{
				if (type == LogType.Log)
					Console.Out.WriteLine(text);
				else
					Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
			}
		}

		public static bool isDebugBuild
		{
			// Always true here; a Unity release player gives false.
			get { return true; }
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			// Ignores context, which Unity links to the entry in the Editor.
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}
	}
}
