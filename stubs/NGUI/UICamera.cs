// Stand-in for NGUI's UICamera (pointer to OnPress/OnClick on colliders), written from how this project's scripts call it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public LayerMask eventReceiverMask = -1;

	public static UICamera current;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	static List<UICamera> cams = new List<UICamera>();
	static bool wasDown;
	static GameObject pressed, hovered;

	void OnEnable()
	{
		cams.Add(this);
	}

	void OnDisable()
	{
		cams.Remove(this);
	}

	// True for the object under the pointer.
	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hovered == go;
	}

	// The first enabled UICamera handles the pointer for all of them, once a frame.
	void Update()
	{
		if (cams[0] != this)
		{
			return;
		}
		bool down = (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended) || Input.GetMouseButton(0);
		Vector3 pos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		currentTouch.pos = pos;
		hovered = Raycast(pos);
		if (down && !wasDown)
		{
			pressed = hovered;
			Send(pressed, "OnPress", true);
		}
		else if (!down && wasDown)
		{
			GameObject p = pressed;
			pressed = null;
			Send(p, "OnPress", false);
			if (p != null && p == hovered)
			{
				Send(p, "OnClick", null);
			}
		}
		wasDown = down;
	}

	// Nearest collider under the pointer, trying cameras from the highest depth down, each against the layers it renders.
	static GameObject Raycast(Vector3 pos)
	{
		cams.Sort((a, b) => b.camera.depth.CompareTo(a.camera.depth));
		foreach (UICamera c in cams)
		{
			Camera cam = c.camera;
			RaycastHit hit;
			current = c;
			if (cam.enabled && Physics.Raycast(cam.ScreenPointToRay(pos), out hit, cam.farClipPlane, cam.cullingMask & c.eventReceiverMask))
			{
				return hit.collider.gameObject;
			}
		}
		return null;
	}

	static void Send(GameObject go, string message, object arg)
	{
		if (go == null)
		{
			return;
		}
		if (arg == null)
		{
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
