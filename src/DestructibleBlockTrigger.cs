/*
 * Forwards trigger entries to its block, and removes itself one frame after start if that block is
 * an anchor.
 */
using UnityEngine;
using System.Collections;

public class DestructibleBlockTrigger : MonoBehaviour
{
    public DestructibleBlock db;

    IEnumerator Start()
    {
        yield return 0;
        if (db.isAnchor)
            Destroy(gameObject);
    }

    public void OnTriggerEnter(Collider other)
    {
        db.DoTriggerEnter(other);
    }
}
