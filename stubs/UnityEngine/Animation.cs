// Stand-in for UnityEngine's Animation, AnimationState and their enums (Unity 4 API): clips are names with lengths from the prefab, time follows Time.time, written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum AnimationBlendMode { Additive = 1 }

	public class AnimationState
	{
		public string name;
		public float length;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		float t0, anchor, rate = 1f;
		bool on;

		public static implicit operator bool(AnimationState s) { return (object)s != null; }

		public float speed
		{
			get { return rate; }
			set { if (on && Time.time >= anchor) { t0 = time; anchor = Time.time; } rate = value; }
		}
		// Time runs from anchor (which lies ahead for a queued state).
		public float time
		{
			get { return on ? t0 + (Time.time - anchor) * speed : t0; }
			set { t0 = value; anchor = Time.time; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		bool Ends { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }
		internal bool Running { get { return on && Time.time >= anchor && (!Ends || time < length); } }
		// Seconds until a non-looping state ends (infinite for looping ones).
		internal float Remaining { get { return Ends ? Mathf.Max(0f, (length - time) / Mathf.Max(speed, 1e-6f)) : float.PositiveInfinity; } }

		internal void Start(float delay)
		{
			if (!Running && Ends && time >= length) t0 = 0f;
			else t0 = Mathf.Max(0f, time);
			anchor = Time.time + delay;
			on = true;
		}
		internal void Stop() { on = false; t0 = 0f; }
	}

	public class Animation : Behaviour
	{
		[Serializable]
		public class Clip
		{
			public string name;
			public float length = 1f;
			public WrapMode wrapMode;
		}

		// Filled by the prefab: the clips' names and lengths; the first is the default clip.
		public Clip[] clips = new Clip[0];
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		Dictionary<string, AnimationState> states;

		// Built on first use, when the default clip starts if playAutomatically (no Awake reaches engine components).
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null && gameObject.activeInHierarchy)
				{
					states = new Dictionary<string, AnimationState>();
					foreach (Clip c in clips)
						states[c.name] = new AnimationState { name = c.name, length = c.length, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
					if (playAutomatically && clips.Length > 0) states[clips[0].name].Start(0f);
				}
				return states ?? new Dictionary<string, AnimationState>();
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return name != null && States.TryGetValue(name, out s) ? s : null; } }

		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Running; }

		public bool Play() { return clips.Length > 0 && Play(clips[0].name); }
		// Stops the other states of its layer; a state already running goes on from where it is.
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in States.Values)
				if (o != s && o.layer == s.layer) o.Stop();
			s.Start(0f);
			return true;
		}

		// Starts once every running state has ended.
		public AnimationState PlayQueued(string name)
		{
			AnimationState s = this[name];
			if (s == null) return null;
			float wait = 0f;
			foreach (AnimationState o in States.Values) if (o != s && o.Running) wait = Mathf.Max(wait, o.Remaining);
			if (wait < float.PositiveInfinity) { s.Stop(); s.Start(wait); }
			return s;
		}

		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
	}
}
