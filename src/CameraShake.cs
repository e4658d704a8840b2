using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {
    private static CameraShake instance = null;
    private Transform cameraTransform;
    public float shakeTime = 0.5f;
    public float shakeAmount = 0.2f;
    /// <summary>
    /// timer is static, so every instance shares one shake state.
    /// </summary>
    private static float timer;

    void Awake() {
        if (!instance)
            instance = this;
        timer = 0;
    }

    /// <summary>
    /// Trigger screen shaking.
    /// 
    /// Stops current shaking and starts a new one if already shaking.
    /// </summary>
    public static void Shake() {
        if (instance != null)
            if (timer > 0) {
                // An ongoing shake only has its timer restarted, so a second coroutine is never
                // started.
                timer = instance.shakeTime;
            }
            else {
                timer = instance.shakeTime;
                instance.StartCoroutine(instance.DoShake());
            }
    }

    /// <summary>
    /// Stop the screen shaking; the camera returns to where it was before shaking.
    /// </summary>
    public static void Stop() {
        if (timer <= 0)
            return;

        timer = 0;
    }

    /// <summary>
    /// Applies a small amount of random noise to the camera to make it look like it's shaking. 
    /// </summary>
    /// <returns> null until it has finished its routine. </returns>
    private IEnumerator DoShake() {
        cameraTransform = Camera.main.transform;

        Vector3 shakeOffset = Vector3.zero;
        // The start position is captured when shaking begins; moving the camera while it shakes is
        // overwritten.
        Vector3 startPos = cameraTransform.localPosition; // save the current position of the camera.  Don't want to shake around the camera's current position!
        while (timer > 0) {
            // While paused, the camera is held still and the timer does not advance.
            if (Time.timeScale > 0) {
                shakeOffset = Random.insideUnitCircle * shakeAmount;
                timer -= Time.deltaTime;
                cameraTransform.localPosition = startPos + shakeOffset;
            }
            else {
                cameraTransform.localPosition = startPos;
            }
            yield return 0;
        }
        cameraTransform.localPosition = startPos; // clear out the offset
    }
}
