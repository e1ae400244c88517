// Stand-in for the Android Native plug-in's locale query (AndroidNativeUtility, AN_Locale): the locale comes from the LANG environment variable, else the process culture.
using System;
using System.Globalization;
using UnityEngine;

public class AN_Locale
{
	public AN_Locale(string countryCode, string displayCountry, string languageCode, string displayLanguage)
	{
		CountryCode = countryCode;
		DisplayCountry = displayCountry;
		LanguageCode = languageCode;
		DisplayLanguage = displayLanguage;
	}

	/// <summary>Upper-case region code, e.g. "KR".</summary>
	public string CountryCode { get; private set; }
	public string DisplayCountry { get; private set; }
	/// <summary>Lower-case language code, e.g. "ko".</summary>
	public string LanguageCode { get; private set; }
	public string DisplayLanguage { get; private set; }

	/// <summary>The device's locale: LANG (as "ko_KR.UTF-8"), else the current culture, else en_US.</summary>
	internal static AN_Locale FromEnvironment()
	{
		string language = null, country = null;
		string lang = Environment.GetEnvironmentVariable("LANG");
		string core = string.IsNullOrEmpty(lang) ? string.Empty : lang.Split('.', '@')[0];
		if (core.Length > 0 && core != "C" && core != "POSIX") {
			string[] parts = core.Split('_', '-');
			language = parts[0].ToLowerInvariant();
			if (parts.Length > 1) country = parts[1].ToUpperInvariant();
		}
		if (string.IsNullOrEmpty(language)) {
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (!string.IsNullOrEmpty(culture.Name)) {
				string[] parts = culture.Name.Split('-');
				language = parts[0].ToLowerInvariant();
				if (parts.Length > 1) country = parts[parts.Length - 1].ToUpperInvariant();
			}
		}
		if (string.IsNullOrEmpty(language)) { language = "en"; country = "US"; }
		if (string.IsNullOrEmpty(country)) country = string.Empty;

		string displayLanguage = language, displayCountry = country;
		try { displayLanguage = new CultureInfo(language).EnglishName; } catch (CultureNotFoundException) { }
		if (country.Length > 0) {
			try { displayCountry = new RegionInfo(country).EnglishName; } catch (ArgumentException) { }
		}
		return new AN_Locale(country, displayCountry, language, displayLanguage);
	}
}

public class AndroidNativeUtility : SA.Common.Pattern.Singleton<AndroidNativeUtility>
{
	public static event Action<AN_Locale> LocaleInfoLoaded = delegate { };

	/// <summary>Reads the locale and raises LocaleInfoLoaded on the next frame, as the device answers later.</summary>
	public void LoadLocaleInfo()
	{
		AN_Locale locale = AN_Locale.FromEnvironment();
		EngineHost.Post(() => LocaleInfoLoaded(locale));
	}
}
