/*
 * Keeps a snowman's parts kinematic until it is hit, then releases each part as a loose physics
 * body and destroys the snowman object. Either a trigger entry or a SnowmanPart collision calls
 * BreakSnowman. OnPlay adds the trigger box one frame later, and only when this object has a
 * Rigidbody.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Snowman : LevelSaveable {
	public SnowmanPart[]	parts;
	public Bounds			bounds;
	public bool				explosion;

	void Awake() {
		for(int i = 0; i < parts.Length; ++i) {
			parts[i].rigidbody.isKinematic = true;
		}
	}

	void OnTriggerEnter(Collider other) {
		// Generate Point and force
		BreakSnowman(other.ClosestPointOnBounds(transform.position), Vector3.zero);
	}

	public override void OnPlay () {
		base.OnPlay ();
		StartCoroutine(LateRigidbodyCheck());
	}
	public void BreakSnowman(Vector3 point, Vector3 force) {
		for(int i = 0; i < parts.Length; ++i) {
			if(null == parts[i]) {
				continue;
			}

			parts[i].rigidbody.isKinematic = false;
			parts[i].rigidbody.AddForceAtPosition(force, point, ForceMode.Impulse);
			// Unparenting before the snowman is destroyed keeps the pieces alive.
			// Destroy(parts[i]) removes only the SnowmanPart component, not its object.
			parts[i].transform.parent = null;
			Destroy(parts[i]);
		}

		Destroy(gameObject);
	}

	protected IEnumerator LateRigidbodyCheck () {
		yield return 0;
		if(rigidbody) {
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			boxCollider.center = bounds.center;
			boxCollider.size = bounds.size;
			boxCollider.isTrigger = true;
		}
	}
}
