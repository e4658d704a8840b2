/*
 * Raises this object's rigidbody angular speed cap to 20 when it wakes.
 */
using UnityEngine;

public class AngularVelocityAdjust : MonoBehaviour
{
	void Awake ()
	{
		rigidbody.maxAngularVelocity = 20f;
	}
}
