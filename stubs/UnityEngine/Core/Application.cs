// Stand-in for UnityEngine.Application: paths, platform, scene loading through the host's scene builders, Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		PS3 = 9,
		XBOX360 = 10,
		Android = 11,
		NaCl = 12,
		LinuxPlayer = 13,
		FlashPlayer = 15,
		WebGLPlayer = 17,
		MetroPlayerX86 = 18,
		MetroPlayerX64 = 19,
		MetroPlayerARM = 20,
		WP8Player = 21,
		BB10Player = 22,
		TizenPlayer = 23,
		PSP2 = 24,
		PS4 = 25,
		PSM = 26,
		XboxOne = 27
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public sealed class Application
	{
		internal static string s_PersistentDataPath;
		internal static string s_StreamingAssetsPath;
		internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";
		internal static bool s_QuitRequested;
		internal static List<string> s_OpenedUrls = new List<string>();
		static ThreadPriority s_BackgroundLoadingPriority = ThreadPriority.BelowNormal;
		static int s_TargetFrameRate = -1;
		static List<KeyValuePair<int, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<int, AsyncOperation>>();

		internal static void Reset()
		{
			s_LoadedLevel = -1;
			s_LoadedLevelName = "";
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

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "unity-standin", "cache");
				Directory.CreateDirectory(path);
				return path.Replace('\\', '/');
			}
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

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/'); }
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

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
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

		public static int loadedLevel
		{
			get { return s_LoadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static bool isLoadingLevel
		{
			get { return s_PendingLoads.Count > 0; }
		}

		public static void OpenURL(string url)
		{
			s_OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			s_QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void LoadLevel(int index)
		{
			if (LifeCycle.s_InFrame)
				s_PendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, null));
			else
				EngineLoop.LoadScene(index);
		}

		public static void LoadLevel(string name)
		{
			LoadLevel(EngineLoop.SceneIndex(name));
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			return op;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return LoadLevelAsync(EngineLoop.SceneIndex(name));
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
