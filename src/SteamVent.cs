/*
 * Pushes rigidbodies inside a wedge-shaped trigger while the vent is on. Trigger enter and exit
 * keep a list of bodies. FixedUpdate forces each listed body and prunes those that were destroyed
 * or, under the older model, have left the range. The on setter starts and stops the particles,
 * collider and loop sound together.
 */
using System.Collections.Generic;

using UnityEngine;

public class SteamVent : LevelSaveable {
	/// <summary>
	/// The wedge's six vertices are the apex (0, 1) and the two far corners (2–5), front and back.
	/// The eight triangles close it with two per slanted side, two across the far end, and one each
	/// for the front and back faces.
	/// </summary>
	private static int[] tris = new int[] {
		0, 2, 3,
		0, 3, 1,

		4, 2, 0,

		1, 3, 5,

		4, 5, 3,
		3, 2, 4,

		1, 4, 0,
		1, 5, 4
	};

	public ParticleSystem steam;
	public AudioSource loopSound;
	public bool autoOn;
	public float maxForce;
	public float coneAngle;
	public float range;
	public bool alignSteamZ;
	public bool useNewPhysics;
	private bool _on;
	private float _minDot;

	private Transform _transform;

	private List<Rigidbody> _affectedObjects = new List<Rigidbody>(10);
	private List<Rigidbody> _removedObjects = new List<Rigidbody>(10);

	public bool on {
		get {
			return _on;
		}
		set {
			_on = value;
			if(_on) {
				steam.Play();
				collider.enabled = true;
				// This line assumes a Rigidbody on this object.
				rigidbody.WakeUp();
				loopSound.Play();
			} else {
				steam.Stop();
				// A disabled trigger sends no exit, and enabling it again sends every enter
				// anew, so the bodies inside are let go here.
				_affectedObjects.Clear();
				collider.enabled = false;
				loopSound.Stop();
			}
		}
	}

	/// <summary>
	/// GenerateCollision runs before the on setter, which enables the collider, and the steam is
	/// instantiated before the setter plays it.
	/// </summary>
	private void Awake() {
		_transform = transform;

		// Collider
		GenerateCollision();

		// Steam Setup
		steam = Instantiate(steam) as ParticleSystem;
		steam.transform.parent = _transform;
		steam.transform.localPosition = Vector3.zero;
		if(!alignSteamZ) {
			steam.transform.localRotation = Quaternion.identity;
		} else {
			steam.transform.forward = transform.up;
		}

		// Turn steam on
		if(autoOn) {
			on = true;
		} else {
			on = false;
		}
	}

	private void OnTriggerEnter(Collider other) {
		Rigidbody r = other.rigidbody;
		if(!r) {
			return;
		}

		// Each entering collider adds its body, so a body with two colliders inside is listed, and
		// pushed, twice. Each exit removes one entry.
		_affectedObjects.Add(r);
	}
	private void OnTriggerExit(Collider other) {
		Rigidbody r = other.rigidbody;
		if(!r) {
			return;
		}

		_affectedObjects.Remove(r);
	}

	private void FixedUpdate() {
		if(!_on) {
			return;
		}

		// The loop uses an index and defers removals to _removedObjects, so the list is never
		// changed mid-iteration.
		for(int i = 0; i < _affectedObjects.Count; ++i) {
			if(!_affectedObjects[i]) {
				_removedObjects.Add(_affectedObjects[i]);
				continue;
			}

			if(!useNewPhysics) {
				// The older model uses the body's point nearest the vent origin, measured in vent
				// space. The force falls off linearly with height: with range 4 and maxForce 10, a
				// point at local y 1 gets 30 along the vent's up axis.
				Vector3 close = _transform.InverseTransformPoint(_affectedObjects[i].collider.ClosestPointOnBounds(_transform.position));

				float result = range-close.y;

				if(result <= 0) {
					_removedObjects.Add(_affectedObjects[i]);
					continue;
				}

				_affectedObjects[i].AddForce(_transform.up*result*maxForce);
			} else {
				// The newer model uses an explosion force of maxForce from the vent origin with
				// radius range and no upward modifier.
				_affectedObjects[i].AddExplosionForce(maxForce, _transform.position, range, 0);
			}
		}

		if(_removedObjects.Count == 0) {
			return;
		}

		for(int i = 0; i < _removedObjects.Count; ++i) {
			_affectedObjects.Remove(_removedObjects[i]);
		}

		_removedObjects.Clear();
	}

	private void GenerateCollision() {
		float angleRad = coneAngle*Mathf.Deg2Rad*0.5f;
		float quarterTurn = Mathf.PI/2;
		float farRange = range/Mathf.Cos(angleRad);
		// This works out to -range*tan(half the cone angle); with coneAngle 90 and range 4 the far
		// corners sit at x ±4.
		float x = Mathf.Cos(angleRad+quarterTurn)*farRange;

		Vector3[] vertices = new Vector3[] {
			new Vector3(0, 0, 2),
			new Vector3(0, 0, -2),

			new Vector3(x, range, 2),
			new Vector3(x, range,-2),

			new Vector3(-x, range, 2),
			new Vector3(-x, range,-2)
		};

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = tris;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		MeshCollider coll = gameObject.AddComponent<MeshCollider>();
		coll.sharedMesh = mesh;
		coll.isTrigger = true;
		// The trigger is a convex hull of the six vertices, 4 units deep in z.
		coll.convex = true;
		coll.smoothSphereCollisions = true;
	}
}
