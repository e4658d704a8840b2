using UnityEngine;

/// <summary>
/// Sits on a live zombie's trigger collider (layer 8, under zombieSkinned so it goes with the live
/// model). A shot entering it kills its zombie; explosions, forces and flames reach the zombie
/// through it. It must be the collider object's first script, as Explosive and Flame look there.
/// </summary>
public class ZombieAliveCollision : MonoBehaviour, IDamageable, IBurnable
{
	public Zombie zombie;

	private void OnTriggerEnter( Collider other )
	{
		Projectile p = other.GetComponent<Projectile>();
		if ( !p || zombie.dead ) return;

		// A flaming shot burns; any other kills where it struck (a headshot if this is the head).
		if ( p is FlamingProjectile ) zombie.Burn();
		else zombie.Kill( other.transform.position, other.rigidbody.velocity.normalized, collider, true );
	}

	public void DamageExplosion( float force, Vector3 position, float radius, Collider hit = null )
	{
		zombie.KillByExplosion( force, position, radius, hit );
	}

	public void DamageForce( Vector3 position, Vector3 force, Collider hit = null )
	{
		if ( !zombie.dead ) zombie.Kill( position, force.normalized, hit );
	}

	public void Burn()
	{
		zombie.Burn();
	}
}
