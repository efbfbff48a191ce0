// Stand-in for UnityEngine.Resources: blank placeholder prefabs and assets, with the components the host registers per path.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Resources
	{
		static Dictionary<string, Type[]> s_PrefabTypes = new Dictionary<string, Type[]>();
		static Dictionary<string, Action<GameObject>> s_PrefabSetups = new Dictionary<string, Action<GameObject>>();
		static HashSet<string> s_PrefabsBuilt = new HashSet<string>();
		static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> s_PathTypes = new Dictionary<string, Type>();
		static List<Func<string, Type, Object>> s_Loaders = new List<Func<string, Type, Object>>();

		internal static void Reset()
		{
			s_PrefabTypes.Clear();
			s_PrefabSetups.Clear();
			s_PrefabsBuilt.Clear();
			s_Assets.Clear();
			s_Loaded.Clear();
			s_PathTypes.Clear();
			s_Loaders.Clear();
		}

		// Stand-in only (host): what an untyped Load returns under this path prefix (Texture2D, TextAsset ...); a GameObject otherwise.
		public static void RegisterPathType(string pathPrefix, Type type)
		{
			s_PathTypes[pathPrefix] = type;
		}

		// Stand-in only (host): asked first for each Load (path, requested type); null to fall through.
		public static void AddLoader(Func<string, Type, Object> loader)
		{
			s_Loaders.Add(loader);
		}

		// Stand-in only (host): the components the placeholder prefab at this path carries.
		public static void RegisterPrefab(string path, params Type[] components)
		{
			s_PrefabTypes[path] = components;
			s_Loaded.Remove(path + "|" + typeof(GameObject).FullName);
		}

		// Stand-in only (host): the placeholder prefab at this path is built by setup (after its registered components are added).
		public static void RegisterPrefab(string path, Action<GameObject> setup)
		{
			s_PrefabSetups[path] = setup;
			s_Loaded.Remove(path + "|" + typeof(GameObject).FullName);
		}

		// Stand-in only (host): the prefab at this path is built by setup, its references set by hand as the real prefab sets them (blank values, no blank references).
		public static void RegisterBuiltPrefab(string path, Action<GameObject> setup)
		{
			RegisterPrefab(path, setup);
			s_PrefabsBuilt.Add(path);
		}

		// Stand-in only (host): the object Load returns for this path (a TextAsset with text, a prefab built by hand ...).
		public static void RegisterAsset(string path, Object asset)
		{
			s_Assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance ?? typeof(Object);
			foreach (Func<string, Type, Object> loader in s_Loaders)
			{
				Object loaded = loader(path, type);
				if (loaded != null)
					return loaded;
			}
			Object asset;
			if (s_Assets.TryGetValue(path, out asset) && asset != null)
			{
				if (type.IsInstanceOfType(asset))
					return asset;
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)asset).GetComponent(type);
			}
			if (type == typeof(Object))
			{
				string best = null;
				foreach (string prefix in s_PathTypes.Keys)
				{
					if (path.StartsWith(prefix) && (best == null || prefix.Length > best.Length))
						best = prefix;
				}
				if (best != null)
					type = s_PathTypes[best];
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = (GameObject)Cached(path, typeof(GameObject));
				if (type == typeof(Object) || type == typeof(GameObject))
					return prefab;
				Component c = prefab.GetComponent(type);
				if (c == null && !type.IsAbstract)
					c = prefab.AddComponent(type);
				return c;
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			return Cached(path, type);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		static Object Cached(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object obj;
			if (s_Loaded.TryGetValue(key, out obj) && obj != null)
				return obj;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
				obj = BuildPrefab(path, name);
			else
			{
				try
				{
					obj = (Object)Activator.CreateInstance(type, true);
				}
				catch (Exception)
				{
					obj = (Object)RuntimeHelpers.GetUninitializedObject(type);
				}
				obj.name = name;
			}
			s_Loaded[key] = obj;
			return obj;
		}

		static GameObject BuildPrefab(string path, string name)
		{
			GameObject prefab = new GameObject(name, false);
			Type[] types;
			if (s_PrefabTypes.TryGetValue(path, out types))
			{
				foreach (Type t in types)
					prefab.AddComponent(t);
			}
			Action<GameObject> setup;
			if (s_PrefabSetups.TryGetValue(path, out setup))
				setup(prefab);
			Placeholders.Fill(prefab, 0, !s_PrefabsBuilt.Contains(path));
			return prefab;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			op.m_Progress = 1f;
			return op;
		}
	}

	// Blank stand-ins for what a real prefab's serialized data would hold.
	internal static class Placeholders
	{
		const int kMaxDepth = 3;

		// references false: only values (strings, arrays, lists), as a prefab whose references are set by hand.
		internal static void Fill(GameObject go, int depth, bool references = true)
		{
			// Only the children that were there before: the blank ones made here are filled already.
			Transform[] children = go.m_Transform.m_Children.ToArray();
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is Transform || Cloner.IsStandIn(c.GetType()))
					continue;
				FillComponent(c, depth, references);
			}
			foreach (Transform child in children)
				Fill(child.m_GameObject, depth, references);
		}

		static void FillComponent(Component c, int depth, bool references = true)
		{
			foreach (FieldInfo f in Cloner.CopiedFields(c.GetType()))
			{
				if (f.GetValue(c) != null)
					continue;
				Type t = f.FieldType;
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					if (!references || depth >= kMaxDepth || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
						continue;
					GameObject child = new GameObject(f.Name, c.m_GameObject.m_InScene);
					child.m_Transform.SetParent(c.m_GameObject.m_Transform, false);
					if (t == typeof(GameObject))
						f.SetValue(c, child);
					else if (t == typeof(Transform))
						f.SetValue(c, child.m_Transform);
					else
					{
						Component added = child.AddComponent(t);
						f.SetValue(c, added);
						if (!Cloner.IsStandIn(t))
							FillComponent(added, depth + 1);
					}
				}
				else
					f.SetValue(c, Blank(t, 0));
			}
		}

		// Unity's values for an empty serialized field: "", empty arrays and lists, new serializable objects.
		static object Blank(Type t, int depth)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(t);
			if (depth < kMaxDepth && Cloner.IsSerializableClass(t))
			{
				object o;
				try
				{
					o = Activator.CreateInstance(t, true);
				}
				catch (Exception)
				{
					return null;
				}
				foreach (FieldInfo f in Cloner.CopiedFields(t))
				{
					if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(GameObject))
						f.SetValue(o, Blank(f.FieldType, depth + 1));
				}
				return o;
			}
			return null;
		}
	}
}
