/*
 * Turns raw mouse or controller fire input into OnPress and OnClick messages on its own object.
 * Update tracks when a press starts and ends. CheckOverButton decides whether the pointer is on
 * this button and not covered by anything closer.
 */
using UnityEngine;

public class ButtonMessages : MonoBehaviour {
	public Vector2 bounds;
	
	private bool _pressed;
	private bool _hovered;
	
	/// <summary>
	/// With no collider present, one is added with its size taken from bounds and a fixed 0.2
	/// depth, so the raycasts below have a target.
	/// </summary>
	void Start() {
		if(collider == null) {
			BoxCollider bc = gameObject.AddComponent<BoxCollider>();
			bc.extents = new Vector3( bounds.x, bounds.y, 0.2f );
		}
	}
	
	
	void Update() {
		
		bool pressed;
		// The controller path is used only when no finger is touching; touch input falls back to
		// the mouse button.
		if( InputManager.usingController && Input.touchCount == 0 ) {
			CommandState state = InputManager.GetCommandState( Command.FIRE );
			pressed = state == CommandState.STARTED || state == CommandState.HELD;
		}else {
			pressed = Input.GetMouseButton(0);
		}
		
		
		// Input
		if(pressed) {
			// A press that starts off the button is ignored, even if the pointer later moves onto
			// it.
			if(!_pressed && CheckOverButton()) {
				_pressed = true;
				SendMessage( "OnPress", true, SendMessageOptions.DontRequireReceiver );
			}
		}else {
			if(_pressed) {
				// Release always sends OnPress false, but sends OnClick only if the pointer is
				// still over the button.
				if(CheckOverButton()) SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver );
				SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
				_pressed = false;
			}
		}
	}
	
	
	private bool CheckOverButton() {
		Ray clickRay;
		if( InputManager.usingController && Input.touchCount == 0 ) {
			clickRay = InputManager.inputCamera.ViewportPointToRay(InputManager.controllerPosition);
		}else {
			clickRay = InputManager.inputCamera.ScreenPointToRay( Input.mousePosition );
		}
				
		RaycastHit hit;
		if(!collider.Raycast( clickRay, out hit, 100000000f )) return false;

		// Any collider hit just short of this one means something is in front, so the button
		// counts as covered.
		if(Physics.Raycast( clickRay, hit.distance - 0.01f)) return false;
		
		return true;
	}
}
