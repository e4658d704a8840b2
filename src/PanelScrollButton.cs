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
        // Mended gap: nothing read the controller's scroll commands; the shoulder button on this
        // arrow's side holds the arrow down while it is on screen.
        CommandState c = InputManager.GetCommandState(scrollSpeed < 0f ? Command.SCROLLLEFT : Command.SCROLLRIGHT);
        Vector3 v = Camera.main.WorldToViewportPoint(transform.position);
        if (c != CommandState.NONE && v.x > 0f && v.x < 1f && v.y > 0f && v.y < 1f)
            _pressed = c != CommandState.ENDED;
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
