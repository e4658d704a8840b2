// Stand-in for UnityEngine's Shader (Unity 4 API): named shaders and global values kept for reading back, written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		public static int globalMaximumLOD = int.MaxValue;

		// The same object for the same name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }

		// A value kept under that name, if it has that type (Material's values too).
		internal static T Get<T>(Dictionary<string, object> d, string n, T fallback) { object o; return d.TryGetValue(n, out o) && o is T ? (T)o : fallback; }
		public static void SetGlobalColor(string n, Color v) { globals[n] = v; }
		public static void SetGlobalFloat(string n, float v) { globals[n] = v; }
		public static float GetGlobalFloat(string n) { return Get(globals, n, 0f); }
		public static void SetGlobalVector(string n, Vector4 v) { globals[n] = v; }
		public static Vector4 GetGlobalVector(string n) { return Get(globals, n, Vector4.zero); }
		public static void SetGlobalTexture(string n, Texture v) { globals[n] = v; }
		public static Texture GetGlobalTexture(string n) { return Get<Texture>(globals, n, null); }
		public static void SetGlobalMatrix(string n, Matrix4x4 v) { globals[n] = v; }
	}
}
