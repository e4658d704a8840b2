// Stand-in for UnityEngine's PlayerPrefs (Unity 4 API), written for this project's scripts: kept in PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_Store == null)
					s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return s_Store;
			}
		}

		// Drops the loaded values: the next access reads the file again.
		internal static void Reload() { s_Store = null; }

		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Each set writes the whole file at once in this stub, unlike Unity, which keeps changes
		/// in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
	}
}
