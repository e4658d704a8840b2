using UnityEngine;

//! Comphrensive class to handle explosions with IDamagable support and SFX.
public class Explosive : MonoBehaviour
{
    #region Definition

    /// <summary>
    /// Layer bit mask for the layers in the trailing note.
    /// </summary>
    const int mask = 38275840; // RayCastMask("Object", "Foreground", "Zombie", "ZombieRagdoll", "PhysicsSafeZombie", "DamagableQuadrant");
    const string explosionSound = "explosion";

    #endregion

    #region Static Methods

    //! Creates an explosion around the specified area
    /*! Checks for explosive IDamageables and applies damage, applies forces on collision
     */
    static public void CreateExplosion(Vector3 position, float explosionRadius, float explosionForce, bool rocket = false, int zombies = 0)
    {
        Collider[] cols = Physics.OverlapSphere(position, explosionRadius, mask);

        for (int i = 0; i < cols.Length; ++i)
        {
            // Only the first MonoBehaviour is checked, so an IDamageable must be that component to
            // take damage.
            IDamageable d = cols[i].GetComponent<MonoBehaviour>() as IDamageable;

            if (d != null)
            {
                d.DamageExplosion(explosionForce, position, explosionRadius);
            }
            else if (cols[i].rigidbody != null)
            {
                cols[i].rigidbody.AddExplosionForce(explosionForce, position, explosionRadius, 2.5f);
            }
        }

        SFXManager.PlaySound(explosionSound, 0f, 0f, true);
        CameraShake.Shake();
    }

    #endregion
}
