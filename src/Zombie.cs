using UnityEngine;

/// <summary>
/// A zombie of the level. It joins LevelManager's list when play starts; a kill swaps its live
/// model for the ragdoll, takes it off the list, scores and counts the stats.
/// </summary>
public class Zombie : LevelSaveable
{
	// A body shot within this reach of an arm or leg tears it off.
	private const float LimbReach = 0.5f;

	public int points = 1000;
	public int headshotPoints = 2000;
	// Impulse the ragdoll takes along the hit direction.
	public float hitForce = 10f;
	public GameObject zombieSkinned;
	public ZombieRagdoll zombieRagdoll;
	// A shot entering this trigger is a headshot.
	public Collider head;

	protected Animation _skinnedAnimation;
	protected Transform _transform;

	private bool _dead;
	private bool _burned;

	// Entry points test this before the virtual Kill, so an override (Bat) counts each death once.
	public bool dead { get { return _dead; } }

	private void Awake()
	{
		_transform = transform;
		_skinnedAnimation = zombieSkinned.GetComponent<Animation>();
		zombieRagdoll.gameObject.SetActive( false );
	}

	public override void OnPlay()
	{
		base.OnPlay();

		LevelManager.AddZombie( this );
		StartAnimation();
	}

	// Plays the live model's default clip.
	protected virtual void StartAnimation()
	{
		_skinnedAnimation.Play();
	}

	public virtual void Kill( Vector3 hitPosition, Vector3 hitDirection, Collider hit = null, bool projectile = false )
	{
		if ( _dead ) return;
		_dead = true;

		bool headshot = projectile && hit != null && hit == head;

		zombieSkinned.SetActive( false );
		zombieRagdoll.gameObject.SetActive( true );
		Material m = _burned ? zombieRagdoll.burnMaterial : zombieRagdoll.bloodyMaterial;
		for ( int i = 0; i < zombieRagdoll.renderers.Length; i++ ) zombieRagdoll.renderers[ i ].sharedMaterial = m;

		Rigidbody[] bodies = zombieRagdoll.GetComponentsInChildren<Rigidbody>();
		for ( int i = 0; i < bodies.Length; i++ ) bodies[ i ].AddForce( hitDirection * hitForce, ForceMode.Impulse );

		if ( projectile && !headshot )
		{
			if ( TearLimb( zombieRagdoll.arms, hitPosition ) ) ProgressKeeper.zombieArmDetachments++;
			else if ( TearLimb( zombieRagdoll.legs, hitPosition ) ) ProgressKeeper.zombieLegDetachments++;
		}

		LevelManager.RemoveZombie( this );
		// The pop-up reads along the hit; a kill with no direction gets a level one.
		ScoreManager.AddPoints( headshot ? headshotPoints : points, hitPosition, hitDirection == Vector3.zero ? Vector3.right : hitDirection, headshot );

		ProgressKeeper.zombiesKilled++;
		if ( headshot ) ProgressKeeper.headShots++;
		if ( _burned ) ProgressKeeper.zombiesBurned++;
	}

	// Killed where it stands, with no push (the cannon's zombie).
	public void Kill( Vector3 hitPosition, Collider hit, bool projectile )
	{
		if ( !_dead ) Kill( hitPosition, Vector3.zero, hit, projectile );
	}

	// Kills at once, so the zombie leaves LevelManager's list before this returns, and throws the ragdoll.
	public void KillByExplosion( float force, Vector3 position, float radius, Collider hit )
	{
		if ( _dead ) return;

		Kill( _transform.position, ( _transform.position - position ).normalized, hit );

		Rigidbody[] bodies = zombieRagdoll.GetComponentsInChildren<Rigidbody>();
		for ( int i = 0; i < bodies.Length; i++ ) bodies[ i ].AddExplosionForce( force, position, radius, 2.5f );

		ProgressKeeper.zombiesExploded++;
	}

	// Set alight by a flame or a flaming shot: dies with the burnt look.
	public void Burn()
	{
		if ( _dead ) return;

		_burned = true;
		Kill( _transform.position, Vector3.up );
	}

	/// <summary>
	/// Pins the ragdoll's torso to body (an explosive shot's hook), killing the zombie first if it
	/// lives. The body's object hears of it through OnZombieAttached (Cage clamps its swing then).
	/// </summary>
	public void AttachToObject( Rigidbody body )
	{
		if ( !_dead ) Kill( _transform.position, body.velocity.normalized );

		FixedJoint j = zombieRagdoll.gameObject.AddComponent<FixedJoint>();
		j.connectedBody = body;
		body.gameObject.SendMessage( "OnZombieAttached", SendMessageOptions.DontRequireReceiver );
	}

	private bool TearLimb( Rigidbody[] limbs, Vector3 point )
	{
		for ( int i = 0; i < limbs.Length; i++ )
		{
			if ( ( limbs[ i ].position - point ).sqrMagnitude > LimbReach * LimbReach ) continue;

			FixedJoint j = limbs[ i ].GetComponent<FixedJoint>();
			if ( j ) Destroy( j );
			return true;
		}
		return false;
	}
}
