/*
 * Drives the player's body. Each frame it turns to face the reticle and scrubs a look animation by
 * the aim angle, then in LateUpdate it updates the weapon, solves the arms and turns the neck.
 * Weapons come from LevelManager in OnPlay and are swapped through EquipNextWeapon, which keeps,
 * reloads, or holsters and draws according to the weapon named for this player in
 * LevelManager.nextShot. LateUpdate expects _currentWeapon and _arms to be set by then.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayerCharacter : LevelSaveable
	{
	public Transform centralPoint;
	public Animation bodyAnim;
	public PlayerArms twoHandedArms;
	public PlayerArms oneHandedArms;
	public Transform neck;
	public bool xLookNeck;
	public int playerID;
	/// <summary>
	/// Static copy of the position after deserializing, readable without an instance; with several
	/// players the last one deserialized wins.
	/// </summary>
	public static Vector3 position;

	public GameObject hat;

	Dictionary<string, PlayerWeapon> _weapons;
	PlayerArms _arms;
	PlayerWeapon _currentWeapon;

	public bool flipped { get { return _transform.right == Vector3.right; } }

	Transform _transform;
	Vector3 _gunOriginalPosition;
	string _introAnim;
	string _lookAnim;
	float _angle;
	bool _lastFlipped;
	bool _holstering;
	Vector3 _prevUp;

	void Awake()
		{
		_transform = transform;

		_angle = 90;
		// The character chosen in the menu ("Player": 0 female, 1 male) picks the weapons.
		playerID = PlayerPrefs.GetInt("Player");

		twoHandedArms.gameObject.SetActive(false);
		oneHandedArms.gameObject.SetActive(false);

		// The hat stays visible only within the month and day window tested here, read from the
		// local clock.
		int month = System.DateTime.Now.Month;
		int day = System.DateTime.Now.Day;
		if (month != 12 && !(month == 1 && day < 15))
			hat.SetActive(false);
		}
	
	void Update()
		{
		Vector3 aim = (ReticleController.instance.reticle.position - centralPoint.position).normalized;

		CheckLookDirection(aim);

		// 0 degrees is straight up and 180 straight down, so normAngle 0.5 is a level aim.
		_angle = Vector3.Angle(Vector3.up, aim);

		AnimationState lookState = bodyAnim[_lookAnim];

		float normAngle = _angle / 180;

		if (bodyAnim.IsPlaying(_introAnim))
			{
			lookState.normalizedTime = normAngle;
			}
		else
			{
			if (!bodyAnim.IsPlaying(_lookAnim))
				bodyAnim.Play(_lookAnim);

			// The look clip runs at speed 10 or -10 toward normAngle and stops within 0.05: at
			// time 0.3 with normAngle 0.5 it plays forward.
			if (Mathf.Abs(normAngle - lookState.normalizedTime) < 0.05f)
				lookState.speed = 0;
			else if (normAngle > lookState.normalizedTime)
				lookState.speed = 10;
			else
				lookState.speed = -10;
			}
		}

	void LateUpdate()
		{
		_currentWeapon.UpdateWeapon();

		_arms.UpdateArms();

		// A facing change since last frame makes the neck turn instantly instead of easing.
		LookAtTarget(flipped != _lastFlipped);

		_lastFlipped = flipped;
		}

	public override void OnDeserialized()
		{
		base.OnDeserialized();
		position = transform.position;
		}

	public override void OnPlay()
		{
		_weapons = LevelManager.CreateWeapons(_transform, this);

		if (_transform.position.x > 0)
			ReticleController.SetReticlePosition(centralPoint.position - Vector3.right * 10);
		else
			ReticleController.SetReticlePosition(centralPoint.position + Vector3.right * 10);

		string weaponName = LevelManager.nextShot.weapons[playerID].name;

		_introAnim = weaponName + "_Intro";
		if (!bodyAnim[_introAnim])
			_introAnim = "intro";

		_lookAnim = weaponName + "_Look";
		if (!bodyAnim[_lookAnim])
			_lookAnim = "look";

		// Runs the look setup once, then parks the look pose at mid-clip, which is the level aim.
		Update();
		bodyAnim[_lookAnim].normalizedTime = 0.5f;

		StartCoroutine(EquipNextWeapon());

		// Fire clips go on layer 10 as additive so they play over the look pose; a clip named fire
		// must exist.
		foreach (string key in _weapons.Keys)
			{
			string fireAnim = key + "_Fire";
			if (bodyAnim[fireAnim])
				{
				bodyAnim[fireAnim].layer = 10;
				bodyAnim[fireAnim].blendMode = AnimationBlendMode.Additive;
				}
			}

		bodyAnim["fire"].layer = 10;
		bodyAnim["fire"].blendMode = AnimationBlendMode.Additive;
		}

	public void StopIntro()
		{
		if (bodyAnim.IsPlaying(_introAnim))
			{
			bodyAnim[_introAnim].normalizedTime = 1;
			}

		if (_holstering)
			{
			_holstering = false;
			// Stopping all coroutines cancels the holster wait, so the swap EquipNextWeapon would
			// have finished is done here at once.
			StopAllCoroutines();

			_currentWeapon.gameObject.SetActive(false);

			SwitchToNextWeapon();
			_currentWeapon.PositionWeapon(ReticleController.instance.reticle.position);
			_currentWeapon.Draw();
			_currentWeapon.DrawImmediate();
			}
		}

	/// <summary>
	/// StartCoroutine runs this up to its first yield at once, so with no weapon equipped the
	/// switch and draw happen inside OnPlay.
	/// </summary>
	IEnumerator EquipNextWeapon()
		{
		if (LevelManager.nextShot == null)
			yield break;

		if (_currentWeapon != null)
			{
			if (_currentWeapon.overrideFollowingWeapons)
				yield break;

			if (_currentWeapon.name == LevelManager.nextShot.weapons[playerID].name)
				{
				_currentWeapon.Reload();
				yield break;
				}
			else
				{
				_holstering = true;
				yield return new WaitForSeconds(_currentWeapon.Holster());
				_holstering = false;
				}

			_currentWeapon.gameObject.SetActive(false);
			}

		SwitchToNextWeapon();

		_currentWeapon.PositionWeapon(ReticleController.instance.reticle.position);
		_currentWeapon.Draw();

		_introAnim = _currentWeapon.name + "_Intro";
		if (!bodyAnim[_introAnim])
			_introAnim = "intro";

		bodyAnim[_introAnim].layer = 10;
		bodyAnim[_introAnim].blendMode = AnimationBlendMode.Additive;

		bodyAnim.Play(_introAnim);
		}

	void SwitchToNextWeapon()
		{
		// Throws if LevelManager created no weapon under the next shot's name.
		_currentWeapon = _weapons[LevelManager.nextShot.weapons[playerID].name];
		_currentWeapon.gameObject.SetActive(true);

		PlayerArms targetArms = _currentWeapon.twoHanded ? twoHandedArms : oneHandedArms;

		if (targetArms != _arms)
			{
			if (_arms)
				_arms.gameObject.SetActive(false);
			_arms = targetArms;
			_arms.gameObject.SetActive(true);
			}

		_arms.leftArmLocator = _currentWeapon.leftHand;
		_arms.rightArmLocator = _currentWeapon.rightHand;

		ReticleController.activeWeapon = _currentWeapon;

		_lookAnim = _currentWeapon.name + "_Look";
		if (!bodyAnim[_lookAnim])
			_lookAnim = "look";
		}

	void CheckLookDirection(Vector3 aimDirection)
		{
		// Flips the right axis to the opposite world direction whenever the aim leans past 0.1
		// along it, so right ends up pointing away from the target.
		float d = Vector3.Dot(aimDirection, _transform.right);
		if (d > 0.1f)
			{
			if (_transform.right == Vector3.left)
				_transform.right = Vector3.right;
			else
				_transform.right = Vector3.left;
			}
		}

	public void Fire()
		{
		string fireAnim = _currentWeapon.name + "_Fire";
		if (bodyAnim[fireAnim])
			bodyAnim.Play(fireAnim);
		else
			bodyAnim.Play("fire");

		StartCoroutine(EquipNextWeapon());
		}

	public void RefillAmmo()
		{
		StartCoroutine(EquipNextWeapon());
		}
	
	void LookAtTarget(bool instant=false)
		{
		if (bodyAnim.isPlaying)
			return;

		Vector3 up = (ReticleController.instance.reticle.position - neck.position).normalized;
		if (!instant)
			up = Vector3.RotateTowards(_prevUp, up, 270 * Mathf.Deg2Rad * Time.deltaTime, 1);
		_prevUp = up;

		Vector3 fwd = -_transform.forward;
		if (xLookNeck)
			{
			up = VectorUtils.PerpXY(up);
			fwd = _transform.forward;
			if (fwd.z > 0)
				up = -up;
			}
		
		neck.LookAt(neck.position + fwd, up);
		}
	}
