// Stand-in for UnityEngine's plain assets (Mesh, AudioClip, AnimationClip, TextAsset, RuntimeAnimatorController, PhysicMaterial): blank objects that keep what is set.
using System.Text;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Vector4[] m_Tangents = new Vector4[0];

		public Mesh()
		{
		}

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
		/// <summary>
		/// No index is checked against the vertex count here, unlike Unity, which rejects triangles
		/// that point past the vertices.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = value != null ? (Vector4[])value.Clone() : new Vector4[0]; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Uv2 = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			m_Tangents = new Vector4[0];
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Settable in this stub, while in Unity an AudioClip's length is read-only and comes from
		/// the audio data.
		/// </summary>
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; }
		public int frequency { get; set; }
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class TextAsset : Object
	{
		string m_Text = "";
		byte[] m_Bytes;

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
		}

		public string text
		{
			get { return m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : m_Text; }
			set { m_Text = value ?? ""; m_Bytes = null; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		// stand-in only: how many layers an Animator using this blank controller reports (the hero's controller uses layers 0-2)
		public int layerCount = 3;
	}

	public class PhysicMaterial : Object
	{
	}
}
