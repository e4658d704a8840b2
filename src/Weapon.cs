using UnityEngine;

/// <summary>
/// Base of the player's weapons: aims at a point, draws, holsters, reloads and keeps the delay
/// between shots. The "draw" clip played backwards is the holster.
/// </summary>
public abstract class Weapon : MonoBehaviour
{
	// Seconds after a shot before the next; each shot kind sets it as it fires.
	public static float FireDelay;

	// Nearest the reticle may come to the muzzle, so a shot always has a direction.
	private const float MinimumDistance = 2f;

	public Transform muzzle;
	public Animation anims;
	public Transform weaponControl;

	protected Transform _parentTransform;
	// Aim in degrees from straight up: 0 up, 90 level, 180 down.
	protected float _angle = 90f;

	private Quaternion _restRotation;
	private Vector3 _restAim;
	private float _fireTime = float.NegativeInfinity;
	private bool _holstering;

	// The weapon is out: neither drawing nor holstering.
	public bool ShowLaser { get { return !_holstering && !anims.IsPlaying( "draw" ); } }

	public bool CanFire { get { return ShowLaser && Time.time >= _fireTime + FireDelay; } }

	public void Initialize( Transform parent )
	{
		_parentTransform = parent;

		// The rest pose aims from weaponControl through the muzzle; aiming turns it about z from there.
		_restRotation = weaponControl.localRotation;
		_restAim = LocalAim( muzzle.position );
	}

	// Told once a shot has left (the last of a multi-shot).
	public abstract void OnFired();

	// Ends a draw at once, so the weapon aims and fires now.
	public virtual void DrawImmediate()
	{
		if ( !_holstering && anims.IsPlaying( "draw" ) ) anims.Stop( "draw" );
	}

	// Each frame while it can fire: follows the reticle.
	public virtual void UpdateWeapon()
	{
		PositionWeapon( ReticleController.instance.reticle.position );
	}

	public virtual void PositionWeapon( Vector3 lookAt )
	{
		_angle = Vector3.Angle( Vector3.up, lookAt - weaponControl.position );
		weaponControl.localRotation = Quaternion.FromToRotation( _restAim, LocalAim( lookAt ) ) * _restRotation;
	}

	// Keeps point at least MinimumDistance from the muzzle in the aiming plane.
	public Vector3 EnforceMinimumDistance( Vector3 point )
	{
		Vector3 m = muzzle.position;
		m.z = point.z;
		Vector3 d = point - m;
		if ( d.sqrMagnitude >= MinimumDistance * MinimumDistance ) return point;

		// On the muzzle itself the weapon's own direction is kept.
		if ( d.sqrMagnitude < 0.0001f ) d = muzzle.position - weaponControl.position;
		d.z = 0f;
		return m + d.normalized * MinimumDistance;
	}

	// The shot p leaves now: the fire clip plays and the delay starts.
	public void Fire( Projectile p )
	{
		_fireTime = Time.time;
		// A draw playing here was just queued by Reload (OnFired comes first): it follows the fire clip.
		bool reload = anims.IsPlaying( "draw" ) && !_holstering;
		anims[ "fire" ].time = 0f;
		anims.Play( "fire" );
		if ( reload ) anims.PlayQueued( "draw" );
	}

	public void Draw()
	{
		_holstering = false;
		AnimationState s = anims[ "draw" ];
		s.speed = 1f;
		s.time = 0f;
		anims.Play( "draw" );
	}

	// Same weapon for the next shot: it comes up again once the fire clip ends.
	public void Reload()
	{
		anims.PlayQueued( "draw" );
	}

	// Returns how long the caller waits before putting the weapon away.
	public float Holster()
	{
		_holstering = true;
		AnimationState s = anims[ "draw" ];
		s.speed = -1f;
		s.time = s.length;
		anims.Play( "draw" );
		return s.length;
	}

	// Direction from weaponControl to a point, in its parent's space, flat in z.
	private Vector3 LocalAim( Vector3 point )
	{
		Vector3 d = weaponControl.parent.InverseTransformPoint( point ) - weaponControl.localPosition;
		d.z = 0f;
		return d;
	}
}
