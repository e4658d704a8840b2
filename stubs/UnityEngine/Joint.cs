// Stand-in for UnityEngine's Joint and FixedJoint (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	// Keeps the follower at the offset it had when the joint first stepped (see Physics.Simulate).
	public class FixedJoint : Joint
	{
		internal bool started, hadBody;
		internal Vector3 offset;
		internal Quaternion relRot;
	}
}
