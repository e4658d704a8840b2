/*
 * Fires shots projectiles in a fan. Fire works out one target point per shot around the muzzle,
 * then a coroutine on the active weapon sweeps the weapon from target to target. It fires this
 * projectile first and an instantiated copy of it for each later shot. _firing stays true for the
 * whole sweep and decides whether DestroyProjectile destroys this object or hides it.
 */
using UnityEngine;
using System.Collections;

public class ProjectileMultiShot : Projectile
{
	public int shots = 3;
	public float angleDifference = 5;
	public float shotDelay = 0.2f;

	private bool _firing;
	
	public override void Fire()
	{
		// One shot or fewer fires nothing.
		if (shots <= 1)
			return;

		// Shots sit at index offsets from the centre, angleDifference degrees apart; e.g. 3 shots
		// give offsets -1, 0 and 1, angles of 5°, 0° and -5°, and targets 10 units from the muzzle
		// on its local negative x side.
		int center = Mathf.CeilToInt((shots - 1) * 0.5f);

		float radian = -angleDifference * Mathf.Deg2Rad;
		
		float offset = 10f;
		
		Vector3[] targets = new Vector3[shots];

		for(int i = 0; i < shots; i++)
		{
			int shotPosition = i - center;
			Vector3 position = new Vector3(Mathf.Cos(radian * shotPosition), Mathf.Sin(radian * shotPosition), 0f);
			targets[i] = ReticleController.activeWeapon.muzzle.TransformPoint(-position * offset);
		}

		var animationState = ReticleController.activeWeapon.anims["fire"];
		// Speeds up the fire clip so that each play takes less than shotDelay.
		animationState.speed = animationState.length / shotDelay + 1f;
		ReticleController.activeWeapon.StartCoroutine(MultiShot(targets));

		// e.g. 3 shots at 0.2 s give a 1.1 s delay, which covers the whole sweep.
		Weapon.FireDelay = shotDelay * shots + 0.5f;
		
		SFXManager.PlaySound(fireSound);
	}

	public override void DestroyProjectile()
	{
		// While the coroutine runs, this object is the template for the later shots, so it is only
		// hidden; the coroutine destroys it at its end.
		if (!_firing)
		{
			base.DestroyProjectile();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	IEnumerator MultiShot(Vector3[] targets)
	{
		_firing = true;
		ReticleController.activeWeapon.PositionWeapon(targets[0]);

		for(int i = 0; i < targets.Length; i++)
		{
			if (i == targets.Length - 1)
			{
				ReticleController.activeWeapon.anims["fire"].speed = 1f;

				ReticleController.activeWeapon.OnFired();
			}

			Vector3 direction = targets[i] - ReticleController.activeWeapon.muzzle.position;

			if (i == 0)
			{
				base.Fire(direction);
			}
			else
			{
				// Copies come from this object, which DestroyProjectile may already have hidden,
				// so each copy is activated before it fires.
				Projectile p = Instantiate(this, ReticleController.activeWeapon.muzzle.position, Quaternion.identity) as Projectile;

				p.gameObject.SetActive(true);
				p.Fire(direction);
			}

			if (i != targets.Length - 1)
			{
				// Real time keeps the sweep at its pace whatever Time.timeScale is; the weapon
				// moves from targets[i] to targets[i + 1] as the interpolant falls from 1 to 0.
				float endTime = Time.realtimeSinceStartup + shotDelay;
				
				while (Time.realtimeSinceStartup < endTime)
				{
					Vector3 point = Vector3.Lerp(targets[i + 1], targets[i], (endTime - Time.realtimeSinceStartup) / shotDelay);
					ReticleController.activeWeapon.PositionWeapon(point);
					yield return 0;
				}
				
				ReticleController.activeWeapon.PositionWeapon(targets[i + 1]);
			}
		}

		_firing = false;

		// Hidden while the later shots were made from it, the template goes now.
		if (!gameObject.activeSelf)
			base.DestroyProjectile();
	}
}
