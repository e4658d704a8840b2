/*
 * Player projectile that hooks each zombie it hits and explodes when destroyed, passing the number
 * of hooked zombies to Explosive.CreateExplosion as a rocket explosion.
 */
using UnityEngine;

//! Explosive projectile that is used by the player.
public class ExplosiveProjectile : Projectile
{
    #region Variables

    public float explosionRadius;
    public float explosionForce;
    public ParticleSystem explosion;
    public Transform trailParticles;

    public Rigidbody hook;
    int _hookedZombies = 0;

    #endregion

    #region Need to override some functions and bounce off all the Zombies

    public override void DestroyProjectile()
    {
        explosion.transform.parent = null;
        explosion.Play();

        Explosive.CreateExplosion(transform.position, explosionRadius, explosionForce, true, _hookedZombies);


        trailParticles.parent = null;

        base.DestroyProjectile();
    }

    protected override void OnHitZombie(ZombieAliveCollision z)
    {
        // Needs to bounce off all the zombies
        z.zombie.AttachToObject(hook);

        // Any zombie hit sets the bounce count to maxBounceCount. Each hooked zombie raises both
        // _hookedZombies and the exploded-zombie tally.
        _bounceCount = maxBounceCount;
        _hookedZombies++;

        ProgressKeeper.zombiesExploded++;
    }

    #endregion
}
