///////////////////////////////////////////////////
// ParallaxContainer2D.cs
// Controls behavior of the 2d parallax background
///////////////////////////////////////////////////
using UnityEngine;

/// <summary>
/// Shifts each child opposite the camera's offset from this container, scaled by the child's depth,
/// so nearer children move more when the container moves.
/// </summary>
public class ParallaxContainer2D : MonoBehaviour
{
    public UIRoot       root;
    public Camera       mainCamera;         // reference to the main camera
    public Transform[]  children;           // array of all children we want to position
    
    /// <summary>
    /// Local positions captured in Awake, one per child; each offset is applied to these, so shifts
    /// never accumulate.
    /// </summary>
    private Vector3[]   _targetPositions;   // antoher array of the same 
    private Vector3     _containerBounds;   // dimensions of the container area
    /// <summary>
    /// Near-plane distance in the camera parent's units, added to the camera's local z.
    /// </summary>
    private float       _camZOffset;        // distance from the camera to the far plane
    private Transform   _transform;         // the transform for this game object
    
    private Transform   _cameraTransform;   // the transform for the main camera
    private Vector3     _lastPosition;

    ///////////////
    // Monobehaviors
    ///////////////
    private void Awake()
    {
        CalculateContainerBounds();
        _transform          = transform;
        _cameraTransform    = mainCamera.transform;
        _targetPositions    = new Vector3[children.Length];
        for (int i = 0; i < children.Length; i++)
        {
            _targetPositions[i] = children[i].localPosition;
        }
    }
    
    private void Update()
    {
        // Only movement of this container triggers repositioning; the camera moving alone does
        // not.
        if (_transform.position == _lastPosition)
            return;
        _lastPosition = _transform.position;

        Vector3 cameraPosition  = _transform.InverseTransformPoint(_cameraTransform.position);
        cameraPosition.z        += _camZOffset;
        
        // Leaves children untouched once the camera sits more than half the container's width or
        // height from its center.
        if ((Mathf.Abs(cameraPosition.x * 2) > _containerBounds.x) || (Mathf.Abs(cameraPosition.y * 2) > _containerBounds.y))
        {
            return;
        }
        
        for (int i = 0; i < children.Length; i++)
        {
            PositionChild(i, cameraPosition);
        }
    }
    
    //////////////////////
    // Positioning helper
    //////////////////////
    private void PositionChild(int index, Vector3 cameraPos)
    {
        Transform child         = children[index];
        Vector3 targetPosition  = _targetPositions[index];

        // Depth fraction from camera to far plane: with bounds z 100 and a child 25 deeper than
        // the camera, ratio is 0.75, so a camera offset x of 40 moves the child by -30.
        float ratio             = (1.0f - (targetPosition.z - cameraPos.z) / _containerBounds.z);

        targetPosition.x        -= cameraPos.x * ratio;
        targetPosition.y        -= cameraPos.y * ratio;

        child.localPosition     = targetPosition;
    }
    
    private void CalculateContainerBounds()
    {
        if (mainCamera == null)
        {
            // Without a camera the bounds and z offset stay zero.
            return;
        }
        var aspect          = Camera.mainCamera.aspect;
        if(root)
        {
            // With a UIRoot, height comes from its manualHeight times the orthographic size, and
            // width from that times the aspect.
            _containerBounds.x  = root.manualHeight * aspect * Camera.mainCamera.orthographicSize;
            _containerBounds.y  = root.manualHeight * Camera.mainCamera.orthographicSize;
        }
        else
        {
            _containerBounds.x  = mainCamera.orthographicSize * 2 * aspect;
            _containerBounds.y  = mainCamera.orthographicSize * 2;
        }
        // Dividing by the parent's z scale converts clip distances into the parent's local units;
        // the camera must have a parent.
        var parentScaleZ    = mainCamera.transform.parent.localScale.z;
        _containerBounds.z  = (mainCamera.farClipPlane - mainCamera.nearClipPlane) / parentScaleZ;
        _camZOffset         = mainCamera.nearClipPlane / parentScaleZ;
    }
}
