// Stand-in for UnityEngine.Gizmos and Graphics: editor drawing and blits draw nothing; the gizmo colour is kept.
namespace UnityEngine
{
	public static class Gizmos
	{
		static Color s_Color = Color.white;

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}
}
