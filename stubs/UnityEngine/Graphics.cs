// Stand-in for UnityEngine's Graphics and Gizmos (Unity 4 API): nothing is drawn, written for this project's scripts.
namespace UnityEngine
{
	public static class Graphics
	{
		// The last blit's source and target (null: the screen), kept for reading back.
		public static Texture blitSource;
		public static RenderTexture blitTarget;
		public static void Blit(Texture source, RenderTexture dest) { blitSource = source; blitTarget = dest; }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { Blit(source, dest); }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
