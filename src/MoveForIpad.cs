/*
 * Sets the world position to iPadPosition on wake when the screen aspect is about 4:3, such as
 * 1024×768.
 */
using UnityEngine;

public class MoveForIpad : MonoBehaviour {

    public Vector3 iPadPosition;

    void Awake()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        
        if (Mathf.Approximately(aspect, 4.0f / 3.0f))
        {
            transform.position = iPadPosition;
        }
    }
}
