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

		static T Get<T>(string n, T fallback) { object o; return globals.TryGetValue(n, out o) && o is T ? (T)o : fallback; }
		public static void SetGlobalColor(string n, Color v) { globals[n] = v; }
		public static void SetGlobalFloat(string n, float v) { globals[n] = v; }
		public static float GetGlobalFloat(string n) { return Get(n, 0f); }
		public static void SetGlobalVector(string n, Vector4 v) { globals[n] = v; }
		public static Vector4 GetGlobalVector(string n) { return Get(n, Vector4.zero); }
		public static void SetGlobalTexture(string n, Texture v) { globals[n] = v; }
		public static Texture GetGlobalTexture(string n) { return Get<Texture>(n, null); }
		public static void SetGlobalMatrix(string n, Matrix4x4 v) { globals[n] = v; }
	}
}
