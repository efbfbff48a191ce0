// Stand-in for the Unity player's script runtime: scene objects, Awake/OnEnable/Start/OnDisable/OnDestroy, frame phases, deferred destroy, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// The script methods the engine calls by name, found once per type (private ones too).
	internal sealed class ScriptMethods
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<Type, ScriptMethods> s_Cache = new Dictionary<Type, ScriptMethods>();
		static Dictionary<string, MethodInfo> s_Find = new Dictionary<string, MethodInfo>();

		public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
		public MethodInfo OnLevelWasLoaded, OnApplicationPause, OnApplicationFocus, OnApplicationQuit;

		public static ScriptMethods Get(Type t)
		{
			ScriptMethods m;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(t, out m))
					return m;
			}
			m = new ScriptMethods();
			m.Awake = Find(t, "Awake", 0);
			m.OnEnable = Find(t, "OnEnable", 0);
			m.Start = Find(t, "Start", 0);
			m.Update = Find(t, "Update", 0);
			m.FixedUpdate = Find(t, "FixedUpdate", 0);
			m.LateUpdate = Find(t, "LateUpdate", 0);
			m.OnDisable = Find(t, "OnDisable", 0);
			m.OnDestroy = Find(t, "OnDestroy", 0);
			m.OnLevelWasLoaded = Find(t, "OnLevelWasLoaded", 1);
			m.OnApplicationPause = Find(t, "OnApplicationPause", 1);
			m.OnApplicationFocus = Find(t, "OnApplicationFocus", 1);
			m.OnApplicationQuit = Find(t, "OnApplicationQuit", 0);
			lock (s_Cache)
				s_Cache[t] = m;
			return m;
		}

		// argc: 0 or 1 parameters, or -1 for either (fewest first); the most derived declaration wins.
		public static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
			MethodInfo found;
			lock (s_Find)
			{
				if (s_Find.TryGetValue(key, out found))
					return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo mi in t.GetMethods(kFlags))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && zero == null)
						zero = mi;
					else if (n == 1 && one == null)
						one = mi;
				}
				found = argc == 0 ? zero : argc == 1 ? one : (zero ?? one);
				if (found != null)
					break;
			}
			lock (s_Find)
				s_Find[key] = found;
			return found;
		}
	}

	internal static class LifeCycle
	{
		static List<GameObject> s_Scene = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int s_Suspend;
		static bool s_StartsPending;
		internal static bool s_InFrame;
		internal static List<Exception> s_Exceptions = new List<Exception>();

		// Forgets the scene; its objects count as destroyed (no callbacks), so old references compare equal to null.
		internal static void Reset()
		{
			foreach (GameObject go in s_Scene)
			{
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
				go.m_Destroyed = true;
			}
			s_Scene.Clear();
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			s_Suspend = 0;
			s_StartsPending = false;
			s_InFrame = false;
			s_Exceptions.Clear();
		}

		internal static void AddToScene(GameObject go)
		{
			go.m_InScene = true;
			s_Scene.Add(go);
		}

		internal static void MarkInScene(GameObject go)
		{
			if (!go.m_InScene && !go.m_Destroyed)
				AddToScene(go);
			foreach (Transform child in go.m_Transform.m_Children)
				MarkInScene(child.m_GameObject);
		}

		// An object put under a prefab leaves the scene with it.
		internal static void MarkOutOfScene(GameObject go)
		{
			if (go.m_InScene)
			{
				go.m_InScene = false;
				s_Scene.Remove(go);
			}
			foreach (Transform child in go.m_Transform.m_Children)
				MarkOutOfScene(child.m_GameObject);
		}

		internal static GameObject[] SceneObjects()
		{
			List<GameObject> result = new List<GameObject>(s_Scene.Count);
			foreach (GameObject go in s_Scene)
			{
				if (!go.m_Destroyed)
					result.Add(go);
			}
			return result.ToArray();
		}

		internal static Component CreateComponent(Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
				throw new ArgumentException("Can't add component of type " + type.Name);
			try
			{
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return (Component)RuntimeHelpers.GetUninitializedObject(type);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
				return (Component)RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		internal static void ReportException(Exception e)
		{
			// Unity only logs an exception thrown by a script; this stub also keeps each one in
			// s_Exceptions, which EngineLoop.Exceptions exposes until Reset clears it.
			s_Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static object Call(MonoBehaviour target, MethodInfo mi, object[] args)
		{
			if (mi == null)
				return null;
			try
			{
				return mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return null;
		}

		static ScriptMethods Methods(MonoBehaviour mb)
		{
			if (mb.m_Methods == null)
				mb.m_Methods = ScriptMethods.Get(mb.GetType());
			return mb.m_Methods;
		}

		internal static void RefreshTree(GameObject go)
		{
			if (s_Suspend > 0 || (object)go == null)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && (object)mb.m_GameObject == (object)go)
					RefreshBehaviour(mb, go.IsLive);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				RefreshTree(child.m_GameObject);
		}

		// Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object.
		internal static void RefreshBehaviour(MonoBehaviour mb, bool live)
		{
			if (s_Suspend > 0 || mb.m_Destroyed || mb.m_InAwake)
				return;
			if (live)
			{
				if (!mb.m_Awoken)
				{
					mb.m_Awoken = true;
					s_Behaviours.Add(mb);
					mb.m_InAwake = true;
					try
					{
						Call(mb, Methods(mb).Awake, null);
					}
					finally
					{
						mb.m_InAwake = false;
					}
					if (mb.m_Destroyed || !mb.m_GameObject.IsLive)
						return;
				}
				if (mb.m_Enabled && !mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = true;
					if (!mb.m_Started)
						s_StartsPending = true;
					Call(mb, Methods(mb).OnEnable, null);
				}
				else if (!mb.m_Enabled && mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Call(mb, Methods(mb).OnDisable, null);
				}
			}
			else
			{
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Call(mb, Methods(mb).OnDisable, null);
				}
				Scheduler.StopAll(mb);
			}
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 16 && s_StartsPending; pass++)
			{
				s_StartsPending = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_OnEnableCalled || mb.m_Destroyed)
						continue;
					mb.m_Started = true;
					IEnumerator routine = Call(mb, Methods(mb).Start, null) as IEnumerator;
					if (routine != null && !mb.m_Destroyed)
						Scheduler.Start(mb, routine, null);
				}
			}
		}

		internal static void RunUpdate(int phase)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || !mb.m_OnEnableCalled || mb.m_Destroyed)
					continue;
				ScriptMethods m = Methods(mb);
				MethodInfo mi = phase == 0 ? m.FixedUpdate : phase == 1 ? m.Update : m.LateUpdate;
				if (mi != null)
					Call(mb, mi, null);
			}
		}

		internal static void Broadcast(Func<ScriptMethods, MethodInfo> select, object[] args)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Awoken || mb.m_Destroyed || (object)mb.m_GameObject == null || !mb.m_GameObject.IsLive)
					continue;
				MethodInfo mi = select(Methods(mb));
				if (mi != null)
					Call(mb, mi, args);
			}
		}

		// SendMessage to one object: every MonoBehaviour on it with a method of that name; true if one took it.
		internal static bool Send(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
					continue;
				MethodInfo mi = null;
				if (value != null)
				{
					mi = ScriptMethods.Find(mb.GetType(), methodName, 1);
					if (mi != null && !mi.GetParameters()[0].ParameterType.IsInstanceOfType(value))
						mi = null;
				}
				if (mi == null)
					mi = ScriptMethods.Find(mb.GetType(), methodName, 0);
				if (mi == null && value == null)
				{
					mi = ScriptMethods.Find(mb.GetType(), methodName, 1);
					if (mi != null && mi.GetParameters()[0].ParameterType.IsValueType)
						mi = null;
				}
				if (mi == null)
					continue;
				received = true;
				object[] args = mi.GetParameters().Length == 0 ? null : new object[] { value };
				object ret = Call(mb, mi, args);
				if (ret is IEnumerator && !mb.m_Destroyed && mb.m_GameObject.IsLive)
					Scheduler.Start(mb, (IEnumerator)ret, null);
			}
			return received;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void ProcessDestroyQueue()
		{
			if (s_DestroyQueue.Count == 0)
				return;
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			List<KeyValuePair<Object, float>> later = new List<KeyValuePair<Object, float>>();
			foreach (KeyValuePair<Object, float> e in s_DestroyQueue)
			{
				if (e.Value <= Time.time)
					due.Add(e);
				else
					later.Add(e);
			}
			s_DestroyQueue = later;
			foreach (KeyValuePair<Object, float> e in due)
				DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			if (obj is GameObject)
				DestroyGameObject((GameObject)obj, true);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component)
				DestroyComponent((Component)obj);
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
				Kill(mb);
			if ((object)c.m_GameObject != null)
				c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		static void Kill(MonoBehaviour mb)
		{
			if (mb.m_Destroyed)
				return;
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, Methods(mb).OnDisable, null);
			}
			if (mb.m_Awoken)
				Call(mb, Methods(mb).OnDestroy, null);
			mb.m_Destroyed = true;
			Scheduler.StopAll(mb);
		}

		static void DestroyGameObject(GameObject go, bool detach)
		{
			if (go.m_Destroyed || go.m_Dying)
				return;
			go.m_Dying = true;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
					Kill(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyGameObject(child.m_GameObject, false);
			if (detach && go.m_Transform.m_Parent != null)
			{
				go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			foreach (Component c in go.m_Components)
				c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		internal static void Compact()
		{
			s_Scene.RemoveAll(x => x.m_Destroyed);
			s_Behaviours.RemoveAll(x => x.m_Destroyed);
		}

		// Unity's scene change: everything not kept by DontDestroyOnLoad goes, then the new scene is built and woken.
		internal static void LoadScene(int index, System.Action builder, bool notify)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyGameObject(go, true);
			}
			Compact();
			s_Suspend++;
			try
			{
				// With no registered builder, Unity only logs this error and keeps the current
				// scene; here the old scene's root objects, except those kept by
				// DontDestroyOnLoad, were already destroyed above, so only the error is added.
				if (builder != null)
					builder();
				else
					Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				s_Suspend--;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Transform.m_Parent == null)
					RefreshTree(go);
			}
			if (notify)
				Broadcast(m => m.OnLevelWasLoaded, new object[] { index });
		}
	}
}
