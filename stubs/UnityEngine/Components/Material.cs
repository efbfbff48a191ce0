// Stand-in for UnityEngine.Material and UnityEngine.Shader: materials keep the colours, textures, floats and vectors set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; }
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

		/// <summary>
		/// Unity's Material has no public parameterless constructor, because it needs a shader or a
		/// material to copy; this stub's gives a material with no shader and no properties set.
		/// </summary>
		public Material()
		{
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

		public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }
	}
}
