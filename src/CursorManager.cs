/*
 * Drives world buttons from a controller cursor. Each frame it shows or hides the cursor buttons
 * to match controller use. It then raycasts from the click position against layer 29 only and
 * sends OnPress and OnClick to the collider under it. clickedCollider holds the currently pressed
 * collider between frames.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {
	public Camera mainCamera;
	public GameObject[] buttons;
	
	
	protected Collider clickedCollider;

	void Awake() {
		UpdateCursorVisibility();
	}

	void Update() {
		UpdateCursorVisibility();

		if( !InputManager.usingController ) return;

		CommandState state = InputManager.GetCommandState( Command.FIRE );

		if( state == CommandState.STARTED || state == CommandState.HELD ) {
			RaycastHit hit;
			if(Physics.Raycast( mainCamera.ScreenPointToRay( InputManager.clickPosition ), out hit, 100, 1 << 29 )) {
				// Sliding onto another collider while held releases the old one before pressing
				// the new one.
				if( clickedCollider != hit.collider ) {
					if( clickedCollider != null ) clickedCollider.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );

					clickedCollider = hit.collider;
					clickedCollider.SendMessage( "OnPress", true, SendMessageOptions.DontRequireReceiver );
				}
			}else {
				// Moving off every collider releases the pressed one without a click.
				if(clickedCollider != null) {
					clickedCollider.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
				}
				clickedCollider = null;
			}
		}

		if( state == CommandState.ENDED ) {
			if( clickedCollider != null ) {
				// OnPress false is sent before OnClick, the same order ButtonMessages uses.
				clickedCollider.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
				clickedCollider.SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver );
				clickedCollider = null;
			}
		}

	}


	protected void UpdateCursorVisibility() {
		bool visible = InputManager.usingController;
		// The first button serves as the state sample, so buttons must not be empty; objects are
		// toggled only when the state changes.
		if(buttons[0].activeInHierarchy == visible) return;

		for( int i = 0; i < buttons.Length; i++ ) {
			buttons[i].SetActive( visible );
		}

	}
}
