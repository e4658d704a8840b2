/*
 * Gives a light shaft mesh its own material that carries the shaft's depth in the baked background
 * and its color, using LightingManager's static UV matrix and distance scale.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class Lightshaft : DirectionalMesh {
    public Shader realtimeShader;
    private Material _realtimeMaterial;

    void Awake() {
        _realtimeMaterial = new Material(realtimeShader);
    }

    public override void OnDeserialized() {
        base.OnDeserialized();
    }

    override protected IEnumerator Start() {
        Vector3 lightPosition = new Vector4(transform.position.x, transform.position.y, transform.position.z, 1);
        // The world position is projected into background UV space and combined with
        // distanceScale; these values are zero until LightingManager's Awake has run.
        lightPosition = LightingManager.backgroundUVMatrix.MultiplyPoint(lightPosition);
        lightPosition = VectorUtils.Multiply(LightingManager.distanceScale, lightPosition);
        _realtimeMaterial = new Material(realtimeShader);
        _realtimeMaterial.SetFloat("_lightDepth", lightPosition.z);
        _realtimeMaterial.SetColor("_lightColor", color);
        renderer.sharedMaterial = _realtimeMaterial;
        yield break;
    }
}
