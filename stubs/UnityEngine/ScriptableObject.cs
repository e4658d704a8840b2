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
				foreach (MethodInfo m in Messages.Find(GetType(), message))
					if (m.GetParameters().Length == 0)
					{
						try { m.Invoke(this, null); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
						break;
					}
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
	}
}
