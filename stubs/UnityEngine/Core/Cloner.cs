// Stand-in for Unity's Instantiate: copies a hierarchy with its components and their serialized fields, references inside it pointing into the copy.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int kMaxDepth = 8;
		static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)comp != null)
				go = comp.gameObject;
			if ((object)go == null)
			{
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(go, null, map);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			}
			Transform t = root.m_Transform;
			t.localPosition = position ?? go.m_Transform.position;
			t.localRotation = rotation ?? go.m_Transform.rotation;
			t.localScale = go.m_Transform.lossyScale;
			LifeCycle.MarkInScene(root);
			LifeCycle.RefreshTree(root);
			if ((object)comp != null)
				return (Object)map[comp];
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			Transform t = dst.m_Transform;
			t.localPosition = src.m_Transform.localPosition;
			t.localRotation = src.m_Transform.localRotation;
			t.localScale = src.m_Transform.localScale;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = LifeCycle.CreateComponent(c.GetType());
				copy.m_GameObject = dst;
				if (c is Behaviour)
					((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
				dst.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (!child.m_GameObject.m_Destroyed)
					CopyTree(child.m_GameObject, t, map);
			}
			return dst;
		}

		static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
		}

		// Stand-ins keep their state in plain fields, so all of their fields are copied; game scripts copy what Unity serializes.
		internal static bool IsStandIn(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		internal static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] result;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out result))
					return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kFlags))
				{
					if (f.IsLiteral || f.IsStatic)
						continue;
					if (IsStandIn(t) ? !f.IsInitOnly : IsSerialized(f))
						list.Add(f);
				}
			}
			result = list.ToArray();
			lock (s_Fields)
				s_Fields[type] = result;
			return result;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType, true);
		}

		internal static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsValueType)
				return !t.IsGenericType;
			if (t.IsArray)
				return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			return IsSerializableClass(t);
		}

		internal static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
				return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(type))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
				return null;
			object mapped;
			if (v is Object)
				return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// Nested plain classes are copied only to depth 8 here, and deeper ones are shared
			// with the original; Unity's serializer stops at depth 10 instead.
			if (depth < kMaxDepth && IsSerializableClass(t))
			{
				// Through the map, an instance of a plain class that several fields share stays
				// shared in the copy, whereas Unity's serializer gives each field its own copy.
				if (map.TryGetValue(v, out mapped))
					return mapped;
				object copy;
				try
				{
					copy = Activator.CreateInstance(t, true);
				}
				catch (Exception)
				{
					copy = RuntimeHelpers.GetUninitializedObject(t);
				}
				map[v] = copy;
				CopyFields(v, copy, t, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
