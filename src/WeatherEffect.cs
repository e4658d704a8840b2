/*
 * Base for weather effects: subclasses supply a lighting coroutine, and SimulateLighting starts it
 * on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class WeatherEffect : MonoBehaviour {
	public Texture2D weatherTexture;
	public Vector2 scrollRate;
	public Vector2 scale;
	public Vector3 simulatedLightingAngle;

	protected abstract IEnumerator DoSimulateLighting();

	public void SimulateLighting() {
		// Each call starts another loop, and all of them write the same global shader vector.
		StartCoroutine( DoSimulateLighting() );
	}
}
