// Stand-in for UnityEngine.PlayerPrefs: int, float and string values kept in a file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static bool s_Dirty;
		static readonly object s_Lock = new object();

		static string FilePath
		{
			// Prefs are kept in a PlayerPrefs.txt file under persistentDataPath, unlike Unity,
			// which stores them outside that folder in a per-platform store such as the Windows
			// registry.
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		internal static void Reset()
		{
			lock (s_Lock)
			{
				s_Values = null;
				s_Dirty = false;
			}
		}

		// One line a key: type letter, tab, escaped key, tab, escaped value.
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				string path = FilePath;
				if (!File.Exists(path))
					return s_Values;
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string key = Unescape(parts[1]);
					string value = Unescape(parts[2]);
					if (parts[0] == "i")
						s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "f")
						s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else
						s_Values[key] = value;
				}
				return s_Values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			lock (s_Lock)
			{
				Values[key] = value;
				s_Dirty = true;
			}
		}

		static object Get(string key)
		{
			lock (s_Lock)
			{
				object value;
				return Values.TryGetValue(key, out value) ? value : null;
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value = Get(key);
			return value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value = Get(key);
			return value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object value = Get(key);
			return value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				if (Values.Remove(key))
					s_Dirty = true;
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				s_Dirty = true;
			}
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				if (s_Values == null)
					return;
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> pair in s_Values)
				{
					string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
					string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
					sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
				}
				File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
				s_Dirty = false;
			}
		}

		internal static void Flush()
		{
			if (s_Dirty)
				Save();
		}
	}
}
