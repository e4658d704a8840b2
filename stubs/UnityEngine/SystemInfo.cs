// Stand-in for UnityEngine's SystemInfo (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless Player"; } }
	}
}
