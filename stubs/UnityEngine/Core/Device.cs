// Stand-in for UnityEngine.Screen, SystemInfo, QualitySettings, Handheld and SleepTimeout: plain answers for a device that is not Android.
using System;

namespace UnityEngine
{
	public sealed class Screen
	{
		internal static int s_Width = 1280;
		internal static int s_Height = 720;
		static int s_SleepTimeout = SleepTimeout.SystemSetting;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}

		public static float dpi
		{
			get { return 160f; }
		}

		public static int sleepTimeout
		{
			get { return s_SleepTimeout; }
			set { s_SleepTimeout = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class SystemInfo
	{
		public static string graphicsDeviceName
		{
			get { return "Stand-in Graphics Device"; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return "standin-" + Environment.MachineName.ToLowerInvariant(); }
		}

		public static string deviceModel
		{
			get { return "Stand-in PC"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		public static int systemMemorySize
		{
			get { return 4096; }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}
	}

	public sealed class QualitySettings
	{
		static int s_Level = 0;

		public static string[] names
		{
			get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
		}

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index)
		{
			s_Level = index;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = index;
		}
	}

	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}

		public static void Vibrate()
		{
		}
	}
}
