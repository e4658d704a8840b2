/*
 * Extends the point light with a realtime material and optional flicker or strobe animation, all
 * saved with the level. After loading, the base light material is built, a mask is written to it,
 * and one of four realtime shaders is chosen from the expensive and dusty flags. Start waits a
 * frame, swaps the renderer to the realtime material, and starts the animation that matches
 * flickerMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pointlight_Dynamic : Pointlight {
    public const string idFlickerMode = "fMode";
    public const string idDusty = "dusty";
    public const string idExpensive = "exp";

    public FlickerMode flickerMode;
    public bool dusty;
    public bool expensive;

    public Shader realtimeShader;
    public Shader realtimeShaderDusty;
    public Shader realtimeShaderTransparent;
    public Shader realtimeShaderDustyTransparent;

    Material _realtimeMaterial;
    bool _initialized;

    public override Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> dataDict = base.GetSaveData();

		dataDict.Add( idFlickerMode, (int) flickerMode );
        // Booleans are stored as 1 or 0 and read back through GetBool.
        dataDict.Add( idDusty, dusty ? 1 : 0 );
        dataDict.Add( idExpensive, expensive ? 1 : 0);

		return dataDict;
	}


	public override void SetData( Dictionary<string, object> h ) {
		base.SetData( h );

		// flickerMode is saved as its integer value, so reordering the enum changes how saved
		// lights load.
		this.flickerMode = (FlickerMode) GetInt( h, idFlickerMode );
        this.dusty = LevelSaveable.GetBool( h, Pointlight_Dynamic.idDusty );
        this.expensive = LevelSaveable.GetBool( h, Pointlight_Dynamic.idExpensive );
    }

    public override void OnDeserialized() {
        base.OnDeserialized();

        // The mask goes onto the base material, which Start later replaces. Expensive lights
        // select the second channel, all others the first.
        if( expensive ) {
            lightRenderer.sharedMaterial.SetVector("_lightMask", new Vector4( 0, 1, 0, 0));
        }else {
            lightRenderer.sharedMaterial.SetVector("_lightMask", new Vector4( 1, 0, 0, 0));
        }

        // Expensive lights use the transparent variants; dusty picks the dusty shader of each
        // pair.
        if(expensive) {
            if(dusty) {
                _realtimeMaterial = new Material( realtimeShaderDustyTransparent );
            }else {
                _realtimeMaterial = new Material( realtimeShaderTransparent );
            }
        }else {
            if(dusty) {
                _realtimeMaterial = new Material( realtimeShaderDusty );
            }else {
                _realtimeMaterial = new Material( realtimeShader );
            }
        }

        _realtimeMaterial.SetColor( "_lightColor", color );
        // Depth comes from the transformed light position computed by the base class.
        _realtimeMaterial.SetFloat( "_lightDepth", _lightPosition.z );
    }

    IEnumerator Start() {
        // The swap needs _realtimeMaterial built by OnDeserialized, and waiting one frame delays
        // it past the first frame.
        yield return 0;

        lightRenderer.sharedMaterial = _realtimeMaterial;

        // Any other mode leaves the realtime color as it was set on load.
        if(flickerMode == FlickerMode.FLICKER) {
            StartCoroutine( Flicker() );
        }

        if(flickerMode == FlickerMode.STROBE) {
            StartCoroutine( Strobe() );
        }
        
    }


    IEnumerator Flicker() {
        while(true) {
            // Each step picks a random brightness from off to full and holds it for 0.05 to 0.15
            // seconds.
            Color c = color * Random.Range( 0f, 1f );
            _realtimeMaterial.SetColor( "_lightColor", c );
            SetObjectColors( c );
            yield return new WaitForSeconds( Random.Range( 0.05f, 0.15f ));
        }
    }

    IEnumerator Strobe() {
        float percent = Random.Range( 0f, 1f );
        float speed = 1f;
        Color c = color * percent;
        _realtimeMaterial.SetColor( "_lightColor", c );
        SetObjectColors( c );
        while(true) {
            yield return 0;
            // Brightness ramps at one unit per second and bounces at the ends. From 0.98, a 0.05
            // step gives 1.03, which is clamped to 1 with the speed reversed, so a full
            // dark-to-full-to-dark cycle takes about two seconds.
            percent += speed * Time.deltaTime;

            if(percent > 1f || percent < 0f) {
                percent = Mathf.Clamp(percent, 0f, 1f);  // Makes sure we don't go outside of 0-1 range
                speed = -speed;
            }

            c = color * percent;
            _realtimeMaterial.SetColor( "_lightColor", c );
            SetObjectColors( c );
        }
    }

}
