// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs kept in "playerprefs.txt" (JSON) in EngineHost.DataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity's HasKey, DeleteKey, DeleteAll and the Get overloads without a default value are
	/// absent from this stub.
	/// </summary>
	public class PlayerPrefs
	{
		public const string FileName = "playerprefs.txt";

		// values stored as "i:<int>", "f:<float>" or "s:<string>"
		static Dictionary<string, string> s_values = new Dictionary<string, string>();
		static string s_loadedFrom;
		static readonly object s_lock = new object();

		static string FilePath(string dir) { return Path.Combine(dir, FileName); }

		static void EnsureLoaded()
		{
			string dir = EngineHost.DataPath;
			if (s_loadedFrom != null && s_loadedFrom == dir) return;
			s_values = new Dictionary<string, string>();
			s_loadedFrom = dir;
			if (string.IsNullOrEmpty(dir)) return;
			string path = FilePath(dir);
			if (!File.Exists(path)) return;
			try
			{
				var loaded = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
				if (loaded != null) s_values = loaded;
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
		}

		static void Write()
		{
			if (string.IsNullOrEmpty(s_loadedFrom)) return;
			Directory.CreateDirectory(s_loadedFrom);
			File.WriteAllText(FilePath(s_loadedFrom), JsonSerializer.Serialize(s_values, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Set(string key, string stored)
		{
			lock (s_lock)
			{
				EnsureLoaded();
				s_values[key] = stored;
				// This stub rewrites the whole file on every Set, unlike Unity, which keeps
				// changes in memory until Save or application quit.
				Write();
			}
		}

		static string Get(string key, char kind)
		{
			lock (s_lock)
			{
				EnsureLoaded();
				string v;
				if (key != null && s_values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == kind && v[1] == ':') return v.Substring(2);
				return null;
			}
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + (value ?? "")); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			int r;
			return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			float r;
			return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v = Get(key, 's');
			return v ?? defaultValue;
		}

		public static void Save()
		{
			lock (s_lock) { EnsureLoaded(); Write(); }
		}

		/// <summary>Host/tests: forget what is in memory; the next call reads the file again.</summary>
		public static void Reload()
		{
			lock (s_lock) { s_loadedFrom = null; s_values = new Dictionary<string, string>(); }
		}
	}
}
