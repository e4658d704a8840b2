// Stand-in for UnityEngine's SystemInfo (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public static class SystemInfo
	{
		// Settable so a test can be one of the game's low-end devices.
		public static string deviceModel { get; set; } = "Headless Player";
	}
}
