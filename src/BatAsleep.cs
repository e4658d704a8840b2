/*
 * Wakes the linked bat when a rigidbody moving at 5 units per second or more enters.
 */
using UnityEngine;

public class BatAsleep : MonoBehaviour {
    public Bat bat;

    private void OnTriggerEnter(Collider other) {
        Rigidbody r = other.rigidbody;

        if (!r)
            return;

        if (r.velocity.sqrMagnitude < 25)
            return;

        bat.WakeUp();
    }
}
