/*
 * Each frame places two IK arm chains: shoulders snap to the body's shoulder transforms, each hand
 * solves toward its locator, and bend direction follows which way the character faces.
 * PlayerCharacter points the locators at the current weapon's grip transforms and calls
 * UpdateArms.
 */
using UnityEngine;

public class PlayerArms : MonoBehaviour
	{
	public IK3Point leftArm;
	public Transform leftArmLocator;
	public IK3Point rightArm;
	public Transform rightArmLocator;
	public Transform leftShoulder, rightShoulder;

	public bool lockLeftHand = true, lockRightHand = true;

	void Awake()
		{
		leftArm.Initialize();
		rightArm.Initialize();
		}

	public void UpdateArms()
		{
		if(transform.right == Vector3.right)
			{
			leftArm.bendMode = BendMode.POSITIVE;
			rightArm.bendMode = BendMode.POSITIVE;
			}
		else
			{
			leftArm.bendMode = BendMode.NEGATIVE;
			rightArm.bendMode = BendMode.NEGATIVE;
			}

		leftArm.topJoint.position = leftShoulder.position;
		rightArm.topJoint.position = rightShoulder.position;

		// The locator is first pulled into the hand's z plane; a locked hand then snaps to it, and
		// an unlocked one drags the locator along.
		Vector3 pos = leftArmLocator.position;
		pos.z = leftArm.endJoint.position.z;
		leftArmLocator.position = pos;

		leftArm.UpdateIK(pos);
		if (lockLeftHand)
			leftArm.endJoint.position = leftArmLocator.position;
		else
			leftArmLocator.position = leftArm.endJoint.position;

		pos = rightArmLocator.position;
		pos.z = rightArm.endJoint.position.z;
		rightArmLocator.position = pos;
		
		rightArm.UpdateIK(pos);
		if (lockRightHand)
			rightArm.endJoint.position = rightArmLocator.position;
		else
			rightArmLocator.position = rightArm.endJoint.position;
		}

	}
