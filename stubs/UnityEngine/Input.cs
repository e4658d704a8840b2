// Stand-in for UnityEngine's Input (Unity 4 API), written for this project's scripts; its state is set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 s_Pos, s_NextPos;
		static bool s_Pressed, s_NextPressed, s_Down, s_Up, s_Joystick;
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_KeyDown = new HashSet<KeyCode>(), s_KeyUp = new HashSet<KeyCode>(), s_Pending = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get { return s_Pos; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key) || key == KeyCode.Mouse0 && s_Pressed; }
		public static bool GetKeyDown(KeyCode key) { return s_KeyDown.Contains(key) || key == KeyCode.Mouse0 && s_Down; }
		public static bool GetKeyUp(KeyCode key) { return s_KeyUp.Contains(key) || key == KeyCode.Mouse0 && s_Up; }
		public static float GetAxis(string name) { float v; return s_Axes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static string[] GetJoystickNames() { return s_Joystick ? new[] { "Controller" } : new string[0]; }

		// Host hooks (called by Player): the pointer (mouse button 0 and one touch while pressed) takes effect on the next frame.
		public static void SetPointer(Vector3 screenPosition, bool pressed) { s_NextPos = screenPosition; s_NextPressed = pressed; }
		// Host hook: the key is down and held on the next frame, up on the frame after.
		public static void PressKey(KeyCode key) { s_Pending.Add(key); }
		// Host hook: value returned by GetAxis/GetAxisRaw until changed.
		public static void SetAxis(string name, float value) { s_Axes[name] = value; }
		// Host hook: a connected controller shows in GetJoystickNames.
		public static void SetJoystick(bool connected) { s_Joystick = connected; }
		// Host hook: fresh state.
		public static void Reset()
		{
			s_Pos = s_NextPos = Vector3.zero;
			s_Pressed = s_NextPressed = s_Down = s_Up = s_Joystick = false;
			s_Touches = new Touch[0];
			s_Held.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear(); s_Pending.Clear(); s_Axes.Clear();
		}
		// Host hook: the frame loop calls this at the start of each frame to roll the Down/Up states.
		public static void NextFrame()
		{
			Vector3 prev = s_Pos;
			bool was = s_Pressed;
			s_Pos = s_NextPos;
			s_Pressed = s_NextPressed;
			s_Down = s_Pressed && !was;
			s_Up = !s_Pressed && was;
			if (s_Pressed || s_Up)
			{
				Touch t = new Touch();
				t.position = s_Pos;
				t.deltaPosition = s_Down ? Vector2.zero : (Vector2)(s_Pos - prev);
				t.deltaTime = 1f / 60f;
				t.tapCount = 1;
				t.phase = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				s_Touches = new[] { t };
			}
			else
				s_Touches = new Touch[0];
			s_KeyDown.Clear();
			s_KeyUp.Clear();
			foreach (KeyCode k in s_Held) if (!s_Pending.Contains(k)) s_KeyUp.Add(k);
			// Pressed again the next frame, a key stays held (no second down).
			foreach (KeyCode k in s_Pending) if (!s_Held.Contains(k)) s_KeyDown.Add(k);
			s_Held.Clear();
			s_Held.UnionWith(s_Pending);
			s_Pending.Clear();
		}
	}
}
