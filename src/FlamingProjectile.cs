/*
 * Projectile that destroys itself as soon as the base handling of a zombie hit finishes, leaving
 * its flame particles behind.
 */
using UnityEngine;

//! Flaming projectile used for explosive bullets, burns upon impact
public class FlamingProjectile : Projectile
{
    #region Private fields

    public ParticleSystem flameSystem;

    #endregion

    #region Functionality

    protected override void OnHitZombie(ZombieAliveCollision z)
    {
        base.OnHitZombie(z);
        DestroyProjectile();
    }

    public override void DestroyProjectile()
    {
        flameSystem.transform.parent = null;
        // Unparented and set not to loop, so the flame finishes on its own.
        flameSystem.loop = false;

        base.DestroyProjectile();
    }

    #endregion
}
