/*
 * Plays the options panel and the title's mail through Host and EngineHost, checking on-screen
 * texts, saved values and EngineHost.ErrorCount. StartToTitle makes a fresh data folder, or reuses
 * one to stand for a restart on the same disk. The data on disk, and the server's state read from
 * that folder's server.json, carry over between the runs of one test. Each test calls StartToTitle
 * first; OpenOptions, Redeem and Cloud then work on the panel, and ReadPopup closes each message
 * popup once one is showing.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The options panel (toggles, tilt, language, coupons, cloud save and load, sign-out) and the title's mail,
/// played through the example host against the server stand-in.
/// </summary>
[Collection("Engine")]
public class OptionsTests
{
	/// <summary>
	/// Each prefix ends in a slash, so child names are appended directly; Popup stops at the
	/// popup's BG so "Contents" and its button rows follow it.
	/// </summary>
	const string Bars = "Canvas/ButtonInfo(Clone)/";
	const string Opt = Bars + "Panel_Option/";
	const string Popup = Bars + "PopupCanvas/Popup_Default(Clone)/BG/";

	// Starts (or, given dir, restarts) the game up to the title, as a new process: its server reads dir's server.json.
	static string StartToTitle(string dir = null, int fish = 0)
	{
		// A null dir means a first start: a new unique folder, a reset engine and a seeded fish
		// count. A given dir skips all of this, so the earlier run's saves stay on disk.
		if (dir == null)
		{
			dir = Path.Combine(Path.GetTempPath(), "options_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			EngineHost.DataPath = dir;
			EngineHost.Reset();
			// Written before the game starts, so the first run begins with this fish count (0 by
			// default).
			Util.ES2Save<int>("save_data", "fish", fish);
		}
		// Stops the host and clears the game's statics so this start behaves like a fresh launch.
		TestSetup.NewProcess();
		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => TitleSceneManager.instance != null, 10f));
		// After the title appears, one more second of frames runs before the test taps anything.
		EngineHost.RunSeconds(1f);
		return dir;
	}

	static void OpenOptions()
	{
		Assert.True(Host.Tap(Bars + "SideR/BtnOption"));
		EngineHost.Step();
	}

	static bool TitleReloaded(TitleSceneManager before)
	{
		// Compares against the old instance, so this passes only when a new TitleSceneManager
		// appears and the scene was really loaded again.
		return EngineHost.RunUntil(() => TitleSceneManager.instance != null && TitleSceneManager.instance != before, 10f);
	}

	// The open message popup's text; its OK button closes it.
	static string ReadPopup()
	{
		// The text is read before OK is tapped, which closes the popup.
		string text = Host.Find(Popup + "Contents").GetComponent<Text>().text;
		Assert.True(Host.Tap(Popup + "Buttons1/Btn0"));
		EngineHost.RunSeconds(0.5f);
		return text;
	}

	static string Redeem(string code)
	{
		// Types the code, taps the coupon button, gives the reply half a second and returns the
		// resulting message, closing it.
		Assert.True(Host.Type(Opt + "CouponText", code));
		Assert.True(Host.Tap(Opt + "BtnCoupon"));
		EngineHost.RunSeconds(0.5f);
		return ReadPopup();
	}

	// A cloud button: the first press only signs in to Play; then the yes/no question is answered yes.
	static string Cloud(string button)
	{
		// The first press only connects, with up to 1 s of frames to do so. The next press asks
		// the question, Buttons2/Btn0 answers yes, and the result popup stays open for the caller
		// to close.
		if (!GooglePlayConnection.Instance.IsConnected)
		{
			Assert.True(Host.Tap(Opt + button));
			Assert.True(EngineHost.RunUntil(() => GooglePlayConnection.Instance.IsConnected, 1f));
		}
		Assert.True(Host.Tap(Opt + button));
		EngineHost.RunSeconds(0.5f);
		Assert.True(Host.Tap(Popup + "Buttons2/Btn0"));
		EngineHost.RunSeconds(0.5f);
		return Host.Find(Popup + "Contents").GetComponent<Text>().text;
	}

	/// <summary>
	/// Read through the current DataManager instance, so after a restart it reflects the newly
	/// loaded data.
	/// </summary>
	static Goods Fish { get { return DataManager.instance.userData.fish; } }

	[Fact]
	public void TogglesAndTiltModeSurviveARestart()
	{
		string dir = StartToTitle();
		OpenOptions();
		Assert.Contains("Joystick", Host.Show(Opt + "BtnTilt"));

		Assert.True(Host.Tap(Opt + "BtnBgm"));
		Assert.True(Host.Tap(Opt + "BtnFx"));
		Assert.True(Host.Tap(Opt + "BtnTilt"));
		Assert.Equal(0, EngineHost.ErrorCount);

		// Restarts on the same folder: the three taps only count if they came back from disk.
		StartToTitle(dir);
		OpenOptions();
		Assert.False(Host.Find(Opt + "BtnBgm").GetComponent<OnOffButtonObject>().isOn);
		Assert.False(Host.Find(Opt + "BtnFx").GetComponent<OnOffButtonObject>().isOn);
		Assert.False(GameManager.instance.options.isBgmOn);
		string tilt = Host.Show(Opt + "BtnTilt");
		Assert.Contains("Tilt 0", tilt);   // JOYSTICK, the last mode, wraps round to 0 degrees
		Assert.DoesNotContain("Joystick", tilt);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void MusicOffSurvivesAPauseAndContinue()
	{
		StartToTitle();
		OpenOptions();
		Assert.True(Host.Tap(Opt + "BtnBgm"));
		Assert.True(Host.Tap(Opt + "BtnFx"));
		Assert.True(Host.Tap(Opt + "BtnClose"));
		Assert.True(Host.Tap("BtnPlay"));
		Assert.True(EngineHost.RunUntil(() => Host.Find("Stage_1") != null && !Host.IsLocked(), 10f));
		Assert.True(Host.Tap("Stage_1"));
		Assert.True(EngineHost.RunUntil(() => PlayManager.instanceEnabled && PlayManager.instance.GetGameStatus() == PlayManager.STATE.PLAY && !Host.IsLocked(), 15f));
		Assert.True(Host.Tap("BtnPause"));
		EngineHost.RunSeconds(1f);

		// Continue without opening the pause popup's option list.
		Assert.True(Host.Tap("Panel_Pause(Clone)/Panel/BtnContinue"));
		EngineHost.RunSeconds(1f);
		// A new GameOptions rather than GameManager's live one, checking that pausing and
		// continuing left both sounds off.
		GameOptions saved = new GameOptions();
		Assert.False(saved.isBgmOn);
		Assert.False(saved.isFxSoundOn);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void LanguageChangeIsSavedAndReloadsTheScene()
	{
		StartToTitle();
		OpenOptions();
		Assert.True(Host.Tap(Opt + "BtnLanguage"));
		EngineHost.Step();
		Transform list = Host.Find(Opt + "Panel_Language/Scroll/Content").transform;
		// Five languages. Child 0, English, is the current language, so its button is disabled.
		Assert.Equal(5, list.childCount);
		Assert.False(list.GetChild(0).GetComponent<Button>().interactable);   // English, the current one

		// The child index is the LANGUAGE_CODE value, so the list follows the enum's order.
		Assert.True(UnityEngine.EventSystems.Pointer.Tap(list.GetChild((int)TextLocalization.LANGUAGE_CODE.JP).gameObject));
		// Captured before closing, since closing the language panel starts the reload.
		TitleSceneManager before = TitleSceneManager.instance;
		Assert.True(Host.Tap(Opt + "Panel_Language/BtnClose"));

		Assert.True(TitleReloaded(before));
		Assert.Equal(TextLocalization.LANGUAGE_CODE.JP, TextLocalization.GetCurLanguage());
		Assert.Equal((int)TextLocalization.LANGUAGE_CODE.JP, PlayerPrefs.GetInt(TextLocalization.PREF_KEY, 0));
		Assert.Equal(0, EngineHost.ErrorCount);
		TextLocalization.SetCurLanguage(TextLocalization.LANGUAGE_CODE.EN);   // the texts are static: English for the next tests
	}

	[Fact]
	public void KnownCouponPaysOnceUnknownIsRefused()
	{
		string dir = StartToTitle();
		OpenOptions();

		// From 0 fish, WELCOME100 pays 100: the template's {1} becomes "100", and both the stored
		// amount and the top bar show it.
		Assert.Equal(TextLocalization.GetLocalText("coupon_complete_description").Replace("{1}", "100"), Redeem("WELCOME100"));
		Assert.Equal(100, Fish.GetAmount());
		Assert.Equal("100", ButtonInfo.instance.top.fishText.text);

		StartToTitle(dir);   // the server keeps the used coupon
		OpenOptions();
		// err03 is the reply for a coupon already used; err02 is the reply for an unknown code.
		Assert.Equal(TextLocalization.GetLocalText("coupon_err03"), Redeem("WELCOME100"));
		Assert.Equal(TextLocalization.GetLocalText("coupon_err02"), Redeem("NO-SUCH-CODE"));
		// A reply that says the redemption failed pays nothing, even with detail 0.
		Host.Find(Opt.TrimEnd('/')).GetComponent<GUIOptionCtrl>().OnCouponReward(true, "{\"success\":false,\"detail\":0,\"item\":100}");
		Assert.Equal(TextLocalization.GetLocalText("coupon_err02"), ReadPopup());
		// The refused reply left the saved fish at the 100 paid earlier.
		Assert.Equal(100, Util.ES2Load<int>("save_data", "fish"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void CloudSaveThenLoadBringsTheSaveBack()
	{
		string dir = StartToTitle(fish: 10);
		OpenOptions();
		Assert.Equal(TextLocalization.GetLocalText("SUCC_SAVE_UPLOAD"), Cloud("BtnCloudSave"));
		ReadPopup();
		// Local progress moves to 100 fish after the upload of 10, so loading the backup must
		// bring 10 back.
		Fish.AddAmount(90);
		Fish.Save();

		StartToTitle(dir);   // the server keeps the backup
		OpenOptions();
		Assert.Equal(TextLocalization.GetLocalText("SUCC_SAVE_DOWNLOAD"), Cloud("BtnCloudLoad"));
		TitleSceneManager before = TitleSceneManager.instance;
		ReadPopup();

		// The game starts over from the splash with the save brought back.
		Assert.True(TitleReloaded(before));
		// 10 rather than 100 shows the cloud copy replaced the local save.
		Assert.Equal(10, Fish.GetAmount());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void CloudLoadBehindTheLocalProgressIsRefused()
	{
		StartToTitle(fish: 10);
		CloudSaveManager.instance.SaveGame();   // the backup a purchase makes
		EngineHost.RunSeconds(0.5f);
		OpenOptions();
		// The save row as it stood at the backup, reused below as the payload of a failed reply.
		string older = Convert.ToBase64String(Util.ES2LoadRow("save_data"));
		// Clearing stage 3 only locally puts local progress ahead of the backup, which is why the
		// load is refused.
		DataManager.instance.userData.cleared_stage_no.SetValue(3);
		DataManager.instance.userData.SaveUserData();

		Assert.Equal(TextLocalization.GetLocalText("SERVERDATA_LOAD_FAIL"), Cloud("BtnCloudLoad"));
		Assert.Equal(3, Util.ES2Load<int>("save_data", "cleared_stage_no"));

		// Replies that say the load or the save failed change nothing and tell no success.
		ReadPopup();
		GUIOptionCtrl options = Host.Find(Opt.TrimEnd('/')).GetComponent<GUIOptionCtrl>();
		options.OnLoadData(true, "{\"success\":false,\"info\":0,\"detail\":\"" + older + "\"}");
		Assert.Equal(TextLocalization.GetLocalText("SERVERDATA_LOAD_FAIL"), ReadPopup());
		Assert.Equal(3, Util.ES2Load<int>("save_data", "cleared_stage_no"));
		options.OnSaveData(true, "{\"success\":false,\"info\":1}");
		// Only checks that no success message shows; the failure text itself is not pinned down.
		Assert.NotEqual(TextLocalization.GetLocalText("SUCC_SAVE_UPLOAD"), ReadPopup());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void MailsQueuedInTheServersFileAreAppliedOnce()
	{
		string dir = StartToTitle();
		// Both mails carry this player's userId.
		string user = "{\"userId\":\"" + NetworkAPI.instance.userID + "\",";
		// Written while the game runs; it takes effect on the next StartToTitle(dir).
		File.WriteAllText(Path.Combine(dir, "server.json"), "{\"mails\":[" + user + "\"gift\":\"ice\",\"amount\":7}," + user + "\"gift\":\"package\",\"id\":1}]}");

		StartToTitle(dir);   // the title takes one mail a visit
		string gift = TextLocalization.GetLocalText("GIFT_DESCRIPTION");
		// The first visit applies only the ice mail: GOODS_TYPE_2 with amount 7, saved as 7 ice.
		Assert.Equal(gift.Replace("{0}", TextLocalization.GetLocalText("GOODS_TYPE_2")).Replace("{1}", "7"), ReadPopup());
		Assert.Equal(7, Util.ES2Load<int>("save_data", "ice"));

		StartToTitle(dir);   // the starter package, with no shop open
		Assert.Contains(gift.Replace("{0}", TextLocalization.GetLocalText("PACKAGE_1")).Replace("{1}", "1"), Host.Show(Bars + "PopupCanvas"));
		// The starter package raised fish from 0 to 300.
		Assert.Equal(300, Util.ES2Load<int>("save_data", "fish"));
		Assert.Equal(0, EngineHost.ErrorCount);

		// A third visit shows no popup and the amounts stay the same, so each mail was applied
		// once.
		StartToTitle(dir);
		Assert.Null(Host.Find(Popup + "Contents"));
		Assert.Equal(7, DataManager.instance.userData.ice.GetAmount());
		Assert.Equal(300, Fish.GetAmount());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void SignOutNeedsTheNicknameThenStartsOver()
	{
		StartToTitle(fish: 50);
		OpenOptions();
		Assert.True(Host.Tap(Opt + "BtnSignOut"));
		EngineHost.Step();

		Assert.True(Host.Type(Opt + "Panel_SignOut/NickInput", "Somebody"));
		Assert.True(Host.Tap(Opt + "Panel_SignOut/BtnRun"));
		// A wrong nickname makes the Impossible text fully opaque, and a second later the save
		// still holds 50 fish.
		Assert.Equal(1f, Host.Find(Opt + "Panel_SignOut/Impossible").GetComponent<Text>().color.a);
		EngineHost.RunSeconds(1f);
		Assert.Equal(50, Util.ES2Load<int>("save_data", "fish"));

		// The signed-in player's name, in any case.
		Assert.True(Host.Type(Opt + "Panel_SignOut/NickInput", Social.localUser.userName.ToUpper()));
		TitleSceneManager before = TitleSceneManager.instance;
		Assert.True(Host.Tap(Opt + "Panel_SignOut/BtnRun"));
		Assert.True(TitleReloaded(before));
		// After the reload both the live data and the save file hold 0 fish.
		Assert.Equal(0, Fish.GetAmount());
		Assert.Equal(0, Util.ES2Load<int>("save_data", "fish"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
