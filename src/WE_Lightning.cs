/*
 * Flashes the background light. After waiting lightningDelay, it steps the w of _bg_Light_Values
 * through 1, 0.5, 1, 1, 0.5 and 1, ends at 0, and then repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WE_Lightning : WeatherEffect {
    public float lightningDelay;

    protected override IEnumerator DoSimulateLighting() {
        while(true) {
            yield return new WaitForSeconds( lightningDelay );

            // The flash holds add up to 0.4 seconds, so one cycle lasts lightningDelay plus 0.4.
            // Between flashes the light stays at 0.
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 1) );
            yield return new WaitForSeconds( 0.05f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 0.5f) );
            yield return new WaitForSeconds( 0.1f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 1) );
            yield return new WaitForSeconds( 0.05f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 1) );
            yield return new WaitForSeconds( 0.05f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 0.5f) );
            yield return new WaitForSeconds( 0.1f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 1) );
            yield return new WaitForSeconds( 0.05f );
            Shader.SetGlobalVector( "_bg_Light_Values", new Vector4(1, 1, 1, 0) );
            
        }

        
    }
}
