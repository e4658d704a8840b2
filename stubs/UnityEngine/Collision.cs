// Stand-in for UnityEngine's Collision, ContactPoint and RaycastHit (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	// Seen from the receiver: collider/gameObject/rigidbody are the other side's; normals point toward the receiver.
	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 impactForceSum;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}
}
