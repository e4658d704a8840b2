/*
 * Turns touch or controller input into aiming and firing. Each frame one input path places the
 * reticle through SetReticleToPosition, draws the laser as a chain of line segments that reflect
 * off bounce layers, and fires LevelManager's next shot on touch release or on the FIRE command.
 * The FadeIn and FadeOut methods only set a speed; UpdateFades integrates that speed into a 0 to 1
 * "_FadeValue" on the shared materials of the reticle and the line prefab. The first instance to
 * wake becomes the static instance that SetReticlePosition and activeWeapon go through.
 */
using UnityEngine;

using ChartboostSDK;

public class ReticleController : MonoBehaviour
{
	/// <summary>
	/// The UI and world layers that the reticle rays in SetReticleToPosition test against.
	/// </summary>
	private int noReticleMask = 1 << 15 | 1 << 16 | 1 << 24;
	
	public static ReticleController instance;

	/// <summary>
	/// Laser segments continue past hits on these layers; any other hit ends the chain.
	/// </summary>
	private const int bounceMask = 1 << 12 | 1 << 13;
	
	/// <summary>
	/// Layers the aiming laser collides with.
	/// </summary>
	private const int laserMask = 1 << 0 | 1 << 12 | 1 << 13 | 1 << 17 | 1 << 19 | 1 << 21 | 1 << 25;
	
	public Transform reticle;

	public Projectile projectilePrefab;
	public LineRenderer bounceLinePrefab;
	public int bounceLineCount;
	
	public Vector3 reticleOffset;
	
	private InputWrapper input;
	private Camera mainCamera;
	private RaycastHit touchHit;
	private bool canShoot;
	
	private LineRenderer[] bounceRenderers;

	private Weapon _activeWeapon;
	private Projectile _currentShot;

	private Material _reticleFadeMaterial;
	private Material _laserFadeMaterial;
	private float _reticleFadeSpeed;
	private float _laserFadeSpeed;

	private float _reticleFadeValue;
	private float _laserFadeValue;

	public static Weapon activeWeapon {
		get {
			return instance._activeWeapon;
		}
		set {
			instance._activeWeapon = value;
		}
	}
	
	public static void SetReticlePosition(Vector3 position)
	{
		instance.reticle.position = position;
		// Controller input gets the reticle's viewport position so its cursor matches the reticle.
		InputManager.PositionController(Camera.mainCamera.WorldToViewportPoint(position));
	}

	private void Awake ()
	{
		if (!instance)
		{
			instance = this;
		}

		bounceRenderers = new LineRenderer[bounceLineCount];
		for (int i = 0; i < bounceRenderers.Length; i++)
		{
			bounceRenderers[i] = Instantiate(bounceLinePrefab) as LineRenderer;
		}

		_reticleFadeMaterial = reticle.renderer.sharedMaterial;
		// These are shared materials, so every instantiated line and anything else using them fade
		// together.
		_laserFadeMaterial = bounceLinePrefab.sharedMaterial;

		_reticleFadeMaterial.SetFloat("_FadeValue", 0);
		_laserFadeMaterial.SetFloat("_FadeValue", 0);

		mainCamera = Camera.main;
		// reticleOffset is entered in inches and converted to pixels here, once.
		CalculateOffest();
	}
	
	private void Update ()
	{
		if (InputManager.usingController)
		{
			UpdateCursorReticle();
		}
		else
		{
			UpdateTouchReticle();
		}
	}

	protected void UpdateTouchReticle ()
	{
		// While paused, or while a Chartboost impression is shown, touch input is ignored and the
		// fades freeze.
		if (Time.timeScale == 0)
		{
			return;
		}
		
		if (Chartboost.isImpressionVisible())
		{
			return;
		}
		
		input = GetInput();
		
		// Touches aim only when a shot is queued, the weapon can fire and the level is not won.
		if (input.wasInput && LevelManager.nextShot != null && _activeWeapon.CanFire && !LevelManager.winner)
		{
			switch (input.phase)
			{
				case TouchPhase.Began:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					// The laser takes the colour of the queued shot each time the queue changes.
					if (_currentShot != LevelManager.nextShot)
					{
						_currentShot = LevelManager.nextShot;

						_laserFadeMaterial.color = LevelManager.nextShot.laserColor;
					}
					
					_activeWeapon.DrawImmediate();

					canShoot = SetReticleToPosition(input.position);
					if (canShoot)
					{
						FadeInReticle();
						CalculateBounceLines();
					}
					else
					{
						FadeOutReticle();
						FadeOutLaser();
					}
					
					break;
					
				case TouchPhase.Ended:
					// A release fires only if the last touch placed the reticle; the laser fades
					// out either way.
					if (canShoot)
					{
						Projectile p = LevelManager.UseNextShot(activeWeapon.muzzle.position);

						p.Fire();

						if (LevelManager.nextShot == null) // no shots left? :(
						{
							FadeOutReticle();
						}
					}
					FadeOutLaser();
					
					break;
			}
		}
		
		if (LevelManager.winner)
		{
			FadeOutLaser();
			FadeOutReticle();
		}
		
		// A tap on a valid spot with no shots left opens the ammo popup.
		if (input.wasInput && input.phase == TouchPhase.Began && LevelManager.nextShot == null && SetReticleToPosition(input.position))
		{
			InGameMenu.ShowAmmoPopup();
		}

		UpdateFades();
	}

	protected void UpdateCursorReticle ()
	{
		// Below normal time scale the reticle is hidden and the fades are not updated.
		if (Time.timeScale < 1)
		{
			reticle.gameObject.SetActive(false);
			return;
		}

		Vector2 position = mainCamera.ViewportToScreenPoint(InputManager.controllerPosition);

		// The weapon is redrawn only when the controller has moved.
		if (InputManager.controllerDelta.x != 0 || InputManager.controllerDelta.y != 0)
		{
			_activeWeapon.DrawImmediate();
		}

		if (LevelManager.winner || LevelManager.nextShot == null || !_activeWeapon.ShowLaser)
		{
			FadeOutLaser();
		}
		else
		{
			FadeInLaser();
		}
		
		FadeInReticle();
		
		if (LevelManager.nextShot != null && _currentShot != LevelManager.nextShot)
		{
			_currentShot = LevelManager.nextShot;

			_laserFadeMaterial.color = _currentShot.laserColor;
		}

		canShoot = SetReticleToPosition(position);
		if (canShoot)
		{
			if (!reticle.gameObject.activeInHierarchy)
			{
				reticle.gameObject.SetActive(true);
			}

			InputManager.showCursor = false;
			// The laser fade is already set above, so the bounce lines skip it.
			CalculateBounceLines(false);

			if (InputManager.GetCommandState(Command.FIRE) == CommandState.STARTED)
			{
				if (LevelManager.nextShot == null)
				{
					InGameMenu.ShowAmmoPopup();
				}
				else if (!LevelManager.winner)
				{
					_activeWeapon.DrawImmediate();
					
					Projectile p = LevelManager.UseNextShot(activeWeapon.muzzle.position);

					p.Fire();
				}
			}
		}
		else
		{
			if (reticle.gameObject.activeInHierarchy)
			{
				reticle.gameObject.SetActive(false);
				// The cursor comes back only if the reticle was showing.
				InputManager.showCursor = true;
			}

			FadeOutLaser();
		}

		if (LevelManager.winner)
		{
			FadeOutLaser();
			FadeOutReticle();
		}
		
		UpdateFades();		
	}
	private bool SetReticleToPosition(Vector3 screenPosition)
	{
		// Aiming works only at a time scale of exactly 1; both rays include the pixel
		// reticleOffset.
		if (Time.timeScale != 1)
		{
			return false;
		}
		
		// Check if the point is on top of an active UI element.
		Ray hudRay = InGameMenu.instance.hudCamera.ScreenPointToRay(screenPosition + reticleOffset);
		if (Physics.Raycast(hudRay, 1000, noReticleMask))
		{
			return false;
		}
		
		Ray touchRay = mainCamera.ScreenPointToRay(screenPosition + reticleOffset);
		Vector3 originZ = touchRay.origin;
		// The touch ray's origin, flattened to z = 0, serves as the aimed world point.
		originZ.z = 0f;

		if (Physics.Raycast(touchRay, out touchHit, 30f, noReticleMask))
		{
			// A world hit on layer 16 rejects the aim.
			if (touchHit.collider.gameObject.layer == 16)
			{
				return false;
			}
			
			// Ray from the weapon to the environment.
			touchRay.origin = _activeWeapon.muzzle.position;
			// The reticle sits where the ray from the muzzle toward the touch point meets the
			// layers; when it meets nothing, at the flattened point, as below.
			touchRay.direction = (originZ - _activeWeapon.muzzle.position).normalized;
			if (Physics.Raycast(touchRay, out touchHit, 30f, noReticleMask))
				reticle.position = touchHit.point;
			else
				reticle.position = _activeWeapon.EnforceMinimumDistance(originZ);

			return true;
		}
		else
		{
			// With no world hit, the reticle goes to the flattened point as adjusted by
			// EnforceMinimumDistance.
			reticle.position = _activeWeapon.EnforceMinimumDistance(originZ);
			return true;
		}
	}
	
	private void CalculateBounceLines(bool fadeLaser = true)
	{
		if (bounceLinePrefab == null)
		{
			return;
		}
		
		if (_activeWeapon == null || _activeWeapon.muzzle == null)
		{
			return;
		}
		
		// Each pass draws one segment from bounceOrigin and reflects the direction at its end;
		// e.g. with 3 renderers, a hit on layer 12 followed by a hit on layer 0 draws two segments
		// and disables the third.
		Vector3 bounceDir = reticle.position - _activeWeapon.muzzle.position;
		bounceDir.Normalize();
		
		bool renderersFinished = false;
		
		Vector3 bounceOrigin = _activeWeapon.muzzle.position;
		for (int i = 0; i < bounceRenderers.Length; i++)
		{
			if (renderersFinished)
			{
				bounceRenderers[i].enabled = false;
				continue;
			}
			
			if (!bounceRenderers[i].enabled)
			{
				bounceRenderers[i].enabled = true;
			}

			Ray bounceRay = new Ray(bounceOrigin, bounceDir);
			RaycastHit bounceHit;
			
			// A miss draws a 50 unit segment and ends the chain; the hit then has no collider, so
			// the layer test below is skipped.
			if (!Physics.Raycast(bounceRay, out bounceHit, 50f, laserMask))
			{
				bounceHit.point = bounceOrigin + bounceDir * 50f;
				renderersFinished = true;

			}
			
			// The controller path passes false because it sets the laser fade itself.
			if (fadeLaser)
				FadeInLaser();

			
			Vector3 newDir = Vector3.Reflect(bounceDir, bounceHit.normal);
			
			bounceRenderers[i].SetPosition(0, bounceOrigin);
			bounceRenderers[i].SetPosition(1, bounceHit.point);
			bounceOrigin = bounceHit.point;
			bounceDir = newDir;
			
			if (!bounceHit.collider)
			{
				continue;
			}
			
			if (!ContainsLayer(bounceHit.collider.gameObject.layer, bounceMask))
				renderersFinished = true;
			
		}
	}
	
	private InputWrapper GetInput()
	{
		// Only the first touch is read.
		if (Input.touchCount > 0)
			return InputWrapper.fromTouch(Input.GetTouch(0));
		
		return InputWrapper.emptyTouch();
	}
	
	private void CalculateOffest()
	{
		reticleOffset *= Screen.dpi;
	}

	public void FadeInReticle ()
	{
		_reticleFadeSpeed = 6f;
	}

	public void FadeOutReticle ()
	{
		_reticleFadeSpeed = -6f;
	}

	public void FadeInLaser ()
	{
		// A rate of 4 per second fades the laser fully in or out in 0.25 s; the reticle's rate of
		// 6 takes about 0.17 s.
		_laserFadeSpeed = 1f / 0.25f;
	}

	public void FadeOutLaser ()
	{
		_laserFadeSpeed = -1f / 0.25f;
	}

	private void UpdateFades ()
	{
		_reticleFadeValue += _reticleFadeSpeed * Time.deltaTime;
		_laserFadeValue += _laserFadeSpeed * Time.deltaTime;

		// Clamping keeps both values between 0 and 1, so the speeds only carry a sign and a rate.
		_reticleFadeValue = Mathf.Clamp(_reticleFadeValue, 0f, 1f);
		_laserFadeValue = Mathf.Clamp(_laserFadeValue, 0f, 1f);

		_reticleFadeMaterial.SetFloat("_FadeValue", _reticleFadeValue);
		_laserFadeMaterial.SetFloat("_FadeValue", _laserFadeValue);
	}
	private bool ContainsLayer(int layer, int mask)
	{
		// e.g. layer 13 gives 1 << 13, which bounceMask contains.
		layer = 1 << layer;
		return (mask & layer) == layer;
	}
}
