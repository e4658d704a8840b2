// Stand-in for UnityEngine's Object (Unity 4 API), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_LastRuntimeId, s_LastAssetId;
		int m_Id = --s_LastRuntimeId;
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		// Lazy for objects made without a constructor (copies of engine assets).
		public int GetInstanceID() { if (m_Id == 0) m_Id = --s_LastRuntimeId; return m_Id; }
		// Assets (Resources templates) get positive ids.
		internal void MarkAsset() { if (m_Id <= 0) m_Id = ++s_LastAssetId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destroy waits for the end of the frame (or t seconds).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Player.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Serialization.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serialization.Instantiate(original, true, position, rotation); }

		// Scene objects active in the hierarchy (components of any enabled state on active objects).
		public static Object[] FindObjectsOfType(Type type) { return Find(type, false); }
		public static Object FindObjectOfType(Type type) { Object[] a = Find(type, false); return a.Length > 0 ? a[0] : null; }

		// Typed array (so `as T[]` works); all = also inactive objects and assets.
		internal static Object[] Find(Type type, bool all)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.destroyed || !all && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}
	}
}
