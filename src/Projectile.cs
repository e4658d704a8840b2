/*
 * Keeps a fired sphere-collider body moving at a constant projectileSpeed. On each physics step it
 * raycasts to see whether it crossed a bounceLayers surface since the last recorded position; if
 * so, it snaps to the hit point, reflects its velocity, spawns a bounce effect and counts the
 * bounce. Physics collisions also count bounces, and reaching maxBounceCount or leaving the ±30
 * area in x or y destroys it. The Fire overloads aim it from the active weapon's muzzle, trigger
 * contacts with a ZombieAliveCollision go to OnHitZombie, and TeleportProjectile moves it while
 * briefly pausing the checks.
 */
using UnityEngine;

[RequireComponent (typeof (SphereCollider))]
public class Projectile : MonoBehaviour 
{
	public PlayerWeapon[] weapons;
	
	public LayerMask bounceLayers;
	public TrailRenderer trail;
	public RecycleableParticle bouncePrefab;

	public int maxBounceCount = 10;
	public float projectileSpeed = 25f;
	
	public Color laserColor = Color.green;
	public int spriteId;
	public string ricochetSound = "ricochet";
	public string fireSound;
	
	/// <summary>
	/// After each counted bounce, nextCollisionTime is set this far ahead; until it passes,
	/// OnCollisionEnter counts no new bounce and TeleportProjectile does nothing.
	/// </summary>
	protected float collisionRate = 0.005f;
	protected float nextCollisionTime;
	/// <summary>
	/// Set by TeleportProjectile; until this time CheckBounce only records the current position.
	/// </summary>
	protected float teleportTime;
	
	// Mask for objects checked by the sphere cast.
	private int _nonBounceMask = 1 << 11 | 1 << 14 | 1 << 17 | 1 << 19 | 1 << 21 | 1 << 22 | 1 << 25;

	protected int _bounceCount;
	private Vector3 _previousPosition;
	private Vector3 _previousDirection;

	private Collider _prevCollision;
	/// <summary>
	/// Squared collider radius, compared against the squared distance moved; e.g. a radius of 0.5
	/// gives 0.25.
	/// </summary>
	private float _minimumBounceCheckDistance;
	private Rigidbody thisRigidbody;

	Transform thisTransform;
	int _zombiesShot;

	private void Awake ()
	{
		thisRigidbody   = rigidbody;
		thisTransform 	= transform;

		_bounceCount = 0;

		float radius = (collider as SphereCollider).radius;
		_minimumBounceCheckDistance = radius * radius;
		_previousPosition = thisTransform.position;
	}

	private void FixedUpdate ()
	{
		// Resetting the magnitude every step keeps the speed fixed after physics contacts; a zero
		// velocity stays zero because its normalized form is zero.
		Vector3 dir = thisRigidbody.velocity.normalized;

		// Add velocity separately, allows the _minimumBounceCheckDistance to always be accurate.
		thisRigidbody.velocity = dir * projectileSpeed;
		thisTransform.LookAt(thisTransform.position + thisRigidbody.velocity);

		CheckBounce();

		if (Mathf.Abs(thisTransform.position.x) > 30f || Mathf.Abs(thisTransform.position.y) > 30f)
		{
			Debug.Log("projectile escaped!");
			DestroyProjectile();
		}
	}
	Ray _debugRay;
	float _debugDistance;
	
	/// <summary>
	/// Bounces the projectile off walls if it crossed them last frame
	/// </summary>
	void CheckBounce()
	{
		// If now is before teleportTime then don't do checks and just move along the Rails.
		if(Time.time < teleportTime)
		{
			this._previousPosition = rigidbody.position;
			return;
		}
			
		float sqrDistance = Vector3.SqrMagnitude(thisRigidbody.position - _previousPosition);
		// Shorter moves return without updating _previousPosition, so the travelled distance adds
		// up over steps until it reaches the radius.
		if (sqrDistance < _minimumBounceCheckDistance)
		{
			return;
		}
			
		float hitCastDistance = Mathf.Sqrt(sqrDistance);
		Vector3 previousDirection = (thisRigidbody.position - _previousPosition).normalized;
			
		// The ray starts one travel distance behind _previousPosition and runs twice that length,
		// so it ends at the current position; e.g. a 1 unit move gives a ray from 1 unit behind
		// the old spot to the current one.
		Vector3 origin = _previousPosition - previousDirection * hitCastDistance;
		Ray ray = new Ray(origin, previousDirection);
		_debugRay = ray;
		_debugDistance = hitCastDistance * 2f;

		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, hitCastDistance * 2f, bounceLayers.value))
		{
			this._previousPosition	= thisRigidbody.position;
			return;
		}

		// A hit nearer than hitCastDistance lies behind _previousPosition, on ground already
		// covered; it bounces only for a layer 12 collider other than the one last bounced from.
		if (hit.distance < hitCastDistance)
		{
			if (hit.collider.gameObject.layer != 12 || hit.collider == _prevCollision)
			{
				this._previousPosition	= thisRigidbody.position;
				return;
			}
		}
		
		RaycastHit sphereHit;
		// Sweeps a 0.25 radius sphere for _nonBounceMask objects up to 0.5 short of the wall, with
		// a length of at least 0.001; a solid or layer 21 collider found there puts the projectile
		// back at _previousPosition with no bounce.
		float sphereCastDistance = Mathf.Max(hit.distance - 0.5f, 0.001f);
		if (Physics.SphereCast(ray, 0.25f, out sphereHit, sphereCastDistance, _nonBounceMask))
		{
			if (!sphereHit.collider.isTrigger || sphereHit.collider.gameObject.layer == 21)
			{
				thisRigidbody.MovePosition(_previousPosition);
				thisTransform.position = _previousPosition;
				return;
			}
		}
		else if (Physics.CheckSphere(thisTransform.position, 0.25f, 1 << 21))
		{
			return;
		}

		Vector3 currentDir = thisRigidbody.velocity.normalized;	

		thisRigidbody.MovePosition(hit.point);
		thisTransform.position = hit.point;
			
		// Reflecting the pre-move direction about the wall normal, then scaling, keeps the speed
		// at projectileSpeed.
		thisRigidbody.velocity = Vector3.Reflect(currentDir, hit.normal) * projectileSpeed;

		OnHitWall(hit);
		
		thisTransform.LookAt(thisTransform.position + thisRigidbody.velocity);

		bouncePrefab.GetNext(thisRigidbody.position, Quaternion.identity);
		_prevCollision = hit.collider;
		
		_bounceCount++;
		// Destroy takes effect at the end of the frame, so the rest of this method still runs and
		// the ricochet sound still plays.
		if (_bounceCount >= maxBounceCount)
		{
			DestroyProjectile();
		}

		nextCollisionTime = Time.time + collisionRate;
		_previousPosition = thisRigidbody.position;

		SFXManager.PlaySound(ricochetSound);
	}
	
	/// <summary>
	/// Fires the shot from the predetermined weapons muzzle
	/// </summary>
	public virtual void Fire ()
	{
		// Only the direction matters, because Fire(direction) normalizes it.
		Vector3 fireVelocity = ReticleController.instance.reticle.position - ReticleController.activeWeapon.muzzle.position;

		Weapon.FireDelay = 0.25f;
		ReticleController.activeWeapon.OnFired();
		
		SFXManager.PlaySound(fireSound);

		Fire(fireVelocity);
	}
	
	/// <summary>
	/// Fires the projectile in the given direction
	/// </summary>
	public virtual void Fire (Vector3 direction)
	{
		ReticleController.activeWeapon.Fire(this);
		
		thisRigidbody.velocity = direction.normalized * projectileSpeed;
		thisTransform.LookAt(thisTransform.position + thisRigidbody.velocity);

		ProgressKeeper.bulletsFired++;
	}
	
	public void OnCollisionEnter (Collision collision)
	{
		// A physics contact adds a bounce only outside the collisionRate window after the last
		// one; the max-bounce check and the ricochet sound run on every contact.
		if (Time.time > nextCollisionTime)
		{
			nextCollisionTime = Time.time + collisionRate;
			
			bouncePrefab.GetNext(thisTransform.position, Quaternion.identity);

			_bounceCount++;
			thisTransform.LookAt(thisTransform.position + thisRigidbody.velocity);
		}
		
		if (_bounceCount >= maxBounceCount)
		{
			if (trail)
			{
				// The trail is left at the first contact point before DestroyProjectile detaches
				// it.
				trail.gameObject.transform.position = collision.contacts[0].point;
			}

			DestroyProjectile();
		}

		SFXManager.PlaySound(ricochetSound);
	}

	public void OnTriggerEnter (Collider other)
	{
		ZombieAliveCollision zombieCollision = other.GetComponent<ZombieAliveCollision>();
		if (zombieCollision)
		{
			OnHitZombie(zombieCollision);
		}
	}
	
	/// <summary>
	/// Teleports the projectile to the given location and sends it on along the given direction.
	/// </summary>
	public virtual void TeleportProjectile (Vector3 newPos, Vector3 forward)
	{
		// Ignored within collisionRate of the last counted bounce.
		if (Time.time < nextCollisionTime)
		{
			return;
		}
		
		// The current trail is detached and stays where it is, and a copy is parented to the
		// projectile so it moves with it.
		if (trail)
		{
			trail.gameObject.transform.parent = null;
			trail = Instantiate(trail) as TrailRenderer;
			trail.transform.parent = thisTransform;
		}
		
		thisRigidbody.MovePosition(newPos);
		thisTransform.position = newPos;
		
		thisTransform.forward = forward;

		thisRigidbody.velocity = thisTransform.forward * projectileSpeed;
		
		// The next bounce check measures from the new spot, and teleportTime pauses the checks for
		// 0.005 s.
		_previousPosition = newPos;

		teleportTime = (Time.time + 0.005f);
	}

	public virtual void DestroyProjectile ()
	{
		if (trail)
		{
			// Once unparented, the trail is not destroyed with the projectile.
			trail.gameObject.transform.parent = null;
		}

		Destroy(gameObject);
	}
	
	protected virtual void OnHitZombie(ZombieAliveCollision z)
	{
		// Hits on a zombie whose zombieSkinned object is inactive are not counted.
		if (!z.zombie.zombieSkinned.activeInHierarchy)
		{
			return;
		}

		_zombiesShot++;
	}
	
	/// <summary>
	/// Hook for subclasses; CheckBounce calls it after the velocity has been reflected.
	/// </summary>
	protected virtual void OnHitWall(RaycastHit h)
	{
	}
}
