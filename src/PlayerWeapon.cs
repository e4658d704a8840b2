/*
 * Player-side weapon that forwards each shot to its PlayerCharacter, which plays the fire
 * animation and queues the next weapon. For one-handed weapons it places the rightHand transform
 * by aim angle, easing in and out of the draw animation.
 */
using UnityEngine;

public class PlayerWeapon : Weapon
	{
	public Transform leftHand;
	public Transform rightHand;
	public Vector2 rightHandUpperOffset;
	public Vector2 rightHandLowerOffset;
	public bool twoHanded;
	public bool overrideFollowingWeapons;

	PlayerCharacter _player;

	Vector3 _rightHandStartPosition;
	Matrix4x4 _startTransform;
	
	public void Initialize(Transform parent, PlayerCharacter player)
		{
		base.Initialize(parent);

		_player = player;

		// Kept relative to the parent, with weaponControl's starting pose inverted so grip
		// positions can be re-expressed against its current pose.
		_rightHandStartPosition = _parentTransform.InverseTransformPoint(rightHand.position);
		_startTransform = Matrix4x4.TRS(weaponControl.localPosition, weaponControl.localRotation, Vector3.one);
		_startTransform = _startTransform.inverse;
		}

	public override void OnFired()
		{
		_player.Fire();
		}

	public override void DrawImmediate()
		{
		base.DrawImmediate();

		_player.StopIntro();
		}

	public override void UpdateWeapon()
		{
		if (!CanFire)
			{
			PositionOffHand();
			return;
			}

		base.UpdateWeapon();
		}

	public override void PositionWeapon(Vector3 lookAt)
		{
		base.PositionWeapon(lookAt);
		PositionOffHand();
		}

	void PositionOffHand()
		{
		if (twoHanded)
			return;

		Vector3 pos;

		// The offset grows away from a level aim: 45 degrees uses half the upper offset, 90 none
		// and 180 the full lower offset.
		if (_angle < 90)
			{
			float scale = (90 - _angle) / 90;
			pos = new Vector3(rightHandUpperOffset.x * scale, rightHandUpperOffset.y * scale, 0);
			}
		else
			{
			float scale = (_angle - 90) / 90;
			pos = new Vector3(rightHandLowerOffset.x * scale, rightHandLowerOffset.y * scale, 0);
			}

		Vector3 targetLocalPos = _rightHandStartPosition + pos;

		//transition out of draw anim
		if (anims.IsPlaying("draw"))
			{
			Vector3 worldDrawPos = _parentTransform.InverseTransformPoint(rightHand.position);
			worldDrawPos = _startTransform.MultiplyPoint3x4(worldDrawPos);
			worldDrawPos = weaponControl.TransformPoint(worldDrawPos);

			// lerpT is 1 at the draw's start and end and 0 halfway, e.g. 0.5 at time 0.25, so
			// mid-draw the hand follows the animated grip.
			float lerpT = Mathf.Abs((anims["draw"].normalizedTime - 0.5f) * 2);

			targetLocalPos = Vector3.Lerp(_parentTransform.InverseTransformPoint(worldDrawPos), targetLocalPos, lerpT);
			}


		rightHand.position = _parentTransform.TransformPoint(targetLocalPos);
		
		}

	}
