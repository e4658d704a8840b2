/*
 * Short-lived trigger volumes that burn IBurnable objects. Each Create factory builds an object
 * with a trigger collider of its shape and a kinematic Rigidbody, parents it, then calls
 * Initialize. Initialize schedules destruction after duration, moves the object to layer 23,
 * stores the delay and plays the flame sound. OnTriggerEnter burns the object at once when the
 * delay is 0 and starts a delayed burn otherwise.
 */
using UnityEngine;
using System.Collections;

//! Class that initializes flames and removes them. This is the visual of the flame as well as the collision box to determine a burn.
public class Flame : MonoBehaviour
{
    #region Definition

    const string _flameSound = "flame";

    #endregion

    #region Private fields
    
    float _delay = 0;

    #endregion

    #region Trigger Burning IBurnable

    void OnTriggerEnter(Collider other)
    {
        // Only the first MonoBehaviour on the object is tested, so an IBurnable script placed
        // after another MonoBehaviour is not found.
        IBurnable ib = other.GetComponent<MonoBehaviour>() as IBurnable;

        if (ib != null)
        {
            if (_delay == 0f)
            {
                ib.Burn();
            }
            else
            {
                StartCoroutine(DelayedBurn(ib));
            }
            
        }
    }

    IEnumerator DelayedBurn(IBurnable b)
    {
        // If the flame is destroyed before the delay ends, the coroutine stops with it; a duration
        // of 1 with a delay of 2 never burns anything.
        yield return new WaitForSeconds(_delay);

        b.Burn();
    }

    #endregion

    #region Static Methods

    public void Initialize(float duration, float delay)
    {
        Destroy(gameObject, duration);

        gameObject.layer = 23; // "FireLayer"
        _delay = delay;
        
        SFXManager.PlaySound(_flameSound, 0f, 0f, false);
    }

    static public void CreateBoxFlame(float duration, Transform parent, Vector3 extents, Vector3 localPos, float delay = 0)
    {
        GameObject g = new GameObject(_flameSound);

        BoxCollider bc = g.AddComponent<BoxCollider>();
        bc.extents = extents;
        bc.isTrigger = true;

        // The kinematic body lets the trigger report contacts with other colliders without being
        // moved by physics.
        g.AddComponent<Rigidbody>().isKinematic = true;

        Transform t = g.transform;
        t.parent = parent;
        t.localPosition = localPos;
        t.localRotation = Quaternion.identity;
        
        g.AddComponent<Flame>().Initialize(duration, delay);
    }

    static public void CreateCapsuleFlame(float duration, Transform parent, float height, float radius, Vector3 localPos, float delay = 0)
    {
        GameObject g = new GameObject(_flameSound);
        
        CapsuleCollider cc = g.AddComponent<CapsuleCollider>();
        cc.height = height;
        cc.radius = radius;
        cc.isTrigger = true;
        
        g.AddComponent<Rigidbody>().isKinematic = true;
        Transform t = g.transform;
        t.parent = parent;
        t.localPosition = localPos;
        t.localRotation = Quaternion.identity;
        
        g.AddComponent<Flame>().Initialize(duration, delay);
    }

    static public void CreateSphereFlame(float duration, Transform parent, float radius, Vector3 localPos, float delay = 0)
    {
        GameObject g = new GameObject(_flameSound);
        
        SphereCollider sc = g.AddComponent<SphereCollider>();
        sc.radius = radius;
        sc.isTrigger = true;
        
        g.AddComponent<Rigidbody>().isKinematic = true;
        Transform t = g.transform;
        t.parent = parent;
        t.localPosition = localPos;
        t.localRotation = Quaternion.identity;
        
        g.AddComponent<Flame>().Initialize(duration, delay);
    }

    #endregion
}
