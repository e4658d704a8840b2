/*
 * Passes each collision on a part to its Snowman, breaking it with a quarter of the impact force.
 */
using UnityEngine;

public class SnowmanPart : MonoBehaviour {
	public Snowman snowman;

	void OnCollisionEnter(Collision c) {
		// Destroy Projectiles
		snowman.BreakSnowman(c.contacts[0].point, c.impactForceSum*0.25f);

		// Destroy in BreakSnowman is deferred to the end of the frame, so this check still runs.
		if(c.gameObject.layer == 10) {
			Projectile p = c.gameObject.GetComponent<Projectile>();
			if(p) {
				p.DestroyProjectile();
			}
		}
	}
}
