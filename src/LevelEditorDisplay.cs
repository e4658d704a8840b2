/*
 * Holds editor display settings: active flag, grid visibility, snapping and spacing.
 */
using UnityEngine;

public class LevelEditorDisplay : MonoBehaviour 
{
    public bool displayActive;
    public bool showGrid;
    public bool gridSnapping;
    public float gridSpacing = 1;
}
