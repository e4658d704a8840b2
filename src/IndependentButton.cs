using UnityEngine;

/// <summary>
/// Scales its own transform while pressed and sends clickMessage to clickTarget only when a press
/// is released while still over the button.
/// </summary>
public class IndependentButton : MonoBehaviour
{
	public Camera clickCamera;
	public Vector3 clickScale;
	public GameObject clickTarget;
	public string clickMessage;
	
	protected Transform _transform;
	protected Collider _collider;
	protected bool _pressed;
	protected int _animation;
	
	void Awake()
	{
		_transform = transform;
		_collider = collider;
	}
	
	void Update()
	{
		bool touching;
		// Controller fire state stands in for the mouse only when no finger is on the screen, so
		// any touch takes priority.
		if(InputManager.usingController && Input.touchCount == 0)
		{
			CommandState fire = InputManager.GetCommandState(Command.FIRE);
			touching = fire == CommandState.STARTED || fire == CommandState.HELD;
		}
		else
		{
			touching = Input.GetMouseButton(0) || Input.GetMouseButtonDown(0);
		}
		
		bool overButton = CheckOverButton();
		
		if(touching)
		{
			if(!_pressed && overButton)
			{
				_pressed = true;
				OnPress();
			}
			else if(!overButton && _pressed)
			{
				//Went from over, to outside, but still pressing down
				_pressed = false;
				OnPress(); //un-press
			}
		}
		else if(_pressed)
		{
			_pressed = false;
			if(overButton)
			{
				OnClick();
			}
			OnPress();
		}
	}
	
	bool CheckOverButton()
	{
		// We will also require that the 2D point is contained within the collider.
		if (!_collider)
			return false;
		
		Ray ray;
		if(InputManager.usingController && Input.touchCount == 0)
		{
			ray = clickCamera.ViewportPointToRay(InputManager.controllerPosition);
		}
		else
		{
			ray = clickCamera.ScreenPointToRay(Input.mousePosition);
		}
		
		// No collider - no hit.
		RaycastHit hit; //Dummy raycasthit to pass along.
		if(!_collider.Raycast(ray, out hit, 100000000f))
			return false;
		
		//Check to see if our button is blocked by other colliders
		if(Physics.Raycast(ray, hit.distance - 0.01f))
			return false; //something else is blocking the ray
		
		return true;
	}
	
	void OnPress()
	{
		// The running tween is stopped first so a quick press and release cannot leave two scale
		// tweens competing.
		GoKitLite.instance.stopTween(_animation);
		
		if(_pressed)
			_animation = GoKitLite.instance.scaleTo(_transform, 0.05f, clickScale, 0.0f, GoKitLiteEasing.Linear.EaseNone).getId();
		else
			_animation = GoKitLite.instance.scaleTo(_transform, 0.05f, Vector3.one, 0.0f, GoKitLiteEasing.Linear.EaseNone).getId();
	}
	
	void OnClick()
	{
		if(clickTarget)
		{
			clickTarget.SendMessage(clickMessage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
