// Stand-in for UnityEngine's MonoBehaviour (Unity 4 API), written for this project's scripts: life cycle, messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Scene behaviours in creation order (the frame loop walks them).
		internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal bool m_Awoken, m_Live, m_Started;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
			public float repeat;
		}

		// The object became active (or the component was added to an active object): Awake, then OnEnable.
		internal void Activate()
		{
			if (Player.s_Loading || destroyed || !m_GameObject.activeInHierarchy) return;
			if (!m_Awoken) { m_Awoken = true; Call("Awake"); }
			if (m_Enabled && !m_Live && !destroyed && m_GameObject.activeInHierarchy) { m_Live = true; Call("OnEnable"); }
		}

		// The object became inactive: OnDisable, and its coroutines stop.
		internal void Deactivate()
		{
			Disable();
			Coroutine.StopAll(this);
		}

		void Disable() { if (m_Live) { m_Live = false; Call("OnDisable"); } }

		internal override void EnabledChanged()
		{
			if (m_Enabled) Activate();
			else Disable();
		}

		internal override void DestroyComponent()
		{
			if (destroyed) return;
			Coroutine.StopAll(this);
			Disable();
			if (m_Awoken) Call("OnDestroy");
			destroyed = true;
			s_All.Remove(this);
			s_Invokes.RemoveAll(i => i.owner == this);
		}

		// The method without parameters, if there is one.
		internal bool Call(string method)
		{
			MethodInfo m = Messages.Parameterless(GetType(), method);
			if (m != null) Run(m, null);
			return m != null;
		}

		// A message with an optional argument; an IEnumerator result is started as a coroutine.
		internal bool Receive(string method, object value, bool hasValue)
		{
			foreach (MethodInfo m in Messages.Find(GetType(), method))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && hasValue && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)))
				{
					Run(m, new[] { value });
					return true;
				}
			}
			return Call(method);
		}

		internal void Run(MethodInfo m, object[] args)
		{
			if (Messages.Invoke(m, this, args) is IEnumerator routine) StartCoroutine(routine);
		}

		// Frame loop phases.
		internal static void StartPending()
		{
			foreach (MonoBehaviour b in s_All.ToArray())
				if (b.m_Live && !b.m_Started && !b.destroyed) { b.m_Started = true; b.Call("Start"); }
		}
		internal static void RunPhase(string method)
		{
			foreach (MonoBehaviour b in s_All.ToArray())
				if (b.m_Live && b.m_Started && !b.destroyed) b.Call(method);
		}
		internal static void Broadcast(string method)
		{
			foreach (MonoBehaviour b in s_All.ToArray())
				if (b.m_Live && !b.destroyed) b.Call(method);
		}
		internal static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i) || Time.s_Time < i.at - 1e-6) continue;
				if (i.repeat < 0f) s_Invokes.Remove(i);
				else i.at += Math.Max(i.repeat, 1e-4f);
				i.owner.Call(i.method);
			}
		}
		internal static void ResetAll() { s_All.Clear(); s_Invokes.Clear(); Coroutine.s_Running.Clear(); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return new Coroutine(this, routine);
		}
		public void StopAllCoroutines() { Coroutine.StopAll(this); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
	}

	// Instance methods by name (private and inherited, most derived first), cached per type.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Cache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			return s_Cache[(type, name)] = list.ToArray();
		}

		internal static MethodInfo Parameterless(Type type, string name)
		{
			return Array.Find(Find(type, name), m => m.GetParameters().Length == 0);
		}

		// Exceptions in game code are printed, not thrown.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}
}
