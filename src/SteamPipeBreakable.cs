/*
 * When a Projectile hits this pipe, destroys it, and if the hit was on the pipe's local top or
 * bottom face, spawns a SteamVent at that spot facing opposite to the contact normal.
 */
using UnityEngine;

public class SteamPipeBreakable : MonoBehaviour {

	public SteamVent ventPrefab;
	private Transform _transform;

	private void Awake() {
		_transform = transform;
	}

	private void OnCollisionEnter(Collision c) {
		Projectile p = c.gameObject.GetComponent<Projectile>();
		if(!p) {
			return;
		}

		// Kill projectile
		p.DestroyProjectile();

		// The normal must be within float tolerance of local +y or -y. Side hits spawn nothing,
		// and by then the projectile is already destroyed.
		Vector3 direction = _transform.InverseTransformDirection(c.contacts[0].normal);
		if(Mathf.Approximately(direction.y, 1)) {
			direction = Vector3.up;
		} else if(Mathf.Approximately(direction.y, -1)) {
			direction = Vector3.down;
		} else {
			return;
		}

		direction = _transform.TransformDirection(direction);

		// The contact point is snapped onto the face by setting local y to plus or minus half a
		// pipe segment (0.5), keeping x and z.
		Vector3 position = _transform.InverseTransformPoint(c.contacts[0].point);
		if(position.y < 0) {
			position.y = -SteamPipe.pipeSegmentLength*0.5f;
		} else {
			position.y = SteamPipe.pipeSegmentLength*0.5f;
		}

		position = _transform.TransformPoint(position);

		SteamVent sv = Instantiate(ventPrefab) as SteamVent;
		sv.transform.position = position;
		sv.transform.up = -direction;
	}
}
