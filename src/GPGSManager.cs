/*
 * Persistent Play Games sign-in helper. The instance getter creates its own GameObject on first
 * use. Connect activates the platform and authenticates. The callback records the user id and
 * name, sets the login flags, and opens the achievements or leaderboard UI if a Show call was
 * waiting for login.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSManager : MonoBehaviour
{
	public const string TAG = "GPGSManager";

	private static GPGSManager _instance = null;
	
	public static GPGSManager instance
	{
		get
		{
			// AddComponent runs Awake immediately, and Awake assigns _instance, so the getter
			// returns the new component.
			if (_instance == null)
			{
				GameObject obj = new GameObject(TAG);
				obj.AddComponent<GPGSManager> ();

			}
			
			return _instance;
		}
	}

	void Awake ()
	{
		// Keeps the manager alive across scene loads.
		DontDestroyOnLoad(this);
		_instance = this;
		achievements = new List<GPAchievement> ();
	}

	public string gpgsID = string.Empty;
	public string gpgsName = string.Empty;
	private bool isLogin;

	public bool bLogin { get; set; }

	public void Connect()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate (OnGPGSConnected);
	}

	public static event Action<bool> ActionLogin = delegate{};

	//when logged in to GPGS
	private void OnGPGSConnected(bool isSucc)
	{
		if(isSucc)
		{
			gpgsID = PlayGamesPlatform.Instance.GetUserId();
			gpgsName = Social.localUser.userName;
			EFDebug.Log ("GPGS : Authenticated");
			EFDebug.Log ("gpgsID : " + gpgsID);
			isLogin = true;
			// bLogin and isLogin are always set together. isConnect returns isLogin.
			bLogin = true;
			bLoginComplete = true; 

			// Uses the batch value set by ShowAchievement (1) or ShowLeaderBoard (2), then resets
			// it to 0 so the UI opens once.
			switch(batch)
			{
			case 1:
				Social.ShowAchievementsUI ();
				break;
			case 2:
				Social.ShowLeaderboardUI ();
				break;

			default:
				break;
			}
			batch = 0;

		} else {
			bLogin = false;
			EFDebug.Log("GPGS : Failed to authenticate");
			isLogin = false;
		}
	}


	public void LogoutGPGS(){
		if (bLogin) {
			// Logs out through a different plugin's connection singleton, and only when bLogin is
			// set.
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
			bLogin = false;
			isLogin = false;
		}
	}


	public Texture2D GetImageGPGS(){
		if (bLogin) {
			return SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.image;
		} else {
			return null;
		}
	}

	public string GetNameGPGS(){
		if (bLogin) {
			return SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.name;
		} else {
			return null;
		}
	}

	public bool isConnect()
	{
		return isLogin;
	}


	/// <summary>
	/// 0 means no pending UI, 1 means achievements and 2 means leaderboard.
	/// </summary>
	private int batch;
	public bool bLoginComplete;
	public float achievementsSucc;
	public List<GPAchievement> achievements;

	public void ShowAchievement()
	{
		if (Social.localUser.authenticated) {
			EFDebug.Log ("Player is logged in");
		} else {
			EFDebug.Log ("Player is not logged in");
			batch = 1;
			Connect ();
		}
		// Called whether or not the player is signed in. When signed out, the same UI opens again
		// after a successful login.
		Social.ShowAchievementsUI ();
	}
	public void UnlockAchievement(string tag)
	{
		// Progress 100.0 reports the achievement as fully complete.
		Social.ReportProgress (tag, 100.0, null);
	}

	
	public void ShowLeaderBoard()
	{
		if (Social.localUser.authenticated) {
			EFDebug.Log ("Player is logged in");
		} else {
			batch = 2;
			EFDebug.Log ("Player is not logged in");
			Connect ();
		}
		Social.ShowLeaderboardUI ();
	}
	public void SubmitScore(string tag, int score)
	{
		Social.ReportScore (score, tag, null);
	}
}
