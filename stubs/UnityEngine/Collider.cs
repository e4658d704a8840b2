// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	// Shapes are spheres or oriented boxes in the collider's local space (capsules and meshes by their box).
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial sharedMaterial;
		/// <summary>
		/// Reading material gives back the shared material itself in this stub; Unity instead makes
		/// and returns a copy for this collider the first time material is read.
		/// </summary>
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }

		internal virtual bool IsSphere { get { return false; } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
		internal virtual float LocalRadius { get { return 0f; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				if (IsSphere) return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
				Transform t = transform;
				Quaternion q = t.rotation;
				Vector3 e = Vector3.Scale(LocalSize, t.lossyScale);
				return new Bounds(t.TransformPoint(LocalCenter), Abs(q * new Vector3(e.x, 0f, 0f)) + Abs(q * new Vector3(0f, e.y, 0f)) + Abs(q * new Vector3(0f, 0f, e.z)));
			}
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }

		// Closest point of the shape itself (p when inside).
		internal Vector3 ClosestPoint(Vector3 p)
		{
			if (IsSphere)
			{
				Vector3 c = WorldCenter, d = p - c;
				float r = WorldRadius;
				return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
			}
			Vector3 l = transform.InverseTransformPoint(p) - LocalCenter, e = LocalSize * 0.5f;
			return transform.TransformPoint(LocalCenter + Vector3.Max(-e, Vector3.Min(e, l)));
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			return Cast(ray, distance, 0f, out hit);
		}

		// Ray (inflate 0) or sphere cast (inflate = its radius) against this shape; misses when starting inside.
		internal virtual bool Cast(Ray ray, float maxDistance, float inflate, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin, d = ray.direction, n;
			float t;
			if (IsSphere)
			{
				Vector3 c = WorldCenter, oc = o - c;
				float r = WorldRadius + inflate, b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - r * r;
				if (q < 0f || b > 0f || b * b - q < 0f) return false;
				t = -b - Mathf.Sqrt(b * b - q);
				n = (o + d * t - c).normalized;
			}
			else
			{
				Vector3 lo = transform.InverseTransformPoint(o) - LocalCenter, ld = transform.InverseTransformPoint(o + d) - transform.InverseTransformPoint(o);
				Vector3 e = LocalSize * 0.5f, s = transform.lossyScale;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					float ei = e[i] + inflate / Mathf.Max(Mathf.Abs(s[i]), 1e-6f);
					if (Mathf.Abs(ld[i]) < 1e-9f)
					{
						if (Mathf.Abs(lo[i]) > ei) return false;
						continue;
					}
					float t1 = (-ei - lo[i]) / ld[i], t2 = (ei - lo[i]) / ld[i];
					if (Mathf.Min(t1, t2) > tmin) { tmin = Mathf.Min(t1, t2); axis = i; }
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
				}
				if (tmin > tmax || tmin < 0f) return false;
				t = tmin;
				Vector3 ln = Vector3.zero;
				ln[axis] = ld[axis] > 0f ? -1f : 1f;
				n = transform.TransformDirection(ln).normalized;
			}
			if (t > maxDistance) return false;
			hit = new RaycastHit { point = o + d * t - n * inflate, normal = n, distance = t, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override bool IsSphere { get { return true; } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override float LocalRadius { get { return radius; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize
		{
			get { Vector3 s = Vector3.one * (2f * radius); s[direction] = Mathf.Max(height, 2f * radius); return s; }
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// The casts in this class never read convex or smoothSphereCollisions; in Unity a convex
		/// MeshCollider is hit on its convex hull rather than on the mesh's triangles.
		/// </summary>
		public bool convex, smoothSphereCollisions;
		// Unity fills sharedMesh from the MeshFilter when none is set.
		Mesh M { get { if (sharedMesh == null) { MeshFilter f = GetComponent<MeshFilter>(); if (f != null) sharedMesh = f.sharedMesh; } return sharedMesh; } }
		internal override Vector3 LocalCenter { get { return M != null ? M.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalSize { get { return M != null ? M.bounds.size : Vector3.zero; } }

		// Rays test the triangles' front faces only, as Unity's do; sphere casts and contacts use the box.
		internal override bool Cast(Ray ray, float maxDistance, float inflate, out RaycastHit hit)
		{
			hit = new RaycastHit();
			int[] tri = M != null ? M.triangles : new int[0];
			if (inflate > 0f || tri.Length == 0) return base.Cast(ray, maxDistance, inflate, out hit);
			Vector3[] v = M.vertices;
			Vector3 lo = transform.InverseTransformPoint(ray.origin), ld = transform.InverseTransformPoint(ray.origin + ray.direction) - lo;
			float best = maxDistance;
			int at = -1;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, p = Vector3.Cross(ld, e2), s = lo - a, q = Vector3.Cross(s, e1);
				float det = Vector3.Dot(e1, p);
				if (det < 1e-9f) continue;
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(ld, q) / det, t = Vector3.Dot(e2, q) / det;
				if (u < 0f || w < 0f || u + w > 1f || t < 0f || t > best) continue;
				best = t;
				at = i;
			}
			if (at < 0) return false;
			Vector3 o = transform.TransformPoint(v[tri[at]]);
			Vector3 n = Vector3.Cross(transform.TransformPoint(v[tri[at + 1]]) - o, transform.TransformPoint(v[tri[at + 2]]) - o).normalized;
			hit = new RaycastHit { point = ray.GetPoint(best), normal = n, distance = best, collider = this };
			return true;
		}
	}
}
