using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour
{
	// Update is called once per frame
	void LateUpdate ()
	{
		// IsAlive is false once emission has stopped and every particle, including those of child
		// systems, has died.
		if(!particleSystem.IsAlive())
		{
			Object.Destroy(gameObject);
		}
	}
}
