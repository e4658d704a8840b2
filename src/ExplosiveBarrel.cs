/*
 * Barrel that explodes through Damage. A projectile hit or DamageForce explodes it at once, an
 * explosion reaches it after 0.1 s, and burning after 2 s. Damage detaches and plays the effect,
 * deactivates the barrel, then creates the explosion. The activeInHierarchy checks make any later
 * call do nothing.
 */
using UnityEngine;
using System.Collections;

//! Explosive Barrel Level Object that can be triggered through shooting, burning and anything that implements IDamagable
public class ExplosiveBarrel : LevelSaveable, IBurnable, IDamageable
{
    #region Variables

    public float explosionRadius;
    public float explosionForce;
    public ParticleSystem explosionEffect;
    public ParticleSystem burnEffect;

    #endregion

    #region Collision Functionality

    void OnCollisionEnter(Collision other)
    {
        Projectile p = other.gameObject.GetComponent<Projectile>();

        if (p)
        {
            Damage();
            p.DestroyProjectile();
        }
    }

    #endregion

    #region Damage Functionality

    public void Damage(Collider hit = null)
    {
        
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        explosionEffect.transform.parent = null;
        explosionEffect.Play();

        // Deactivating before CreateExplosion takes the barrel's own collider out of the overlap.
        // It also stops any pending DelayedDamage coroutine, so the barrel explodes only once.
        gameObject.SetActive(false);

        Explosive.CreateExplosion(transform.position, explosionRadius, explosionForce);
    }

    public void DamageForce(Vector3 position, Vector3 force, Collider hit = null)
    {
        Damage();
    }

    public void DamageExplosion(float force, Vector3 position, float radius, Collider hit = null)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(DelayedDamage(0.1f));
    }

    public void Burn()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ParticleSystem fs = Instantiate(burnEffect, transform.position, transform.rotation) as ParticleSystem;
        fs.transform.parent = transform;

        StartCoroutine(DelayedDamage(2));
    }

    public IEnumerator DelayedDamage(float delay)
    {
        // Delay for destruction
        yield return new WaitForSeconds(delay);

        Damage();
    }
        
    #endregion
}
