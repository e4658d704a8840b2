/*
 * A saveable point light that stores its radius and color and, after loading, builds a fresh
 * material from them for its light renderer. The light quad is turned to face the main camera and
 * scaled by radius. Its world position is carried into background UV space through LightingManager
 * so the shader can light the background. The same color is pushed to any extra colored renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pointlight : LevelSaveable {
    public Shader shader;
    
    public Transform lightTransform;
    public Transform bloomTransform;       // Optional bloom transform
    public Renderer lightRenderer;
    public Renderer[] coloredObjects;       // Optional list of other objects to change color
    
    public float radius;
    public Color color;
    public bool shaded;

	protected const string idLightRadius = "sLightRadius";
	protected const string idLightColor = "sLightColor";

    protected Vector4 _lightPosition;


    /// <summary>
    /// Each call creates a new Material and assigns it as the shared material. The position goes
    /// through backgroundUVMatrix, then is scaled per axis by distanceScale. The radius is divided
    /// by distanceConst, so radius 4 with constant 2 gives 2.
    /// </summary>
    void SetMaterialAttributes() {
        if(!lightRenderer) return;
        lightRenderer.enabled = true;
        
        lightTransform.forward = Camera.mainCamera.transform.forward;
        if(bloomTransform) {
            bloomTransform.forward = Camera.mainCamera.transform.forward;
            // Once the bloom faces the camera, it is pushed a quarter unit back along its own back
            // direction.
            bloomTransform.Translate(Vector3.back * 0.25f);
        }
        color.a = 0f;  // Temporary? fix for bloom
        // Setting alpha writes the color field itself, so any save taken after loading stores a
        // zero alpha.
        lightTransform.localScale = Vector3.one * this.radius;
        _lightPosition = new Vector4( lightTransform.position.x, lightTransform.position.y, lightTransform.position.z, 1 );
        _lightPosition = LightingManager.backgroundUVMatrix.MultiplyPoint( _lightPosition );
        _lightPosition = VectorUtils.Multiply( LightingManager.distanceScale, _lightPosition );
        
        float actualRadius = radius / LightingManager.distanceConst;
        
        Material material = new Material( shader );
        material.SetVector( "_lightPosition", _lightPosition );
        material.SetFloat( "_lightRadius", actualRadius );
        lightRenderer.sharedMaterial = material;

        lightRenderer.sharedMaterial.SetColor( "_lightColor", color );
        SetObjectColors( color );

        
    }


	public override Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> dataDict = base.GetSaveData();

		dataDict.Add( idLightRadius, radius );
		dataDict.Add( idLightColor, SerializeColor(color) );

		return dataDict;
	}


	public override void SetData( Dictionary<string, object> h ) {
		base.SetData( h );

		this.radius = GetFloat( h, idLightRadius );
        this.color = DeserializeColor( h[ idLightColor ].ToString() );

        
    }
    

    public override void OnDeserialized() {
        base.OnDeserialized();

        // Relies on radius and color already being set by SetData.
        SetMaterialAttributes();
        
    }

    protected void SetObjectColors( Color c ) {
        for( int i = 0; i < coloredObjects.Length; i++ ) {
            coloredObjects[i].material.SetColor( "_Color", c );
        }
    }
}
