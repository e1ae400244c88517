// Stand-in for the game's ad service (AdsManager): it logs the ads it is asked to show and keeps a list of them; no ad network is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	/// <summary>Every ad asked for since the start (for tests), e.g. "interstitial".</summary>
	public static readonly List<string> shownAds = new List<string>();

	private static AdsManager _instance;

	public static AdsManager instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<AdsManager>();
				if (_instance == null) {
					GameObject go = new GameObject("AdsManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<AdsManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null) _instance = this;
	}

	public void ShowInterstitialAd()
	{
		shownAds.Add("interstitial");
		Console.WriteLine("[Ads] interstitial ad shown");
	}
}
