// Stand-in for the remaining UnityEngine enums and small components (HideFlags, Light, the movie enums).
namespace UnityEngine
{
	[System.Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}

	public enum FullScreenMovieScalingMode
	{
		None = 0,
		AspectFit = 1,
		AspectFill = 2,
		Fill = 3
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	public sealed class Light : Behaviour
	{
		float m_Intensity = 1f;
		float m_Range = 10f;
		Color m_Color = Color.white;

		public LightType type { get; set; }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public float spotAngle { get; set; }
		public int cullingMask { get; set; }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
