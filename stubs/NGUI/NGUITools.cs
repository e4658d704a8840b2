// Stand-in for NGUI's NGUITools, written from how this project's scripts call it.
using UnityEngine;

public static class NGUITools
{
	static AudioSource source;

	// Plays a UI sound once, from a kept audio source.
	public static void PlaySound(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (source == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip);
	}

	// Seconds of real time since the last call with this clock (0 on the first call, last < 0).
	internal static float RealDelta(ref float last)
	{
		float now = Time.realtimeSinceStartup, dt = last < 0f ? 0f : now - last;
		last = now;
		return dt;
	}
}
