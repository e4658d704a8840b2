using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled particle effect (a projectile's ricochet): placed and played by GetNext, freed once its
/// particles have died.
/// </summary>
public class RecycleableParticle : RecycleableObject
{
	private ParticleSystem _particles;

	public override void OnAdd()
	{
		base.OnAdd();
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
		if ( systems.Length > 0 ) _particles = systems[ 0 ];
	}

	public RecycleableParticle GetNext( Vector3 position, Quaternion rotation )
	{
		RecycleableParticle p = GetNext() as RecycleableParticle;
		p.transform.position = position;
		p.transform.rotation = rotation;
		p.StartCoroutine( p.PlayAndFree() );
		return p;
	}

	private IEnumerator PlayAndFree()
	{
		if ( _particles )
		{
			_particles.Play();
			yield return 0;
			while ( _particles.IsAlive() ) yield return 0;
		}
		Free();
	}
}
