// Stand-in for UnityEngine.PlayerPrefs (Unity engine core): string preferences kept in memory and written to
// a JSON file by Save. The file is the setting PlayerPrefs.FilePath, else the environment variable
// UNITY_PLAYERPREFS_PATH, else PlayerPrefs.json under the user's local application data ("unity-standin").
// Reload (the stand-in's own) drops what was not saved and reads the file again, as a restart of the player
// does; PlayerLoopHost.Reset does the same.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static string s_FilePath;
		static Dictionary<string, string> s_Values;

		static PlayerPrefs() { PlayerLoopHost.OnReset += Reload; }

		public static string FilePath
		{
			get
			{
				if (s_FilePath == null)
					s_FilePath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin", "PlayerPrefs.json");
				return s_FilePath;
			}
			set
			{
				s_FilePath = value;
				Reload();
			}
		}

		// Forgets unsaved changes and reads the saved values back from the file.
		public static void Reload() { s_Values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void DeleteAll() { Values.Clear(); }

		// Writes every value to the file.
		public static void Save()
		{
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
