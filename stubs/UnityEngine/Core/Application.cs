// Stand-in for UnityEngine.Application: paths, platform, scene loading through the host's scene builders, Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority
	{
		BelowNormal = 1,
		High = 4
	}

	public sealed class Application
	{
		internal static string s_PersistentDataPath;
		internal static string s_StreamingAssetsPath;
		internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static int s_LoadedLevel = -1;
		internal static bool s_QuitRequested;
		internal static List<string> s_OpenedUrls = new List<string>();
		static ThreadPriority s_BackgroundLoadingPriority = ThreadPriority.BelowNormal;
		static int s_TargetFrameRate = -1;
		static List<KeyValuePair<int, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<int, AsyncOperation>>();

		internal static void Reset()
		{
			s_LoadedLevel = -1;
			s_QuitRequested = false;
			s_OpenedUrls.Clear();
			s_PendingLoads.Clear();
			s_BackgroundLoadingPriority = ThreadPriority.BelowNormal;
			s_TargetFrameRate = -1;
			s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath.Replace('\\', '/');
			}
		}

		// Stand-in only (host): the folder persistentDataPath names.
		public static void SetPersistentDataPath(string path)
		{
			EngineLoop.SetPersistentDataPath(path);
		}

		public static string streamingAssetsPath
		{
			get
			{
				if (s_StreamingAssetsPath == null)
					s_StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
				return s_StreamingAssetsPath.Replace('\\', '/');
			}
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return s_Reachability; }
		}

		public static ThreadPriority backgroundLoadingPriority
		{
			get { return s_BackgroundLoadingPriority; }
			set { s_BackgroundLoadingPriority = value; }
		}

		public static int targetFrameRate
		{
			get { return s_TargetFrameRate; }
			set { s_TargetFrameRate = value; }
		}

		public static void OpenURL(string url)
		{
			// The URL is only recorded and logged here, whereas Unity hands it to the system to
			// open.
			s_OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			// Only sets a flag for the host, whereas Unity shuts the player down.
			s_QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			return op;
		}

		// At the end of a frame: the requested scene loads (an async one when its activation is allowed).
		internal static void ProcessLoads()
		{
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<int, AsyncOperation> load = s_PendingLoads[0];
				AsyncOperation op = load.Value;
				if (op != null && !op.allowSceneActivation)
				{
					op.m_Progress = 0.9f;
					return;
				}
				s_PendingLoads.RemoveAt(0);
				EngineLoop.LoadScene(load.Key);
				if (op != null)
				{
					op.m_Progress = 1f;
					op.m_IsDone = true;
				}
			}
		}
	}
}
