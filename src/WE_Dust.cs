/*
 * Drives the background light level as a glow that sweeps between minGlow and maxGlow at fadeRate
 * per second, with random noise added. The noise offset is drawn up to noise either way and held
 * for noiseRate seconds. The result is written every frame into the w of _bg_Light_Values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WE_Dust : WeatherEffect {
    public float maxGlow;
    public float minGlow;
    public float fadeRate;
    public float noise;
    public float noiseRate;

    protected override IEnumerator DoSimulateLighting() {
        float glow = minGlow;
        float adjustedGlow = glow;
        float nextNoiseTime = Time.time;
        while(true) {
            // For example, minGlow 0.2, maxGlow 0.6 and fadeRate 0.1 take four seconds per sweep.
            glow += fadeRate * Time.deltaTime;

            if(glow > maxGlow || glow < minGlow) {
                // The sign follows the bound passed, so a glow held outside still turns back.
                fadeRate = glow > maxGlow ? -Mathf.Abs(fadeRate) : Mathf.Abs(fadeRate);
            }

            if(Time.time > nextNoiseTime) {
                adjustedGlow = glow + Random.Range(-noise, noise);
                nextNoiseTime = Time.time + noiseRate;
            }

            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, adjustedGlow) );
            yield return 0;
        }
    }
}
