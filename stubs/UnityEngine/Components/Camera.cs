// Stand-in for UnityEngine.Camera: keeps its settings and maps points with a plain perspective or orthographic projection; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		DepthNormals = 2
	}

	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		float m_OrthographicSize = 5f;
		bool m_AspectSet;
		float m_Aspect;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		int m_CullingMask = -1;

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public bool orthographic { get; set; }
		/// <summary>
		/// Only its size is used, to work out pixelRect; nothing is drawn into it, unlike Unity,
		/// which renders the camera into the texture.
		/// </summary>
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public int eventMask { get; set; }

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return m_ClearFlags; }
			set { m_ClearFlags = value; }
		}

		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float w = TargetWidth, h = TargetHeight;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
			set
			{
				float w = TargetWidth, h = TargetHeight;
				rect = new Rect(w > 0f ? value.x / w : 0f, h > 0f ? value.y / h : 0f, w > 0f ? value.width / w : 1f, h > 0f ? value.height / h : 1f);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_AspectSet)
					return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in AllEnabled())
					if (c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		static List<Camera> AllEnabled()
		{
			List<Camera> list = new List<Camera>();
			Object[] found = FindObjectsOfType(typeof(Camera));
			if (found == null)
				return list;
			foreach (Object o in found)
			{
				Camera c = o as Camera;
				if (c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy)
					list.Add(c);
			}
			return list;
		}

		Vector3 CameraPosition { get { return (object)transform != null ? transform.position : Vector3.zero; } }
		Quaternion CameraRotation { get { return (object)transform != null ? transform.rotation : Quaternion.identity; } }

		// half the view height at distance z along the view axis
		float HalfHeight(float z)
		{
			if (orthographic)
				return orthographicSize;
			return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(CameraRotation) * (position - CameraPosition);
			float halfH = HalfHeight(local.z);
			float halfW = halfH * aspect;
			if (Mathf.Abs(halfH) < 1E-12f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeight(position.z);
			float halfW = halfH * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return CameraPosition + CameraRotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			float near = nearClipPlane;
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, near));
			if (orthographic)
				return new Ray(origin, CameraRotation * Vector3.forward);
			return new Ray(origin, origin - CameraPosition);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
