using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fog glow ramps back and forth between minGlow and maxGlow each frame.
/// </summary>
public class WE_Fog : WeatherEffect {
    public float maxGlow;
    public float minGlow;
    public float fadeRate;

    protected override IEnumerator DoSimulateLighting() {
        float glow = minGlow;
        while(true) {
            glow += fadeRate * Time.deltaTime;

            // Without clamping, glow can pass a bound by up to one frame's fadeRate step.
            if(glow > maxGlow || glow < minGlow) {
                // The sign follows the bound passed, so a glow held outside still turns back.
                fadeRate = glow > maxGlow ? -Mathf.Abs(fadeRate) : Mathf.Abs(fadeRate);
            }

            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, glow) );
            yield return 0;
        }
    }
}
