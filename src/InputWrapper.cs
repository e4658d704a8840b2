/*
 * Packs a touch or the left mouse button into one touch-like struct, computing movement against a
 * static last position shared by both paths. That position is reset to zero when a touch or click
 * ends.
 */
using UnityEngine;

public struct InputWrapper
{
	public int fingerId;
    public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int tapCount;
	public TouchPhase phase;
	public bool wasInput;
	
	private static Vector3 lastMousePosition = Vector3.zero;
	
	public static InputWrapper fromTouch(Touch touch)
    {
		InputWrapper touchData = new InputWrapper();
		
		touchData.phase = touch.phase;
		// Starting from the touch's own position makes the first delta zero; the delta is computed
		// here rather than taken from Touch.deltaPosition.
		if(touchData.phase == TouchPhase.Began)
			lastMousePosition = touch.position;
		
		touchData.fingerId = touch.fingerId;
		touchData.position = touch.position;
		touchData.deltaPosition = touch.position - (Vector2)lastMousePosition;
		
		touchData.deltaTime = touch.deltaTime;		
		
		
		if(touchData.phase == TouchPhase.Ended)
			lastMousePosition = Vector3.zero;
		else
			lastMousePosition = touch.position;
        
		touchData.wasInput = true;
		
        return touchData;
    }
	
	public static InputWrapper emptyTouch()
	{
		InputWrapper touchData = new InputWrapper();
		
		touchData.wasInput = false;
		
		return touchData;
	}
	
	public static InputWrapper fromMouse()
	{
		InputWrapper touchData = new InputWrapper();
		
		// mouse down?
		if(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			touchData.wasInput = true;
			
			// mouse states
			touchData.fingerId = 0;
			touchData.deltaPosition = (Input.mousePosition - lastMousePosition);
			if(Input.GetMouseButtonDown(0))
			{
				touchData.phase = TouchPhase.Began;
				lastMousePosition = Input.mousePosition;
				touchData.deltaPosition = Vector3.zero;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				touchData.phase = TouchPhase.Ended;
				lastMousePosition = Vector3.zero;
			}
			else
			{
				// Held frames report Moved even when the mouse has not moved.
				touchData.phase = TouchPhase.Moved;
				lastMousePosition = Input.mousePosition;
			}
			
			touchData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		else
			touchData.wasInput = false;
		
		return touchData;
	}
}
