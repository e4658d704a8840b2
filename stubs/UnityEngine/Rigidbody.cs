// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints { FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotation = 112 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public RigidbodyConstraints constraints;
		Vector3 accel, angAccel;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		public void WakeUp() { }
		public void MovePosition(Vector3 p) { position = p; }

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { Apply(f, mode, ref accel, ref velocity); }

		// The torque too; inertia is taken as the mass: plain, no tensor.
		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode = ForceMode.Force)
		{
			AddForce(f, mode);
			Apply(Vector3.Cross(p - position, f), mode, ref angAccel, ref angularVelocity);
		}

		// Force and Impulse are divided by the mass; Force and Acceleration act over the next step, the others at once.
		void Apply(Vector3 f, ForceMode mode, ref Vector3 acc, ref Vector3 vel)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) f /= Mathf.Max(mass, 1e-6f);
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acc += f;
			else vel += f;
		}

		public void AddExplosionForce(float force, Vector3 at, float radius, float upwards = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = position - (at - Vector3.up * upwards);
			float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float f = radius > 0f ? force * (1f - dist / radius) : force;
			AddForce((dist > 1e-5f ? d / dist : Vector3.up) * f, mode);
		}

		// One fixed step of plain integration (called by Physics.Simulate).
		internal void Integrate(float dt)
		{
			if (isKinematic) { accel = angAccel = Vector3.zero; return; }
			Vector3 a = accel;
			if (useGravity) a += Physics.gravity;
			velocity = (velocity + a * dt) * Mathf.Max(0f, 1f - drag * dt);
			angularVelocity = Vector3.ClampMagnitude((angularVelocity + angAccel * dt) * Mathf.Max(0f, 1f - angularDrag * dt), maxAngularVelocity);
			accel = angAccel = Vector3.zero;
			Constrain();
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}

		internal void Constrain()
		{
			velocity = Mask(velocity, (int)constraints >> 1);
			angularVelocity = Mask(angularVelocity, (int)constraints >> 4);
		}

		// Zeroes the components whose bit (x=1, y=2, z=4) is set.
		internal static Vector3 Mask(Vector3 v, int bits)
		{
			return new Vector3((bits & 1) != 0 ? 0f : v.x, (bits & 2) != 0 ? 0f : v.y, (bits & 4) != 0 ? 0f : v.z);
		}
	}
}
