/*
 * Plays the configured sound whenever this object collides with, or enters a trigger on, layer 10.
 */
using UnityEngine;

public class ProjectileCollisionSound : MonoBehaviour
{
	public string sound;

	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.layer == 10)
			SFXManager.PlaySound(sound);
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 10)
			SFXManager.PlaySound(sound);
	}
}
