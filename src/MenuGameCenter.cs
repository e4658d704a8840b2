using UnityEngine;

/// <summary>
/// Turns its own object off whenever it is enabled, so it never stays visible.
/// </summary>
public class MenuGameCenter : MonoBehaviour
{

    // Use this for initialization
    void OnEnable()
    {
        gameObject.SetActive(false);
    }
}
