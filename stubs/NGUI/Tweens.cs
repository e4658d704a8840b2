// Stand-in for NGUI's SpringPosition, UITweener and TweenScale, written from how this project's scripts call them.
using UnityEngine;

/// <summary>
/// NGUI's SpringPosition also has a finish callback and a world-space option; this stub has neither
/// and only moves localPosition.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	float mLast = -1f;

	// Moves go's localPosition toward pos, closing most of the gap in about 3/strength seconds (unscaled time).
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.mLast = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float dt = NGUITools.RealDelta(ref mLast);
		Vector3 p = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * dt));
		if ((p - target).sqrMagnitude < 0.0001f)
		{
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}

/// <summary>
/// Plays once forward only; NGUI's UITweener also offers looping and ping-pong styles and finish
/// callbacks, which this stub lacks.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public bool ignoreTimeScale = true;
	public float duration = 1f;
	float mFactor, mLast = -1f;

	protected void Restart(float seconds)
	{
		duration = seconds;
		mFactor = 0f;
		mLast = Time.realtimeSinceStartup;
		enabled = true;
		if (seconds <= 0f)
		{
			Step(0f);
		}
	}

	void Update()
	{
		Step(ignoreTimeScale ? NGUITools.RealDelta(ref mLast) : Time.deltaTime);
	}

	void Step(float dt)
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + dt / duration) : 1f;
		float f = mFactor;
		if (method == Method.EaseIn)
		{
			f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
		}
		else if (method == Method.EaseOut)
		{
			f = Mathf.Sin(f * Mathf.PI * 0.5f);
		}
		else if (method == Method.EaseInOut)
		{
			f = 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
		}
		OnUpdate(f);
		if (mFactor >= 1f)
		{
			enabled = false;
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		scale = from + (to - from) * factor;
	}

	// Tweens go's scale from where it is now to s over the given seconds.
	public static TweenScale Begin(GameObject go, float duration, Vector3 s)
	{
		TweenScale ts = go.GetComponent<TweenScale>();
		if (ts == null)
		{
			ts = go.AddComponent<TweenScale>();
		}
		ts.from = ts.scale;
		ts.to = s;
		ts.Restart(duration);
		return ts;
	}
}
