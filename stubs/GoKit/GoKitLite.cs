// Stand-in for GoKit's GoKitLite tweens and GoKitLiteEasing, written from how this project's scripts call them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoKitLiteEasing
{
	public static class Linear
	{
		// (elapsed, start, change, duration) -> value
		public static float EaseNone(float t, float b, float c, float d)
		{
			return c * t / d + b;
		}
	}
}

public class GoKitLite : MonoBehaviour
{
	public class Tween
	{
		internal int id;
		internal Transform target;
		internal Vector3 from, to;
		internal float duration, delay, elapsed;
		internal Func<float, float, float, float, float> ease;

		public int getId()
		{
			return id;
		}
	}

	static GoKitLite mInstance;
	List<Tween> tweens = new List<Tween>();
	int lastId;

	// Made on first use, kept across scenes.
	public static GoKitLite instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("GoKitLite");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<GoKitLite>();
			}
			return mInstance;
		}
	}

	// Scales target's localScale to scale over duration seconds after delay.
	public Tween scaleTo(Transform target, float duration, Vector3 scale, float delay, Func<float, float, float, float, float> ease)
	{
		Tween t = new Tween { id = ++lastId, target = target, to = scale, duration = duration, delay = delay, ease = ease };
		t.from = target.localScale;
		tweens.Add(t);
		return t;
	}

	public bool stopTween(int id)
	{
		return tweens.RemoveAll(t => t.id == id) > 0;
	}

	void Update()
	{
		for (int i = tweens.Count - 1; i >= 0; i--)
		{
			Tween t = tweens[i];
			t.elapsed += Time.deltaTime;
			if (t.target == null)
			{
				tweens.RemoveAt(i);
				continue;
			}
			float e = Mathf.Clamp(t.elapsed - t.delay, 0f, t.duration);
			if (e <= 0f && t.duration > 0f)
			{
				continue;
			}
			float f = t.duration > 0f ? t.ease(e, 0f, 1f, t.duration) : 1f;
			t.target.localScale = t.from + (t.to - t.from) * f;
			if (e >= t.duration)
			{
				tweens.RemoveAt(i);
			}
		}
	}
}
