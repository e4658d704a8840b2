/*
 * When a current level is set, shows that level's name as a text label near the top-left of the
 * screen.
 */
using UnityEngine;

public class ShowCurrentLevel : MonoBehaviour
{

    void Awake()
    {
        if (StaticData.currentLevelSet == false)
            return;
        GameObject g = new GameObject("_txDebug", typeof(GUIText));
        g.transform.position = Vector3.zero;
        g.guiText.text = StaticData.currentLevelName;
        g.guiText.pixelOffset = new Vector2(5, Screen.height - 25);
    }
}
