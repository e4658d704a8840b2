// The host's command interpreter: one command a line, the same calls for the program and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		static Vector3 pointer;

		// Registers the scene builders and loads scene 0.
		public static void Start()
		{
			Player.RegisterScene(0, "MainMenu", MainMenuScene.Build);
			Player.RegisterScene(1, "Level", LevelScene.Build);
			Guard(() => Player.LoadScene(0));
		}

		// Runs one line; false when it asks to quit.
		public static bool Run(string line)
		{
			int hash = line.IndexOf('#');
			string[] a = (hash < 0 ? line : line.Substring(0, hash)).Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
			{
				return true;
			}
			if (a[0] == "quit")
			{
				return false;
			}
			string arg = a.Length > 1 ? a[1].Trim() : "";
			Guard(() => Do(a[0], arg));
			return !Player.quitRequested;
		}

		static void Do(string command, string arg)
		{
			string[] p = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (command)
			{
				case "tap": Tap(arg); break;
				case "down":
				case "move": Pointer(AtWorld(p), true); break;
				case "up": Pointer(pointer, false); break;
				case "key":
					// Held for SECONDS when given (one frame by default), then released.
					for (int i = 0, n = p.Length > 1 ? Math.Max(1, (int)Math.Ceiling(Number(p[1]) * 60f - 1e-3f)) : 1; i < n; i++)
					{
						Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[0], true));
						Player.Step();
					}
					Player.Step();
					break;
				case "axis": Player.SetAxis(arg.Substring(0, arg.LastIndexOf(' ')).Trim(), Number(p[p.Length - 1])); break; // names have spaces ("LStick X")
				case "wait": Player.RunSeconds(Number(p[0])); break;
				case "show": Show(); break;
				case "list": List(); break;
				default: Player.Print("unknown command: " + command); break;
			}
		}

		static void Tap(string name)
		{
			// Only one on screen, as a user sees it (the menu's screens and pages stay active side by side).
			List<GameObject> named = Player.ActiveObjects().Where(o => o.name == name && o.GetComponent<Collider>() != null).ToList();
			GameObject go = named.FirstOrDefault(OnScreen);
			if (go == null)
			{
				Player.Print(named.Count == 0 ? "no active object with a collider named " + name : name + " is not on screen");
				return;
			}
			Camera cam = Viewers(go).OrderByDescending(c => c.depth).First();
			Vector3 at = cam.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
			Pointer(new Vector3(at.x, at.y, 0f), true);
			Pointer(pointer, false);
		}

		// World point X Y on the game's plane (z = 0) seen through the main camera.
		static Vector3 AtWorld(string[] p)
		{
			Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(Number(p[0]), Number(p[1]), 0f));
			return new Vector3(at.x, at.y, 0f);
		}

		static void Pointer(Vector3 at, bool pressed)
		{
			pointer = at;
			Player.SetPointer(at, pressed);
			Player.Step();
		}

		static void Show()
		{
			Player.Print("scene: " + Application.loadedLevelName);
			foreach (GameObject go in Sorted(o => true))
			{
				UILabel label = go.GetComponent<UILabel>();
				tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
				GUIText gui = go.GetComponent<GUIText>();
				if (label != null && label.enabled && OnScreen(go)) Text(go, label.text);
				if (mesh != null && mesh.enabled && OnScreen(go)) Text(go, mesh.text);
				if (gui != null && gui.enabled) Text(go, gui.text);
			}
		}

		// Enabled cameras that render the object's layer.
		static IEnumerable<Camera> Cameras(GameObject go)
		{
			return Player.ActiveObjects().Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled && (c.cullingMask & (1 << go.layer)) != 0);
		}

		// Those of them that have it inside their view.
		static IEnumerable<Camera> Viewers(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			Vector3 at = c != null ? c.bounds.center : go.transform.position;
			return Cameras(go).Where(cam => { Vector3 v = cam.WorldToViewportPoint(at); return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f; });
		}

		static bool OnScreen(GameObject go)
		{
			return Viewers(go).Any();
		}

		static void Text(GameObject go, string text)
		{
			Player.Print(go.name + ": " + (text ?? "").Replace("\n", "\\n"));
		}

		static void List()
		{
			foreach (GameObject go in Sorted(o => o.GetComponent<Collider>() != null))
			{
				Vector3 p = go.transform.position;
				Player.Print(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F2}, {2:F2}, {3:F2}) layer {4}", go.name, p.x, p.y, p.z, go.layer));
			}
		}

		static IEnumerable<GameObject> Sorted(Func<GameObject, bool> which)
		{
			return Player.ActiveObjects().Where(which).OrderBy(o => o.name, StringComparer.Ordinal);
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// Errors from the game or a bad command are printed as one line, as Debug.LogException does.
		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				Player.Print(e.GetType().Name + ": " + e.Message);
			}
		}
	}
}
