/*
 * Persistent input layer that turns a gamepad's left stick into a virtual cursor and maps keys,
 * buttons and trigger axes to Command states. The first instance survives scene loads and later
 * ones destroy themselves. Each frame, Update checks whether any joystick is connected, moves the
 * cursor in viewport space and steps the trigger state machines. GetCommandState reads keys
 * directly and trigger states from the shared dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour {
	// editor fields
	public GameObject ouyaPrefab;
	public Transform cursor;
	
	// constants
	protected const float cursorSpeed = 1.5f;
	
	// public statics
	public static bool updateController = true;
	public static Camera inputCamera;
	
	// auto-properties
	public static bool usingController { get; protected set; }
	public static Vector2 controllerPosition { get; protected set; }
	public static Vector2 controllerDelta { get; protected set; }
	
	// used by dev mode code regularly
	public static Vector2 clickPosition
	{
		get {
			if(usingController)
				return Input.touchCount > 0 ? Input.touches[0].position : new Vector2(controllerPosition.x*Screen.width, controllerPosition.y*Screen.height);
			
			return Input.mousePosition;
		}
	}


	// ivars
	protected static bool _showCursor = false;
	public static bool showCursor
	{
		get { return _showCursor; }
		set
		{
			if(_showCursor == value)
				return;
			
			_showCursor = value;
			// Without a controller the flag is only stored, and CheckUsingController applies it to
			// the camera on its next run.
			if(usingController)
				_cursorCamera.enabled = _showCursor;
		}
	}
	
	protected static Dictionary<string, CommandState> _commandStates;

	// private
	protected static bool _initialized = false;
	protected static Camera _cursorCamera;
	protected float previousTime;
	void Awake()
	{
		// These resets run before the duplicate check, so a duplicate instance still resets them
		// before destroying itself.
		updateController = true;
		
		_showCursor = true;
		
		// destroy
		if(_initialized)
		{
			Destroy(gameObject);
			return;
		}
		_initialized = true;
		DontDestroyOnLoad(gameObject);
		
		// initialize
		controllerPosition = new Vector2(0.5f, 0.5f);
		// The camera on this object renders the cursor and converts its viewport position to world
		// space.
		_cursorCamera = camera;
		CheckUsingController();
		
		// cache states
		InputManager._commandStates = new Dictionary<string, CommandState>();
	}
	void Update()
	{
		if(!updateController)
			return;
		
		// check after house cleaning
		CheckUsingController();
		
		// did it happen?
		if(!usingController)
			return;
		
		// always update date
		float delta = Time.realtimeSinceStartup - previousTime;
		// Speed is in viewport widths per real second, so the cursor moves even when the time
		// scale is zero; e.g. full tilt for 0.02 s moves 1.5 × 0.02 = 0.03 of the screen.
		previousTime = Time.realtimeSinceStartup;
		
		// get a new delta
		controllerDelta = new Vector2(Input.GetAxis("LStick X"), Input.GetAxis("LStick Y"));
		
		// translate pos2d
		Vector2 newPos = controllerPosition + controllerDelta*cursorSpeed*delta;
		
		// clamp to screen bounds
		newPos.x = Mathf.Clamp(newPos.x, 0,1f);
		newPos.y = Mathf.Clamp(newPos.y, 0,1f);
				
		// finally, update position
		controllerPosition = newPos;
		
		// hold down (and release) RT or LT to build / shoot bullets!!! hell yeah
		UpdateCommandStateAxis("RT", 0.25f, 0.1f);
		// Triggers switch on above 0.25 but stay on until they fall below 0.1, so a trigger
		// resting near one value doesn't flicker.
		UpdateCommandStateAxis("LT", 0.25f, 0.1f);
		
		// regardless, we positionize the mouse for now
		newPos = _cursorCamera.ViewportToWorldPoint(controllerPosition);
		cursor.position = newPos;
	}
	
	public static void PositionController(Vector2 position)
	{
		controllerPosition = position;
	}
	
	public static CommandState GetCommandState(Command c)
	{
		switch(c)
		{
			// Escape is checked first, and the controller's button 1 only when Escape gives NONE;
			// FIRE likewise prefers button 0 over the RT trigger.
			case Command.BACK:
				// back is almost always esc, so let's join them in a sec.
				return KeyCodeToCommandState(KeyCode.Escape) != CommandState.NONE ? KeyCodeToCommandState(KeyCode.Escape) : KeyCodeToCommandState(KeyCode.JoystickButton1);
				
			case Command.FIRE:
				return KeyCodeToCommandState(KeyCode.JoystickButton0) != CommandState.NONE ? KeyCodeToCommandState(KeyCode.JoystickButton0) : CachedCommandState("RT");

			case Command.RESTART:
				return KeyCodeToCommandState(KeyCode.JoystickButton3);				
				
			case Command.AIRSTRIKE:
				return KeyCodeToCommandState(KeyCode.JoystickButton4);
				
			case Command.SCROLLLEFT:
				return KeyCodeToCommandState(KeyCode.JoystickButton6);
				
			case Command.SCROLLRIGHT:
				return KeyCodeToCommandState(KeyCode.JoystickButton7);
				
			default:
				return CommandState.NONE;
		}
	}
	
	
	// functions
	protected static void CheckUsingController()
	{
		// Any connected joystick name counts as a controller, and the cursor camera is shown only
		// then and only while showCursor is set.
		usingController = Input.GetJoystickNames().Length > 0;
		_cursorCamera.enabled = usingController && _showCursor;
	}
	
	protected static void UpdateCommandStateAxis(string axis, float activateThreshold, float releaseThreshold)
	{
		CommandState cs = CachedCommandState(axis);
		// With thresholds 0.25 and 0.1, values 0.3, 0.15, 0.05 give STARTED, HELD, ENDED; STARTED
		// and ENDED each last one frame.
		if(cs == CommandState.NONE)
			_commandStates[axis] = Input.GetAxisRaw(axis) > activateThreshold ? CommandState.STARTED : CommandState.NONE;
		else if(cs == CommandState.STARTED)
			_commandStates[axis] = Input.GetAxisRaw(axis) > releaseThreshold ? CommandState.HELD : CommandState.ENDED;
		else if(cs == CommandState.HELD)
			_commandStates[axis] = Input.GetAxisRaw(axis) > releaseThreshold ? CommandState.HELD : CommandState.ENDED;
		else if(cs == CommandState.ENDED)
			_commandStates[axis] = Input.GetAxisRaw(axis) > activateThreshold ? CommandState.STARTED : CommandState.NONE;
	}
	
	protected static CommandState CachedCommandState(string input)
	{
		// Unknown axes are added as NONE, so lookups succeed once the dictionary exists.
		if(!_commandStates.ContainsKey(input))
			_commandStates.Add(input, CommandState.NONE);
		
		return _commandStates[input];
	}
	
	protected static CommandState KeyCodeToCommandState(KeyCode code)
	{
		// Checked in this order so a press or release frame reports STARTED or ENDED rather than
		// HELD.
		if(Input.GetKeyDown(code))
			return CommandState.STARTED;
		else if(Input.GetKeyUp(code))
			return CommandState.ENDED;
		else if(Input.GetKey(code))
			return CommandState.HELD;
		
		
		return CommandState.NONE;
	}
}
