// Stand-in for UnityEngine colliders, CharacterController and Rigidbody: they keep their settings; nothing collides, but a CharacterController stands on a flat floor.
namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Below = 4,
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				GameObject go = gameObject;
				return (object)go != null ? go.GetComponent<Rigidbody>() : null;
			}
		}

		public virtual Bounds bounds
		{
			get
			{
				Transform t = transform;
				return new Bounds((object)t != null ? t.position : Vector3.zero, Vector3.zero);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			// Always a miss here, unlike Unity, which tests the ray against this collider's shape.
			hitInfo = new RaycastHit();
			return false;
		}

		protected Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			if ((object)t == null)
				return new Bounds(center, size);
			Vector3 s = t.lossyScale;
			return new Bounds(t.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get; set; }

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public override Bounds bounds { get { return WorldBox(center, m_Size); } }
	}

	public class SphereCollider : Collider
	{
		float m_Radius = 0.5f;

		public Vector3 center { get; set; }

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public override Bounds bounds { get { return WorldBox(center, Vector3.one * (m_Radius * 2f)); } }
	}

	public class CharacterController : Collider
	{
		float m_Height = 2f;
		float m_Radius = 0.5f;
		bool m_IsGrounded = true;

		public float height { get { return m_Height; } set { m_Height = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public Vector3 center { get; set; }
		public CollisionFlags collisionFlags { get; private set; }

		// No physics: a flat floor at the height where the controller first moves while grounded;
		// a move up leaves it, a move down stops on it and grounds the controller again.
		bool m_HasFloor;
		float m_FloorY;

		public bool isGrounded
		{
			get { return m_IsGrounded; }
			// Settable here, while in Unity isGrounded is read-only and comes from the last Move.
			set { m_IsGrounded = value; }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			if ((object)t != null)
			{
				Vector3 position = t.position + motion;
				if (!m_HasFloor && m_IsGrounded)
				{
					m_HasFloor = true;
					m_FloorY = t.position.y;
				}
				if (m_HasFloor)
				{
					m_IsGrounded = position.y <= m_FloorY;
					if (m_IsGrounded)
						position.y = m_FloorY;
				}
				t.position = position;
			}
			collisionFlags = m_IsGrounded ? CollisionFlags.Below : CollisionFlags.None;
			return collisionFlags;
		}

		public override Bounds bounds { get { return WorldBox(center, new Vector3(m_Radius * 2f, m_Height, m_Radius * 2f)); } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public Vector3 position
		{
			get { Transform t = transform; return (object)t != null ? t.position : Vector3.zero; }
			// Moves the transform at once here, while in Unity the transform follows only after
			// the next physics step.
			set { Transform t = transform; if ((object)t != null) t.position = value; }
		}

		public Quaternion rotation
		{
			get { Transform t = transform; return (object)t != null ? t.rotation : Quaternion.identity; }
			set { Transform t = transform; if ((object)t != null) t.rotation = value; }
		}
	}
}
