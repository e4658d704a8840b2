// Stand-in for UnityEngine's ScriptableObject and TextAsset (Unity 4 API), written for this project's scripts.
using System;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = Serialization.FindType(className);
			if (t == null) Debug.LogError("CreateInstance: no class named " + className);
			return t == null ? null : CreateInstance(t);
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Serialization.New(type);
			so.Enable();
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		// Awake and OnEnable, once its fields are in place.
		internal void Enable()
		{
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo m = Messages.Parameterless(GetType(), message);
				if (m != null) Messages.Invoke(m, this, null);
			}
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Decode(m_Bytes); } }
		// UTF-8 without a leading byte-order mark (WWW.text too).
		internal static string Decode(byte[] bytes) { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
	}
}
