using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns at a random spot, flies along a fixed diagonal for a random time, then explodes and
/// destroys itself.
/// </summary>
public class AirstrikeBomb : MonoBehaviour {
    public ParticleSystem explosionEffect;
    public string sound;
    private static Vector2 _xLimits = new Vector2(-35,5);
    private static Vector2 _yLimits = new Vector2(12,15);
    private static Vector2 _zLimits = new Vector2(-1.75f, 20);
    private static Vector2 _durationLimits = new Vector2(0.5f, 2);
    private static Vector2 _speedLimits = new Vector2(15, 20);
    private static Vector2 _scaleLimits = new Vector2(0.25f, 1f);
    private static Vector3 _airstrikeDirection = new Vector3(0.7f, -0.7f, 0);

    private void Awake() {
        SFXManager.PlaySound(sound, 0, 0.25f, false);
        float depth;
        // randomly pick either to the back or the front of the level
        if (Random.Range(0, 2) == 1)
            depth = Random.Range(_zLimits.x, _zLimits.y);
        else
            depth = -2.1f;

        // assign a random position based on the limits set in the editor
        Vector3 position = new Vector3(Random.Range(_xLimits.x, _xLimits.y), Random.Range(_yLimits.x, _yLimits.y), depth);
        // percent is the current position in relation to it's limits which represent the distance.
        float percent = Mathf.Abs(_zLimits.y - position.z) / Mathf.Abs(_zLimits.y - _zLimits.x);
        // scale represents where the model should be; It's "nearness" to the camera.
        float scale = Mathf.Lerp(_scaleLimits.x, _scaleLimits.y, percent);
        // set the initial position and scale
        transform.position = position;
        transform.localScale = new Vector3(scale, scale, -scale); // scale is negative so that the texture isn't mirrored.

        // direction the plane is heading
        transform.up = _airstrikeDirection;
        // routine that steps down the plane until it reaches its duration.
        StartCoroutine(Drop(transform, Random.Range(_durationLimits.x, _durationLimits.y), Mathf.Lerp(_speedLimits.x, _speedLimits.y, percent)));
    }
    /// <summary>
    /// Moves the plane at a steady speed and direction. On final frame set up a ParticleEffect at the bombs location,
    /// create an explosion, and finally destroy the bomb.
    /// </summary>
    /// <param name="_transform"> Used for cacheing purposes; minor optimization.</param>
    /// <param name="duration"> Amount of time until activation.</param>
    /// <param name="speed"> How fast the bomb falls.</param>
    /// <returns> Time to wait before executing the next frame of work. </returns>
    private IEnumerator Drop(Transform _transform, float duration, float speed) {
        // The flight is timed with Time.time, so pausing with timeScale 0 also freezes its
        // progress.
        float target = Time.time + duration;
        while (Time.time < target) {
            _transform.position += _airstrikeDirection * speed * Time.deltaTime;
            yield return 0;
        }
        //Pull out the particle effect from it's hierarchy and reset it's position
        explosionEffect.transform.parent = null;
        explosionEffect.transform.rotation = Quaternion.identity;
        explosionEffect.transform.localScale = Vector3.one;
        explosionEffect.Play();

        Vector3 position = transform.position;
        // The explosion is placed at z = 0 whatever depth the bomb flew at.
        position.z = 0;
        Explosive.CreateExplosion(position, 5f, 2500f, false, 0);
        Destroy(gameObject);
    }
}
