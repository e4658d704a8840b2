///////////////////////////////////////////////////
// PanelScrollButton.cs
// Controls the scroll bar on the level select
// screen if the player wants to use it, but only
// the screen buttons
///////////////////////////////////////////////////
using UnityEngine;

public class PanelScrollButton : MonoBehaviour
{
    public UIScrollBar  scroll;
    protected bool      _pressed;
    public float        scrollSpeed     = 1.0f;
    
    private void Update()
    {
        if (!_pressed)
            return;
        // Moves scrollSpeed per second while held. A negative speed scrolls the other way.
        scroll.scrollValue  += (scrollSpeed * Time.deltaTime);
    }
    
    private void OnPress(bool pressed)
    {
        _pressed    = pressed;
    }

    private void OnClick()
    {
        // Also cleared on click so that the scroll stops.
        _pressed    = false;
    }
}
