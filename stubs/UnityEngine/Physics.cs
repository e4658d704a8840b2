// Stand-in for UnityEngine's Physics (Unity 4 API): queries and a plain fixed-step simulation, written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for Unity's physics, which PhysX runs. Here each Simulate step moves the bodies,
	/// then snaps fixed joints into place, then tests each pair of live colliders once. Overlapping
	/// dynamic bodies are pushed apart, and Enter, Stay or Exit messages are chosen by comparing
	/// this step's contacts with the last step's. Contact resolution changes only linear velocity,
	/// where PhysX also applies torque.
	/// </summary>
	public static class Physics
	{
		const int DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		static readonly int[] ignored = new int[32];

		// The project's layer collision matrix (Unity keeps it in the physics settings; the host sets it).
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
		{
			ignored[a] = ignore ? ignored[a] | 1 << b : ignored[a] & ~(1 << b);
			ignored[b] = ignore ? ignored[b] | 1 << a : ignored[b] & ~(1 << a);
		}

		class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 normal, point;
			public float impulse;
		}

		static long Key(Object a, Object b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { long t = x; x = y; y = t; }
			return (x << 32) ^ (y & 0xffffffffL);
		}

		// Enabled colliders on active objects whose layer is in the mask.
		static List<Collider> Live(int mask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray, 0f, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(ray, out h, distance, layerMask);
		}

		// Nearest hit; a sphere cast tests each shape grown by the radius.
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live(layerMask))
			{
				RaycastHit h;
				if (c.Cast(ray, distance, radius, out h) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 p, float radius, int layerMask = AllLayers)
		{
			return Live(layerMask).FindAll(c => (c.ClosestPoint(p) - p).sqrMagnitude <= radius * radius).ToArray();
		}
		public static bool CheckSphere(Vector3 p, float radius, int layerMask = DefaultRaycastLayers) { return OverlapSphere(p, radius, layerMask).Length > 0; }

		static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

		// Overlap of two shapes: normal points toward a, depth along it, p a contact point.
		static bool Touch(Collider a, Collider b, out Vector3 n, out float depth, out Vector3 p)
		{
			if (a.IsSphere || b.IsSphere)
			{
				Collider s = a.IsSphere ? a : b, o = s == a ? b : a;
				Vector3 c = s.WorldCenter;
				float r = s.WorldRadius;
				p = o.ClosestPoint(c);
				Vector3 d = c - p;
				float dist = d.magnitude;
				n = Vector3.zero;
				depth = r - dist;
				if (dist >= r) return false;
				if (dist > 1e-5f)
				{
					n = s == a ? d / dist : -d / dist;
					return true;
				}
			}
			// Boxes (and a sphere centred inside the other shape): world bounds, axis of least penetration.
			Bounds ba = a.bounds, bb = b.bounds;
			// PhysX collides boxes in their true orientation; here both shapes are taken as their
			// world bounds.
			Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max), ov = hi - lo;
			n = Vector3.zero;
			p = (lo + hi) * 0.5f;
			depth = 0f;
			if (ov.x <= 0f || ov.y <= 0f || ov.z <= 0f) return false;
			int i = ov.x < ov.y ? (ov.x < ov.z ? 0 : 2) : (ov.y < ov.z ? 1 : 2);
			n[i] = ba.center[i] >= bb.center[i] ? 1f : -1f;
			depth = ov[i];
			return true;
		}

		static float Mix(Collider a, Collider b, bool bounce)
		{
			return (Of(a.sharedMaterial, bounce) + Of(b.sharedMaterial, bounce)) * 0.5f;
		}
		static float Of(PhysicMaterial m, bool bounce) { return m == null ? (bounce ? 0f : 0.6f) : bounce ? m.bounciness : m.dynamicFriction; }

		// Pushes dynamic bodies apart (by inverse mass) and applies the normal impulse with bounce and friction (none for spheres, which would roll).
		static float Resolve(Contact k, Rigidbody ra, Rigidbody rb, float depth)
		{
			bool da = Dynamic(ra), db = Dynamic(rb);
			float ia = da ? 1f / Mathf.Max(ra.mass, 1e-6f) : 0f, ib = db ? 1f / Mathf.Max(rb.mass, 1e-6f) : 0f, sum = ia + ib;
			Vector3 n = k.normal;
			if (da) ra.transform.position += Rigidbody.Mask(n * (depth * ia / sum), (int)ra.constraints >> 1);
			if (db) rb.transform.position -= Rigidbody.Mask(n * (depth * ib / sum), (int)rb.constraints >> 1);
			Vector3 rel = (da ? ra.velocity : Vector3.zero) - (db ? rb.velocity : Vector3.zero);
			float vn = Vector3.Dot(rel, n);
			if (vn >= 0f) return 0f;
			float j = -(1f + Mix(k.a, k.b, true)) * vn / sum;
			Vector3 imp = n * j, vt = rel - n * vn;
			float vtm = vt.magnitude;
			if (vtm > 1e-6f && !k.a.IsSphere && !k.b.IsSphere) imp -= vt / vtm * Mathf.Min(vtm / sum, Mix(k.a, k.b, false) * j);
			if (da) { ra.velocity += imp * ia; ra.Constrain(); }
			if (db) { rb.velocity -= imp * ib; rb.Constrain(); }
			return j;
		}

		// Keeps the joint's follower at its first offset: the kinematic side leads, else the owner, unless it hangs under the other (a limb); joined dynamic bodies share momentum.
		static void Hold(FixedJoint j, HashSet<long> joined)
		{
			Rigidbody a = j.GetComponent<Rigidbody>(), b = j.connectedBody;
			if (a == null) return;
			if (!j.started)
			{
				j.started = true;
				j.hadBody = (object)b != null;
				j.offset = b != null ? Quaternion.Inverse(a.rotation) * (b.position - a.position) : a.position;
				j.relRot = b != null ? Quaternion.Inverse(a.rotation) * b.rotation : a.rotation;
			}
			if (b == null)
			{
				if (!j.hadBody && Dynamic(a)) { a.position = j.offset; a.rotation = j.relRot; a.velocity = a.angularVelocity = Vector3.zero; }
				return;
			}
			if (!b.gameObject.activeInHierarchy) return;
			joined.Add(Key(a, b));
			bool pivot = Dynamic(b) && (b.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition, limb = a.transform.parent == b.transform;
			if (Dynamic(b) && !pivot && !limb)
			{
				Vector3 v = Dynamic(a) ? (a.velocity * a.mass + b.velocity * b.mass) / Mathf.Max(a.mass + b.mass, 1e-6f) : Vector3.zero;
				a.velocity = Dynamic(a) ? v : a.velocity;
				b.velocity = v;
				b.rotation = a.rotation * j.relRot;
				b.position = a.position + a.rotation * j.offset;
			}
			else if (Dynamic(a))
			{
				// A body held in place turns about itself under the weight and push of what hangs on it (a cage on its chain).
				Vector3 r = a.position - b.position;
				if (pivot) { b.angularVelocity += Vector3.Cross(r, a.velocity - Vector3.Cross(b.angularVelocity, r)) * (a.mass / (b.mass + a.mass * r.sqrMagnitude)); b.Constrain(); }
				a.rotation = b.rotation * Quaternion.Inverse(j.relRot);
				a.position = b.position - a.rotation * j.offset;
				a.velocity = pivot ? Vector3.Cross(b.angularVelocity, a.position - b.position) : limb ? b.velocity : Vector3.zero;
			}
		}

		// One fixed step, called by the frame loop after FixedUpdate.
		public static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);
			HashSet<long> joined = new HashSet<long>();
			foreach (Object o in Object.FindObjectsOfType(typeof(FixedJoint))) Hold((FixedJoint)o, joined);

			List<Collider> cols = Live(AllLayers);
			int count = cols.Count;
			Rigidbody[] bodies = new Rigidbody[count];
			Vector3[] lo = new Vector3[count], hi = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				Bounds w = cols[i].bounds;
				bodies[i] = cols[i].attachedRigidbody;
				lo[i] = w.min;
				hi[i] = w.max;
			}
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < count; i++)
			{
				if ((object)bodies[i] == null) continue;
				// Each collider with a body against every later one and every body-less one.
				for (int k = 0; k < count; k++)
				{
					Rigidbody ra = bodies[i], rb = bodies[k];
					Collider a = cols[i], b = cols[k];
					if (k <= i && (object)rb != null || (object)ra == rb || !ra.detectCollisions || ((object)rb != null && !rb.detectCollisions)
						|| (ignored[a.gameObject.layer] & 1 << b.gameObject.layer) != 0 || lo[i].x > hi[k].x || lo[k].x > hi[i].x || lo[i].y > hi[k].y || lo[k].y > hi[i].y || lo[i].z > hi[k].z || lo[k].z > hi[i].z) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (!(Dynamic(ra) || Dynamic(rb)) || (ra != null && rb != null && joined.Contains(Key(ra, rb))))) continue;
					long key = Key(a, b);
					Vector3 n, p;
					float depth;
					if (!Touch(a, b, out n, out depth, out p)) continue;
					// Each touching pair gives a single contact point and one impulse per step,
					// where PhysX may report several points and runs several solver iterations.
					Contact c = new Contact { a = a, b = b, trigger = trigger, normal = n, point = p };
					if (!trigger) c.impulse = Resolve(c, ra, rb, depth);
					now[key] = c;
				}
			}
			Dictionary<long, Contact> old = contacts;
			contacts = now;
			HashSet<Collider> live = new HashSet<Collider>(cols);
			foreach (KeyValuePair<long, Contact> e in now)
			{
				Contact was;
				Send(e.Value, old.TryGetValue(e.Key, out was) && was.trigger == e.Value.trigger ? "Stay" : "Enter");
			}
			foreach (KeyValuePair<long, Contact> e in old)
				if (!now.ContainsKey(e.Key) && live.Contains(e.Value.a) && live.Contains(e.Value.b)) Send(e.Value, "Exit");
		}

		static void Send(Contact k, string phase)
		{
			if (k.trigger)
			{
				Notify(k.a, "OnTrigger" + phase, k.b);
				Notify(k.b, "OnTrigger" + phase, k.a);
				return;
			}
			Notify(k.a, "OnCollision" + phase, Make(k, k.b, 1f));
			Notify(k.b, "OnCollision" + phase, Make(k, k.a, -1f));
		}

		static Collision Make(Contact k, Collider other, float sign)
		{
			ContactPoint cp = new ContactPoint { point = k.point, normal = k.normal * sign };
			return new Collision { collider = other, rigidbody = other.attachedRigidbody, impactForceSum = k.normal * (k.impulse * sign), contacts = new ContactPoint[] { cp } };
		}

		// Unity sends to the collider's object and to its rigidbody's object.
		static void Notify(Collider c, string message, object arg)
		{
			if (c == null || !c.gameObject.activeInHierarchy) return;
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject && r.gameObject.activeInHierarchy) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
