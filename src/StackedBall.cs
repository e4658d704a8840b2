/*
 * Forwards each collision's first contact point and full impact force to its BallStack.
 */
using UnityEngine;

public class StackedBall : MonoBehaviour {
	public BallStack	stack;

	void OnCollisionEnter(Collision c) {
		stack.Break(c.contacts[0].point, c.impactForceSum);
	}
}
