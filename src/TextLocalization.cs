using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Texts of the current language, read from Resources/Text/lang_N.json (N = language code); the chosen language is
/// kept in PlayerPrefs.
/// </summary>
public static class TextLocalization {
	public enum LANGUAGE_CODE {
		EN = 0,
		KR = 1,
		JP = 2,
		CN = 3,
		ES = 4,
	}

	public const string PREF_KEY = "language";
	public const string TEXT_FOLDER = "Text/";
	public const string FONT_FOLDER = "Font/";

	static LANGUAGE_CODE curLanguage = LANGUAGE_CODE.EN;
	static bool languageRead = false;
	static Dictionary<string, string> texts = null;
	static Font font = null;

	public static LANGUAGE_CODE GetCurLanguage() {
		if (!languageRead) {
			languageRead = true;
			int code = PlayerPrefs.GetInt(PREF_KEY, (int)LANGUAGE_CODE.EN);
			if (code < 0 || code > (int)LANGUAGE_CODE.ES)
				code = (int)LANGUAGE_CODE.EN;
			curLanguage = (LANGUAGE_CODE)code;
		}
		return curLanguage;
	}

	/// <summary>
	/// Saves the choice and loads its texts and font.
	/// </summary>
	public static void SetCurLanguage(LANGUAGE_CODE code) {
		languageRead = true;
		curLanguage = code;
		PlayerPrefs.SetInt(PREF_KEY, (int)code);
		PlayerPrefs.Save();
		ReLoadLanguageData();
	}

	/// <summary>
	/// Reads the saved language again and loads its texts.
	/// </summary>
	public static void ReLoadLanguageData() {
		languageRead = false;
		LANGUAGE_CODE code = GetCurLanguage();
		texts = LoadTexts(code);
		font = null;
	}

	static Dictionary<string, string> LoadTexts(LANGUAGE_CODE code) {
		Dictionary<string, string> result = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>(TEXT_FOLDER + "lang_" + (int)code);
		if (asset == null) {
			Debug.LogError("TextLocalization: no texts for " + code);
			return result;
		}
		JsonData json = JsonMapper.ToObject(asset.text);
		foreach (string key in json.Keys) {
			JsonData value = json[key];
			result[key] = value == null ? null : value.ToString();
		}
		return result;
	}

	/// <summary>
	/// The text of key in the current language, or null when it has none.
	/// </summary>
	public static string GetLocalText(string key) {
		if (texts == null)
			ReLoadLanguageData();
		string text;
		if (key != null && texts.TryGetValue(key, out text))
			return text;
		return null;
	}

	/// <summary>
	/// The font of the current language (a blank placeholder asset).
	/// </summary>
	public static Font GetFont() {
		if (font == null) {
			string path = FONT_FOLDER + GetCurLanguage();
			font = Resources.Load<Font>(path);
			if (font == null)
				font = new Font { name = path };
		}
		return font;
	}

	/// <summary>
	/// Each language's name in that language, for the language buttons.
	/// </summary>
	public static string GetLanguageText(LANGUAGE_CODE code) {
		switch (code) {
		case LANGUAGE_CODE.EN: return "English";
		case LANGUAGE_CODE.KR: return "한국어";
		case LANGUAGE_CODE.JP: return "日本語";
		case LANGUAGE_CODE.CN: return "中文";
		case LANGUAGE_CODE.ES: return "Español";
		}
		return code.ToString();
	}
}
