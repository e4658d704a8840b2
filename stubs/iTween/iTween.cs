// Stand-in for iTween (tweens from Hash arguments, Catmull-Rom paths), written from how this project's scripts call it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo }
	public enum LoopType { none, pingPong }

	enum Kind { Move, Rotate }

	Kind kind;
	Vector3 from, to;
	float time, elapsed;
	EaseType ease;
	LoopType loop;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	// Moves to "position" (a Vector3 or a Transform's position, world space) over "time" seconds.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		object p = args["position"];
		Launch(target, Kind.Move, p is Transform ? ((Transform)p).position : (Vector3)p, args);
	}

	// Turns to the world euler angles by the shortest way.
	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.Rotate, rotation, Hash("time", time));
	}

	// A new tween replaces a running one of the same kind on the object; easing defaults to easeOutExpo, looping to none.
	static void Launch(GameObject go, Kind kind, Vector3 to, Hashtable args)
	{
		foreach (iTween old in go.GetComponents<iTween>())
		{
			if (old.kind == kind)
			{
				Destroy(old);
			}
		}
		iTween t = go.AddComponent<iTween>();
		t.kind = kind;
		t.from = kind == Kind.Move ? go.transform.position : go.transform.eulerAngles;
		t.to = kind == Kind.Move ? to : t.from + new Vector3(Mathf.DeltaAngle(t.from.x, to.x), Mathf.DeltaAngle(t.from.y, to.y), Mathf.DeltaAngle(t.from.z, to.z));
		t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.loop = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float v = ease == EaseType.linear || f >= 1f ? f : 1f - Mathf.Pow(2f, -10f * f);
		Vector3 p = from + (to - from) * v;
		if (kind == Kind.Move)
		{
			transform.position = p;
		}
		else
		{
			transform.eulerAngles = p;
		}
		if (f < 1f)
		{
			return;
		}
		if (loop == LoopType.none)
		{
			Destroy(this);
			return;
		}
		elapsed = time > 0f ? elapsed - time : 0f;
		if (loop == LoopType.pingPong)
		{
			Vector3 s = from;
			from = to;
			to = s;
		}
	}

	// Adds one control point before and after the path (mirrored ends, or wrapped when the path closes on itself).
	public static Vector3[] PathControlPointGenerator(Vector3[] path)
	{
		int n = path.Length;
		Vector3[] v = new Vector3[n + 2];
		Array.Copy(path, 0, v, 1, n);
		bool closed = n > 2 && path[0] == path[n - 1];
		v[0] = closed ? path[n - 2] : path[0] + (path[0] - path[Mathf.Min(1, n - 1)]);
		v[n + 1] = closed ? path[1] : path[n - 1] + (path[n - 1] - path[Mathf.Max(n - 2, 0)]);
		return v;
	}

	// Point at t (0..1) along a Catmull-Rom spline through the padded points pts[1..n-2].
	public static Vector3 Interp(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int i = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		return Interp(PathControlPointGenerator(path), percent);
	}

	// Length of the spline through path, summed over 20 chords per point.
	public static float PathLength(Vector3[] path)
	{
		Vector3[] pts = PathControlPointGenerator(path);
		int steps = path.Length * 20;
		float len = 0f;
		Vector3 prev = Interp(pts, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 p = Interp(pts, (float)i / steps);
			len += Vector3.Distance(prev, p);
			prev = p;
		}
		return len;
	}
}
