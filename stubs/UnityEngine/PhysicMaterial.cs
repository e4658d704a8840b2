// Stand-in for UnityEngine's PhysicMaterial (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float bounciness, dynamicFriction = 0.6f;
	}
}
