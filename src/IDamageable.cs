using UnityEngine;

// Damaged by Explosive.CreateExplosion (the only call made through the interface); hit is the
// collider struck, when known.
public interface IDamageable
{
	void DamageExplosion( float force, Vector3 position, float radius, Collider hit = null );
}
