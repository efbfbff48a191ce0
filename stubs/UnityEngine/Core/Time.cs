// Stand-in for UnityEngine.Time: a fixed frame step set by the host, scaled and unscaled clocks.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		internal static float s_FrameStep = 1f / 30f;
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_FixedTime;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static float s_TimeScale = 1f;
		internal static float s_MaximumDeltaTime = 1f / 3f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		static float s_LastRealtime;
		static Stopwatch s_FrameClock = Stopwatch.StartNew();

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_FixedTime = 0f;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
			s_MaximumDeltaTime = 1f / 3f;
			s_FrameCount = 0;
			s_InFixedStep = false;
			s_LastRealtime = 0f;
			s_FrameClock.Restart();
		}

		internal static void BeginFrame()
		{
			// Each frame advances by the host-set s_FrameStep, capped at maximumDeltaTime, unlike
			// Unity, which uses the real time the last frame took; with the defaults every frame
			// adds 1/30 s.
			float step = Math.Min(s_FrameStep, s_MaximumDeltaTime);
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_UnscaledTime += step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_FrameClock.Restart();
		}

		public static float time
		{
			get { return s_InFixedStep ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float fixedTime
		{
			get { return s_FixedTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = Math.Max(value, 0.0001f); }
		}

		public static float maximumDeltaTime
		{
			get { return s_MaximumDeltaTime; }
			set { s_MaximumDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set
			{
				// Only negative values are refused here; a scale such as 200 is kept, unlike
				// Unity, which also refuses values above 100 with this same message.
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				s_TimeScale = value;
			}
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		// Simulated unscaled time plus the real time spent in the current frame, never going back.
		public static float realtimeSinceStartup
		{
			get
			{
				lock (s_FrameClock)
				{
					float t = s_UnscaledTime + (float)s_FrameClock.Elapsed.TotalSeconds;
					if (t < s_LastRealtime)
						t = s_LastRealtime;
					s_LastRealtime = t;
					return t;
				}
			}
		}
	}
}
