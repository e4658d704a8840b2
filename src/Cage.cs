using UnityEngine;

public class Cage : LevelSaveable {
    protected Rigidbody _rigidbody;
    protected float _minZRotation;
    protected float _maxZRotation;
    protected bool _zombieAttached;

    // Use this for initialization
    void Awake() {
        _rigidbody = rigidbody;
    }

    // clamps in the rotation where the bed cannot go further.
    void FixedUpdate() {
        if (!_zombieAttached)
            return;

        Vector3 reference = _rigidbody.rotation.eulerAngles;
        Vector3 euler = reference;

        // With a positive minimum the range does not cross 0 degrees, so a plain clamp works.
        // Otherwise the range wraps past 360. Example: a start of 10 gives -30..50, so angles
        // above 180 are kept at or above 330.
        if (_minZRotation > 0)
            euler.z = Mathf.Clamp(euler.z, _minZRotation, _maxZRotation);
        else {
            if (euler.z > 180)
                euler.z = Mathf.Max(euler.z, 360 + _minZRotation);
            else
                euler.z = Mathf.Min(euler.z, _maxZRotation);
                
        }

        if (reference.z == euler.z)
            return;

        reference.z = euler.z;
        // Spin is reversed at the limit, so the cage bounces back instead of pressing against the
        // stop.
        _rigidbody.angularVelocity = -_rigidbody.angularVelocity;
        _rigidbody.rotation = Quaternion.Euler(reference);
    }

    // A zombie killed in the cage hangs on it: its ragdoll's torso (a child of the zombie) enters the cage.
    void OnTriggerEnter(Collider other) {
        Zombie z = other.transform.parent ? other.transform.parent.GetComponent<Zombie>() : null;
        if (z && z.dead && !_zombieAttached)
            z.AttachToObject(_rigidbody);
    }

    // sets the upper and lower bounds rotation bounds the bed may rotate.
    protected void OnZombieAttached() {
        _zombieAttached = true;
        Vector3 euler = _rigidbody.rotation.eulerAngles;
        // Allows 40 degrees of swing either side of the angle at the moment the zombie attaches.
        _minZRotation = euler.z - 40;
        _maxZRotation = euler.z + 40;
        // A range past 360 is taken a turn lower, so FixedUpdate wraps it through 0 as it does a
        // range below 0. Example: a start of 350 gives -50..30, not 310..390.
        if (_maxZRotation >= 360) {
            _minZRotation -= 360;
            _maxZRotation -= 360;
        }
    }
}
