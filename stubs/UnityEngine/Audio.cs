// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (Unity 4 API): playing state kept in real time, written for this project's scripts.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		float played, start, oneShotEnd = float.NegativeInfinity;
		bool playing, paused, woke;

		// No Awake reaches engine components: playOnAwake takes effect at the first use on an active object.
		void Wake()
		{
			if (woke || !gameObject.activeInHierarchy) return;
			woke = true;
			if (playOnAwake && clip != null) { playing = true; start = Now; }
		}

		static float Now { get { return Time.realtimeSinceStartup; } }
		// Seconds of the clip played so far.
		float Played { get { return played + (playing && !paused ? Now - start : 0f); } }
		public bool isPlaying
		{
			get { Wake(); return enabled && ((playing && !paused && clip != null && (loop || Played < clip.length)) || Now < oneShotEnd); }
		}

		public void Play()
		{
			woke = true;
			if (!paused || !playing) played = 0f;
			start = Now;
			playing = true;
			paused = false;
		}
		public void Pause() { Wake(); if (playing && !paused) { played = Played; paused = true; } }
		public void Stop() { woke = true; playing = paused = false; played = 0f; oneShotEnd = float.NegativeInfinity; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + c.length); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
