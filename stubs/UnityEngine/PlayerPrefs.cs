// Stand-in for the Unity engine's PlayerPrefs, Resources and TextAsset (Unity is not on this machine).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	// Values live in memory; Save (and Application.Quit) writes them to PlayerPrefs.json under persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values = new Dictionary<string, string[]>();

		static string FilePath
		{
			get { return Path.Combine(EngineHost.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			values = new Dictionary<string, string[]>();
			if (File.Exists(FilePath))
				values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? values;
		}

		public static void Save()
		{
			// With an empty persistentDataPath this stub writes nothing and the values stay only
			// in memory, whereas Unity's Save always writes to its own per-platform store.
			if (string.IsNullOrEmpty(EngineHost.persistentDataPath)) return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		static string Get(string key, string type)
		{
			string[] v;
			return values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "s") ?? defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "i");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			values[key] = new[] { "s", value ?? "" };
		}

		public static void SetInt(string key, int value)
		{
			values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) };
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = new[] { "f", value.ToString("R", CultureInfo.InvariantCulture) };
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Reads <resourcesPath>/<path>.txt as a TextAsset; null when there is none.
		public static Object Load(string path)
		{
			string file = Path.Combine(EngineHost.resourcesPath, path + ".txt");
			if (!File.Exists(file)) return null;
			TextAsset asset = new TextAsset { text = File.ReadAllText(file) };
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}
}
