// Stand-in for UnityEngine's Screen (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public static class Screen
	{
		// Settable so the host can choose the screen (default 960x640 at 326 dpi, an iPhone 4).
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 326f;
	}
}
