/*
 * Detonate swaps in the destroyed mesh, detaches and plays the explosion particles, removes the
 * collider and calls Explosive.CreateExplosion at the dynamite's position. It does nothing while
 * the object is inactive.
 */
using UnityEngine;

//! Dynamite object, explodes.
public class Dynamite : LevelSaveable
{
    #region Variables

    public ParticleSystem explosionEffect;
    public float explosionRadius;
    public float explosionForce;
    public Mesh destroyedMesh;

    #endregion

    #region Destroy Functionality

    public void Detonate()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        explosionEffect.transform.parent = null;
        explosionEffect.Play();

        GetComponent<MeshFilter>().sharedMesh = destroyedMesh;
        Destroy(collider);

        Explosive.CreateExplosion(transform.position, explosionRadius, explosionForce, false, 0);
    }

    #endregion
}
