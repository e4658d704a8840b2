// Stand-in for UnityEngine's ParticleSystem (Unity 4 API): plays for its duration (plus particle lifetime) in game time, nothing drawn, written for this project's scripts.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f;
		public bool playOnAwake = true;
		bool looping = true, playing, paused, woke;
		float t0, anchor, emitEnd = float.NegativeInfinity;

		// No Awake reaches engine components: playOnAwake takes effect at the first use on an active object.
		void Wake()
		{
			if (woke || !gameObject.activeInHierarchy) return;
			woke = true;
			if (playOnAwake) { playing = true; anchor = Time.time; }
		}

		public float time
		{
			get { Wake(); return playing && !paused ? t0 + Time.time - anchor : t0; }
			set { Wake(); t0 = value; anchor = Time.time; }
		}
		// Turning looping off lets the current cycle finish.
		public bool loop
		{
			get { return looping; }
			set { if (looping && !value && duration > 0f) time = time % duration; looping = value; }
		}
		bool Emitting { get { return playing && !paused && (looping || time < duration + startLifetime); } }
		public bool IsAlive(bool withChildren = true)
		{
			Wake();
			if (Emitting || paused || Time.time < emitEnd) return true;
			if (withChildren) foreach (ParticleSystem p in Children()) if (p.IsAlive(false)) return true;
			return false;
		}

		ParticleSystem[] Children() { return System.Array.FindAll(GetComponentsInChildren<ParticleSystem>(), p => p != this); }

		public void Play(bool withChildren = true)
		{
			Wake();
			if (!Emitting && !paused) t0 = 0f;
			anchor = Time.time;
			playing = true;
			paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		// Emission ends; particles already out live on.
		public void Stop(bool withChildren = true)
		{
			Wake();
			if (Emitting) emitEnd = Mathf.Max(emitEnd, Time.time + startLifetime);
			t0 = 0f;
			playing = paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Emit(int count) { if (count > 0) emitEnd = Mathf.Max(emitEnd, Time.time + startLifetime); }

		// Fast-forwards, then leaves the system paused, as Unity does.
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			Wake();
			t0 = (restart ? 0f : time) + t;
			playing = paused = true;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Simulate(t, false, restart);
		}
	}
}
