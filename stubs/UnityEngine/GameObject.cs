// Stand-in for UnityEngine's GameObject and SendMessageOptions (Unity 4 API), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// Every live GameObject, scene objects and asset templates, in creation order.
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, isAsset, dontDestroy;

		/// <summary>
		/// layer and tag are plain fields that take any value in this stub; Unity logs an error for
		/// a layer outside 0 to 31 and throws when given a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			s_All.Add(this);
			Attach(new Transform());
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }

		// Makes this object a template (outside the scene, positive ids, no life cycle).
		internal void MakeAsset()
		{
			isAsset = true;
			MarkAsset();
			foreach (Component c in m_Components) c.MarkAsset();
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (isAsset) c.MarkAsset();
			else if (c is MonoBehaviour m) MonoBehaviour.s_All.Add(m);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour m) m.Activate();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Serialization.FindType(className);
			if (t == null) Debug.LogError("AddComponent: no script named " + className);
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Collect(typeof(T), false, true).ConvertAll(c => (T)(object)c).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray(); }

		// Matching components of this object (and its children, depth first).
		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Gather(type, children, includeInactive, list);
			return list;
		}
		void Gather(Type type, bool children, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) list.Add(c);
			if (children) foreach (Transform t in transform.m_Children) t.gameObject.Gather(type, true, includeInactive, list);
		}

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !m_ActiveSelf) return false;
				Transform p = transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) ActivationChanged(!was);
		}

		// Awake/OnEnable or OnDisable down the part of the hierarchy whose state changed.
		internal void ActivationChanged(bool on)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour m) { if (on) m.Activate(); else m.Deactivate(); }
			foreach (Transform t in transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf) t.gameObject.ActivationChanged(on);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (isAsset) { Debug.LogError("Destroying assets is not permitted: " + name); return; }
			if (activeInHierarchy) ActivationChanged(false);
			transform.Detach();
			DestroyTree();
		}
		void DestroyTree()
		{
			foreach (Component c in m_Components.ToArray()) c.DestroyComponent();
			foreach (Transform t in transform.m_Children.ToArray()) t.gameObject.DestroyTree();
			destroyed = true;
			s_All.Remove(this);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_All)
			{
				if (!go.activeInHierarchy) continue;
				if (go.name == name) return go;
				if (name.Contains("/") && go.transform.m_Parent == null && name.StartsWith(go.name + "/"))
				{
					Transform t = go.transform.Find(name.Substring(go.name.Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

		// An inactive object gets nothing.
		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (c is MonoBehaviour m && !m.destroyed && m.Receive(methodName, value, hasValue)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Unity 4 component shortcuts.
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}
}
