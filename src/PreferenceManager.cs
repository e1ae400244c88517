using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play preferences of the preference (settings) scene, kept in PlayerPrefs: the tilt sensitivity,
/// the jump scale and the debug log switch. Defaults are written once and can be restored.
/// </summary>
public static class PreferenceManager
{
	public const string KEY_INITIALIZED = "pref_initialized";
	public const string KEY_TILT_SENSITIVITY = "pref_tilt_sensitivity";
	public const string KEY_JUMP_SCALE = "pref_jump_scale";
	public const string KEY_DEBUG_LOG = "pref_debug_log";

	static readonly Dictionary<string, string> defaults = new Dictionary<string, string>()
	{
		{ KEY_TILT_SENSITIVITY, "1" },
		{ KEY_JUMP_SCALE, "1" },
		{ KEY_DEBUG_LOG, "0" },
	};

	/// <summary>
	/// Writes the defaults the first time only.
	/// </summary>
	public static void InitSetDefault()
	{
		if (PlayerPrefs.GetString(KEY_INITIALIZED, string.Empty) == "1")
		{
			return;
		}
		SetDefaultValue();
	}

	/// <summary>
	/// Restores every preference to its default.
	/// </summary>
	public static void SetDefaultValue()
	{
		foreach (var pair in defaults)
		{
			PlayerPrefs.SetString(pair.Key, pair.Value);
		}
		PlayerPrefs.SetString(KEY_INITIALIZED, "1");
	}

	public static string GetDefault(string key)
	{
		string value;
		if (defaults.TryGetValue(key, out value))
		{
			return value;
		}
		return string.Empty;
	}

	public static float GetFloat(string key)
	{
		string text = PlayerPrefs.GetString(key, GetDefault(key));
		float value;
		if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		float.TryParse(GetDefault(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static float tiltSensitivity
	{
		get { return GetFloat(KEY_TILT_SENSITIVITY); }
	}
}
