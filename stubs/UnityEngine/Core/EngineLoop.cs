// Stand-in-only: the frame loop and scenes, driven by the host (Unity's player loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static Dictionary<int, System.Action> s_Scenes = new Dictionary<int, System.Action>();

		// Exceptions thrown by scripts (logged and swallowed as Unity does), for the host and tests to read.
		public static List<Exception> Exceptions
		{
			get { return LifeCycle.s_Exceptions; }
		}

		// Whether Debug.Log* print to the console.
		public static bool EchoLog
		{
			get { return Debug.s_Echo; }
			set { Debug.s_Echo = value; }
		}

		public static event Action<LogType, string> Logged
		{
			add { Debug.s_Logged += value; }
			remove { Debug.s_Logged -= value; }
		}

		public static float FrameStep
		{
			get { return Time.s_FrameStep; }
		}

		public static void SetFrameStep(float seconds)
		{
			Time.s_FrameStep = seconds;
		}

		// Where Application.persistentDataPath points (PlayerPrefs live there too).
		public static void SetPersistentDataPath(string path)
		{
			Application.s_PersistentDataPath = path;
			PlayerPrefs.Reset();
		}

		public static void SetStreamingAssetsPath(string path)
		{
			Application.s_StreamingAssetsPath = path;
		}

		public static void SetInternetReachability(NetworkReachability reachability)
		{
			Application.s_Reachability = reachability;
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		// The URLs the game asked Application.OpenURL to open.
		public static List<string> OpenedUrls
		{
			get { return Application.s_OpenedUrls; }
		}

		public static void RegisterScene(int index, string name, System.Action builder)
		{
			s_Scenes[index] = builder;
		}

		// Loads a scene now.
		public static void LoadScene(int index)
		{
			System.Action builder;
			s_Scenes.TryGetValue(index, out builder);
			bool first = Application.s_LoadedLevel < 0;
			Application.s_LoadedLevel = index;
			LifeCycle.LoadScene(index, builder, !first);
		}

		public static void RunFrame()
		{
			LifeCycle.s_InFrame = true;
			try
			{
				Time.BeginFrame();
				Input.BeginFrame();
				LifeCycle.RunStarts();
				while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-5f)
				{
					Time.s_FixedTime += Time.s_FixedDeltaTime;
					Time.s_InFixedStep = true;
					try
					{
						LifeCycle.RunUpdate(0);
						Scheduler.Run(WaitKind.FixedUpdate);
					}
					finally
					{
						Time.s_InFixedStep = false;
					}
				}
				LifeCycle.RunStarts();
				LifeCycle.RunUpdate(1);
				Scheduler.Run(WaitKind.NextFrame);
				LifeCycle.RunUpdate(2);
				Scheduler.Run(WaitKind.EndOfFrame);
				LifeCycle.ProcessDestroyQueue();
				LifeCycle.Compact();
				Application.ProcessLoads();
				Input.EndFrame();
				PlayerPrefs.Flush();
			}
			finally
			{
				LifeCycle.s_InFrame = false;
			}
		}

		// The app going to the background (true) and back (false).
		public static void Pause(bool paused)
		{
			LifeCycle.Broadcast(m => m.OnApplicationPause, new object[] { paused });
			LifeCycle.Broadcast(m => m.OnApplicationFocus, new object[] { !paused });
		}

		// The app quitting: OnApplicationQuit on every live script, prefs saved.
		public static void Quit()
		{
			LifeCycle.Broadcast(m => m.OnApplicationQuit, null);
			PlayerPrefs.Save();
		}

		// True once the game has called Application.Quit.
		public static bool QuitRequested
		{
			get { return Application.s_QuitRequested; }
		}

		public static GameObject[] GetRootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in LifeCycle.SceneObjects())
			{
				if (go.m_Transform.m_Parent == null)
					roots.Add(go);
			}
			return roots.ToArray();
		}

		// Gives null serialized GameObject/Component fields of the object's scripts blank children, as a placeholder prefab gets.
		public static void FillSerializedFields(GameObject go)
		{
			Placeholders.Fill(go, 0);
		}

		// Forgets every object, timer, scene and input: a fresh start for a test.
		public static void Reset()
		{
			LifeCycle.Reset();
			Scheduler.Reset();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Screen.s_Width = 1280;
			Screen.s_Height = 720;
			s_Scenes.Clear();
		}
	}
}
