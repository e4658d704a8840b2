/*
 * Makes a box-shaped hay bale that catches fire once. Burn creates a box flame sized to the
 * collider plus flameRadius, attaches a flame particle instance and swaps to the burn material. A
 * coroutine then fades the material over burnTime seconds and destroys the bale. Projectiles
 * hitting it are destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class HayBale : LevelSaveable, IBurnable
{
	public float burnTime;
	public float flameRadius;
	public float burnDelay;
	public ParticleSystem flames;
	public Material burnMaterial;
	
	private BoxCollider _collider;
	private Transform _transform;
	private bool _burning;
	private ParticleSystem particles;

	private void Awake()
	{
		_collider = collider as BoxCollider;
		_transform = transform;
	}

	private void OnCollisionEnter( Collision c )
	{
		Projectile p = c.gameObject.GetComponent<Projectile>();
		if ( p )
		{
			if ( _burning ) gameObject.layer = 14;
			
			p.DestroyProjectile();
		}
	}
	
	public void Burn()
	{
		if ( _burning ) return;
		
		_burning = true;

		Flame.CreateBoxFlame( burnTime, transform, VectorUtils.Add( _collider.extents, flameRadius ), Vector3.zero, burnDelay );
		
		particles = Object.Instantiate( flames ) as ParticleSystem;
		Transform t = particles.transform;
		t.parent = _transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		
		renderer.material = burnMaterial;
		
		StartCoroutine( BurnEffect() );
	}
	
	private System.Collections.IEnumerator BurnEffect()
	{
		float burnCounter = 0f;
		Material m = renderer.material;
		while ( burnCounter < burnTime )
		{
			// The fade rises linearly to just under 0.75; with burnTime 4, at 2 seconds it is
			// 0.375.
			m.SetFloat( "_FadeValue", burnCounter / burnTime * 0.75f );
			// True on just one frame, when the counter crosses 0.5 * 7.4 = 3.7 seconds.
			if ( burnCounter < 0.5f * 7.4f && burnCounter + Time.deltaTime > 0.5f * 7.4f )
			{
				gameObject.layer = 20;
			}
			
			burnCounter += Time.deltaTime;
			yield return 0;
		}
		
		Destroy( gameObject );
	}
}
