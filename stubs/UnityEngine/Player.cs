// Stand-in for the engine's player loop: the host API (not Unity's) that registers scenes, runs frames and feeds input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	public static class Player
	{
		public static Action<string> Output = Console.WriteLine;
		// Set by Application.Quit: the host ends.
		public static bool quitRequested;
		static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, double>> s_Destroy = new List<KeyValuePair<Object, double>>();
		// While a scene builder runs, Awake/OnEnable wait until it has wired everything (as a scene loads).
		internal static bool s_Loading;

		public static void Print(string line) { if (Output != null) Output(line); }

		public static void RegisterScene(int index, string name, Action build) { s_Scenes[index] = new KeyValuePair<string, Action>(name, build); }

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in s_Scenes) if (s.Value.Key == name) return s.Key;
			return -1;
		}

		public static void LoadScene(int index)
		{
			KeyValuePair<string, Action> scene;
			if (!s_Scenes.TryGetValue(index, out scene)) { Debug.LogError("Level " + index + " is not registered"); return; }
			DestroyRoots(false);
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.Key;
			s_Loading = true;
			try { scene.Value(); }
			finally { s_Loading = false; }
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray()) if (c is MonoBehaviour m) m.Activate();
			Print("scene loaded: " + scene.Key);
		}

		static void DestroyRoots(bool all)
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (!go.destroyed && !go.isAsset && go.transform.m_Parent == null && (all || !go.dontDestroy)) go.DestroyNow();
		}

		internal static void QueueDestroy(Object obj, float t) { s_Destroy.Add(new KeyValuePair<Object, double>(obj, Time.time + t)); }

		public static void Step()
		{
			Time.BeginFrame();
			Input.NextFrame();
			while (Time.NextFixedStep())
			{
				Time.s_InFixed = true;
				try
				{
					MonoBehaviour.StartPending();
					MonoBehaviour.RunPhase("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					Coroutine.Resume(1);
				}
				finally { Time.s_InFixed = false; }
			}
			MonoBehaviour.StartPending();
			MonoBehaviour.RunPhase("Update");
			MonoBehaviour.RunInvokes();
			Coroutine.Resume(0);
			MonoBehaviour.RunPhase("LateUpdate");
			// Rendering: each enabled camera's image effects get its frame and its target (null: the screen).
			foreach (Camera c in Camera.allCameras)
			{
				// This frame texture stays blank because nothing draws the scene into it, unlike
				// Unity, which hands OnRenderImage the camera's rendered image.
				RenderTexture frame = RenderTexture.GetTemporary(c.pixelWidth, c.pixelHeight, 24);
				foreach (MonoBehaviour b in c.GetComponents<MonoBehaviour>())
					foreach (MethodInfo m in Messages.Find(b.GetType(), "OnRenderImage")) if (b.m_Live) b.Run(m, new object[] { frame, c.targetTexture });
				RenderTexture.ReleaseTemporary(frame);
			}
			Coroutine.Resume(2);
			foreach (KeyValuePair<Object, double> d in s_Destroy.ToArray())
				if (Time.s_Time >= d.Value - 1e-6)
				{
					s_Destroy.Remove(d);
					if (d.Key) d.Key.DestroyNow();
				}
			if (Application.s_PendingLevel >= 0)
			{
				int level = Application.s_PendingLevel;
				Application.s_PendingLevel = -1;
				LoadScene(level);
			}
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60.0 - 1e-4)); }

		public static void SetPointer(Vector3 screenPosition, bool pressed) { Input.SetPointer(screenPosition, pressed); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static void SetJoystick(bool connected) { Input.SetJoystick(connected); }

		public static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in GameObject.s_All) if (go.activeInHierarchy) list.Add(go);
			return list;
		}

		// Fresh engine state: objects destroyed (OnDisable/OnDestroy run), scenes kept registered.
		public static void Reset(string persistentDataPath)
		{
			DestroyRoots(true);
			GameObject.s_All.Clear();
			MonoBehaviour.ResetAll();
			s_Destroy.Clear();
			Resources.Clear();
			Application.s_PendingLevel = -1;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Reload();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			quitRequested = false;
			ResetGameStatics();
		}

		// As a new process: the static fields of the game and of the plug-in stand-ins start over (the engine's reset above).
		static void ResetGameStatics()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.GetName().Name != "Game" && a != typeof(Player).Assembly) continue;
				foreach (Type t in a.GetTypes())
				{
					if (t.ContainsGenericParameters || t.Namespace == "UnityEngine") continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					if (t.TypeInitializer == null) continue;
					// Reflection will not run a type initializer twice: call it from a small method.
					DynamicMethod m = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
					ILGenerator il = m.GetILGenerator();
					il.Emit(OpCodes.Call, t.TypeInitializer);
					il.Emit(OpCodes.Ret);
					m.Invoke(null, null);
				}
			}
		}
	}
}
