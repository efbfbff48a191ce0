// Stand-in for UnityEngine renderers and MeshFilter: they keep enabled, materials and their settings; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_SharedMaterials;
		// the materials are this renderer's own copies when m_InstancedBy is its own token (a clone gets a new token)
		readonly object m_Token = new object();
		object m_InstancedBy;

		bool m_Instanced
		{
			get { return m_InstancedBy == m_Token; }
			set { m_InstancedBy = value ? m_Token : null; }
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool useLightProbes { get; set; }

		public Bounds bounds
		{
			get { return new Bounds((object)transform != null ? transform.position : Vector3.zero, Vector3.zero); }
		}

		Material[] Shared
		{
			get
			{
				// a blank renderer has one blank material, as a placeholder's would
				if (m_SharedMaterials == null)
				{
					Material m = new Material();
					m.name = "Default-Diffuse";
					m_SharedMaterials = new Material[] { m };
				}
				return m_SharedMaterials;
			}
		}

		public Material sharedMaterial
		{
			get
			{
				Material[] s = Shared;
				return s.Length > 0 ? s[0] : null;
			}
			set
			{
				Material[] s = (Material[])Shared.Clone();
				if (s.Length == 0)
					s = new Material[1];
				s[0] = value;
				m_SharedMaterials = s;
				m_Instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Shared.Clone(); }
			set
			{
				m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
				m_Instanced = false;
			}
		}

		// as in Unity, reading material gives this renderer its own copies of the shared materials
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_Instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return sharedMaterials;
			}
			set
			{
				sharedMaterials = value;
				m_Instanced = true;
			}
		}

		void Instance()
		{
			if (m_Instanced)
				return;
			Material[] s = (Material[])Shared.Clone();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == null)
					continue;
				Material copy = new Material(s[i]);
				copy.name = s[i].name + " (Instance)";
				s[i] = copy;
			}
			m_SharedMaterials = s;
			m_Instanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public bool useWorldSpace { get; set; }
		public float startWidth { get; private set; }
		public float endWidth { get; private set; }

		Vector3[] Positions
		{
			get { return m_Positions ?? (m_Positions = new Vector3[0]); }
		}

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[System.Math.Max(0, count)];
			System.Array.Copy(Positions, p, System.Math.Min(p.Length, Positions.Length));
			m_Positions = p;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < Positions.Length)
				m_Positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public float startWidth { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		readonly object m_Token = new object();
		object m_InstancedBy;

		bool m_Instanced
		{
			get { return m_InstancedBy == m_Token; }
			set { m_InstancedBy = value ? m_Token : null; }
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				m_Instanced = false;
			}
		}

		// as in Unity, reading mesh gives this filter its own copy (a new blank mesh if it had none)
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced)
				{
					Mesh copy = new Mesh();
					if (m_Mesh != null)
					{
						copy.name = m_Mesh.name + " Instance";
						copy.vertices = m_Mesh.vertices;
						copy.normals = m_Mesh.normals;
						copy.uv = m_Mesh.uv;
						copy.uv2 = m_Mesh.uv2;
						copy.colors = m_Mesh.colors;
						copy.tangents = m_Mesh.tangents;
						copy.triangles = m_Mesh.triangles;
					}
					m_Mesh = copy;
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Instanced = true;
			}
		}
	}
}
