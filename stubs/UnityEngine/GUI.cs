// Stand-in for UnityEngine's GUIText and GUILayout (Unity 4 API): text kept for the host, immediate-mode GUI does nothing, written for this project's scripts.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		static readonly GUILayoutOption s_Option = new GUILayoutOption();
		public static GUILayoutOption Width(float width) { return s_Option; }
		public static GUILayoutOption Height(float height) { return s_Option; }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
	}
}
