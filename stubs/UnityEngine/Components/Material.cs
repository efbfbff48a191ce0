// Stand-in for UnityEngine.Material and UnityEngine.Shader: materials keep the colours, textures, floats and vectors set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; }

		public int maximumLOD { get; set; }

		public bool isSupported { get { return true; } }

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}

		public static int PropertyToID(string name)
		{
			return Animator.StringToHash(name);
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		public Material()
		{
		}

		public Material(string contents)
		{
			m_Shader = Shader.Find(contents);
		}

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			if ((object)source == null)
				return;
			name = source.name;
			m_Shader = source.m_Shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Color> p in source.m_Colors)
				m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.m_Textures)
				m_Textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in source.m_Floats)
				m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector4> p in source.m_Vectors)
				m_Vectors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_Offsets)
				m_Offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_Scales)
				m_Scales[p.Key] = p.Value;
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public int renderQueue { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c))
				return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			m_Textures.TryGetValue(propertyName, out t);
			return t;
		}

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float f;
			m_Floats.TryGetValue(propertyName, out f);
			return f;
		}

		public void SetInt(string propertyName, int value) { m_Floats[propertyName] = value; }

		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

		public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			m_Vectors.TryGetValue(propertyName, out v);
			return v;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			m_Offsets.TryGetValue(propertyName, out v);
			return v;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			if (m_Scales.TryGetValue(propertyName, out v))
				return v;
			return Vector2.one;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			Material copy = new Material(mat);
			foreach (KeyValuePair<string, Color> p in copy.m_Colors)
				m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in copy.m_Textures)
				m_Textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in copy.m_Floats)
				m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector4> p in copy.m_Vectors)
				m_Vectors[p.Key] = p.Value;
		}
	}
}
