/*
 * Full-screen colour fade drawn on a quad placed just beyond the camera's near clip plane.
 * Initialize must run before StartTransition or StopTransitions, because both use the plane and
 * material it creates. Each start shows the plane and runs a coroutine that blends the material's
 * _Color from start to end over real time. After the fade it either keeps the end colour on screen
 * or hides the plane once a hold time passes. OnDestroy frees the material and plane that
 * Initialize made.
 */
using UnityEngine;
using System.Collections;

public class TransitionEffect : MonoBehaviour 
{
    private Material _transitionMaterial;
    private GameObject _transitionPlane;
    
    private void OnDestroy()
    {
        // The material was made with new, so destroying this component does not free it; it is
        // destroyed here explicitly.
        if(_transitionMaterial != null)
        {
            Destroy(_transitionMaterial);
            _transitionMaterial = null;
        }
        
        if(_transitionPlane != null)
        {
            Destroy(_transitionPlane);
            _transitionPlane = null;
        }
    }
    
    //call this to prep the effect for use, passing in the shader it will use
    //you can pass in an offset to push the plane into the camera
    public void Initialize(Shader transitionShader, float offset = 0.01f)
    {
        _transitionMaterial = new Material(transitionShader);
        
        _transitionPlane = new GameObject("_transitionPlane");
        Transform transitionTransform = _transitionPlane.transform;
        // Parenting to this object keeps the quad fixed in view as the camera moves, and the
        // vertices below are stored in this local space.
        transitionTransform.parent = this.transform;
        transitionTransform.localPosition = Vector3.zero;
        MeshRenderer renderer = _transitionPlane.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = _transitionMaterial;
        
        // Reads the Camera component on this same object, so the script must sit on a camera.
        Camera cam = camera;
        
        Mesh screenMesh = new Mesh();
        // Each corner is a viewport corner at depth near plane plus offset, converted into the
        // plane's local space. With a near plane of 0.3 and the default offset, the quad sits 0.31
        // units in front of the camera.
        screenMesh.vertices = new Vector3[]
        {
            transitionTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(0, 1, cam.nearClipPlane + offset))), //top left
            transitionTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1, 1, cam.nearClipPlane + offset))), //top right
            transitionTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane + offset))), //bottom left
            transitionTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1, 0, cam.nearClipPlane + offset))) //bottom right
        };
        
        // Two triangles share the edge from vertex 1 to vertex 2. Both wind clockwise as seen from
        // the camera, so the face points toward it.
        screenMesh.triangles = new int[]
        {
            0, 1, 2,
            2, 1, 3
        };
        
        // The vertices are set by hand, so the bounds are recomputed for culling to use.
        screenMesh.RecalculateBounds();
        
        MeshFilter filter = _transitionPlane.AddComponent<MeshFilter>();
        filter.sharedMesh = screenMesh;
        
        // The plane starts hidden, and StartTransition shows it.
        _transitionPlane.SetActive(false);
        _transitionPlane.layer = gameObject.layer;
    }
    
    //starts the transition effect with some number of options
    
    //one wherein we hold the transitioned state
    public void StartTransition(Color start, Color end, float duration, bool hold)
    {
        // With hold set to true, the end colour stays on screen until StopTransitions is called.
        _transitionPlane.SetActive(true);
        StartCoroutine(DoTransition(start, end, duration, 0, hold));
    }
    
    //one where we state the amount of time to hold the end color before hiding the plane
    public void StartTransition(Color start, Color end, float duration, float holdTime = 0)
    {
        // With the default holdTime of 0, the plane hides in the same frame the fade ends.
        _transitionPlane.SetActive(true);
        StartCoroutine(DoTransition(start, end, duration, holdTime, false));
    }
    
    public void StopTransitions()
    {
        // This stops every coroutine on this component, not only the fades, then hides the plane
        // without resetting its colour.
        StopAllCoroutines();
        _transitionPlane.SetActive(false);
    }
    
    private IEnumerator DoTransition(Color start, Color end, float duration, float holdTime, bool hold = false)
    {
        // Real time is used, so the fade keeps its pace when Time.timeScale is 0.
        float time = Time.realtimeSinceStartup + duration;
        
        _transitionMaterial.SetColor("_Color", start);
        // A duration of 0 skips this loop entirely, so the division below never sees zero.
        while(Time.realtimeSinceStartup < time)
        {
            // t rises from 0 to 1. For example, a duration of 2 with 0.5 seconds left gives 1 -
            // 0.25 = 0.75.
            float t = 1.0f - ((time - Time.realtimeSinceStartup) / duration);
            _transitionMaterial.SetColor("_Color", Color.Lerp(start, end, t));
            yield return 0;
        }
        
        // Sets the exact end colour, because the last loop frame usually stops short of t = 1.
        _transitionMaterial.SetColor("_Color", end);
        
        if(hold)
            yield break;
        
        time = Time.realtimeSinceStartup + holdTime;
        
        // yield return 0 waits one frame between checks.
        while(Time.realtimeSinceStartup < time)
            yield return 0;
        
        _transitionPlane.SetActive(false);
    }
}
