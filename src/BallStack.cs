/*
 * Keeps a stack of balls kinematic until something enters its trigger, then hands every ball to
 * physics and destroys the stack object. The trigger box is added one frame after play, and only
 * when the stack has a Rigidbody. Its center and size come from bounds.
 */
using UnityEngine;
using System.Collections;

public class BallStack : LevelSaveable {
    public StackedBall[] balls;
    public Bounds bounds;

    private void Awake() {
        for (int i = 0; i < balls.Length; i++) {
            balls[i].rigidbody.isKinematic = true;
        }
    }

    private void OnTriggerEnter(Collider other) {
        Break(other.ClosestPointOnBounds(transform.position), Vector3.zero);
    }

    public override void OnPlay() {
        base.OnPlay();
        StartCoroutine(LateRigidbodyCheck());
    }

    /// <summary>
    /// Balls are unparented before the stack is destroyed, so they outlive it. Destroy on balls[i]
    /// removes only the StackedBall component, not the ball.
    /// </summary>
    public void Break(Vector3 point, Vector3 force) {
        for (int i = 0; i < balls.Length; i++) {
            if (!balls[i]) continue;
            balls[i].rigidbody.isKinematic = false;
            balls[i].rigidbody.AddForceAtPosition(force, point, ForceMode.Impulse);
            balls[i].transform.parent = null;
            Destroy(balls[i]);
        }
        Destroy(gameObject);
    }

    protected IEnumerator LateRigidbodyCheck() {
        yield return 0;
        if (rigidbody) {
            BoxCollider c = gameObject.AddComponent<BoxCollider>();
            c.center = bounds.center;
            c.size = bounds.size;
            c.isTrigger = true;
        }
    }
}
