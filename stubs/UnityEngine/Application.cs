// Stand-in for UnityEngine's Application (Unity 4 API), written for this project's scripts.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static int s_PendingLevel = -1;
		static string s_DataPath;

		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static string persistentDataPath
		{
			get
			{
				// Beside the program here; Unity uses a per-user platform folder.
				if (s_DataPath == null) s_DataPath = Path.Combine(System.AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(s_DataPath);
				return s_DataPath;
			}
			internal set { s_DataPath = value; }
		}

		public static string temporaryCachePath
		{
			get { string p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) { s_PendingLevel = index; }
		public static void LoadLevel(string name)
		{
			int i = Player.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' is not registered");
			else s_PendingLevel = i;
		}

		/// <summary>
		/// Only prints; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { Player.Print("URL opened: " + url); }

		public static void Quit()
		{
			Player.Print("Application.Quit");
			Player.quitRequested = true;
			MonoBehaviour.Broadcast("OnApplicationQuit");
		}
	}
}
