// Stand-in for UnityEngine.Screen, SystemInfo, QualitySettings, Handheld and SleepTimeout: plain answers for a device that is not Android.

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

		public static int sleepTimeout
		{
			get { return s_SleepTimeout; }
			set { s_SleepTimeout = value; }
		}
	}

	public sealed class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public sealed class SystemInfo
	{
		public static string graphicsDeviceName
		{
			// A fixed name; Unity reports the real graphics device.
			get { return "Stand-in Graphics Device"; }
		}
	}

	public sealed class QualitySettings
	{
		static int s_Level = 0;

		public static int GetQualityLevel()
		{
			return s_Level;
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
			// Only logs the path; Unity plays the movie full screen.
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
