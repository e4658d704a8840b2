// Controller commands read through InputManager.GetCommandState.
public enum Command
{
	BACK,
	FIRE,
	RESTART,
	AIRSTRIKE,
	SCROLLLEFT,
	SCROLLRIGHT
}

// NONE: up; STARTED: first frame down; HELD: down after that; ENDED: the frame it is released.
public enum CommandState
{
	NONE,
	STARTED,
	HELD,
	ENDED
}
