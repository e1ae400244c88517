// Stand-in for the game's analytics service (AnalyticsManager): it logs each event it is asked to send and keeps a list of them; nothing leaves the process.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	/// <summary>Every event sent since the start (for tests), as "category/action/label".</summary>
	public static readonly List<string> sentEvents = new List<string>();

	private static AnalyticsManager _instance;

	public static AnalyticsManager instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<AnalyticsManager>();
				if (_instance == null) {
					GameObject go = new GameObject("AnalyticsManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<AnalyticsManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null) _instance = this;
	}

	public void SendEvent(string category, string action, string label)
	{
		string line = category + "/" + action + "/" + label;
		sentEvents.Add(line);
		Console.WriteLine("[Analytics] " + line);
	}
}
