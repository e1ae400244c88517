using UnityEngine;

/// <summary>
/// Play preferences of the preference (settings) scene, kept in PlayerPrefs: the tilt sensitivity.
/// Defaults are written once and can be restored.
/// </summary>
public static class PreferenceManager
{
	public const string KEY_INITIALIZED = "pref_initialized";
	public const string KEY_TILT_SENSITIVITY = "pref_tilt_sensitivity";

	const float DEFAULT_TILT_SENSITIVITY = 1f;

	/// <summary>
	/// Writes the defaults the first time only.
	/// </summary>
	public static void InitSetDefault()
	{
		if (PlayerPrefs.GetInt(KEY_INITIALIZED, 0) == 1)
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
		PlayerPrefs.SetFloat(KEY_TILT_SENSITIVITY, DEFAULT_TILT_SENSITIVITY);
		PlayerPrefs.SetInt(KEY_INITIALIZED, 1);
	}

	public static float tiltSensitivity
	{
		get { return PlayerPrefs.GetFloat(KEY_TILT_SENSITIVITY, DEFAULT_TILT_SENSITIVITY); }
	}
}
