using UnityEngine;

/// <summary>
/// The dead zombie: a body of rigidbodies, kept inactive under the zombie until a kill swaps it in.
/// Its root carries the torso's Rigidbody. ZombieMaterialSwap fills the two materials.
/// </summary>
public class ZombieRagdoll : MonoBehaviour
{
	public Material bloodyMaterial;
	public Material burnMaterial;
	// Take the bloody or burnt material on a kill.
	public Renderer[] renderers = new Renderer[0];
	// Limbs a body shot can tear off (each held to the body by a FixedJoint).
	public Rigidbody[] arms = new Rigidbody[0];
	public Rigidbody[] legs = new Rigidbody[0];
}
