/*
 * Starts the game from a fresh save folder and checks the title screen, the screen history kept by
 * GameSceneManager, the yes-or-no popup and the keyed lock screen. StartToTitle seeds fish and ice
 * counts before Host.Start and waits until the title is active; every test calls it first. Each
 * assert follows EngineHost.Step, RunSeconds or RunUntil, since nothing advances between those
 * calls.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Start-up to the title, the screen history, the default popup and the keyed screen locks, run through the
/// example host's scenes.
/// </summary>
[Collection("Engine")]
public class StartupTests
{
	/// <summary>
	/// Path prefix of the bar object under the canvas; Unity appends "(Clone)" to the name of
	/// instantiated copies.
	/// </summary>
	const string Bars = "Canvas/ButtonInfo(Clone)/";

	static void StartToTitle(int fish, int ice)
	{
		// A unique folder per call keeps each test's saves apart.
		string dir = Path.Combine(Path.GetTempPath(), "startup_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		Util.ES2Save<int>("save_data", "fish", fish);
		Util.ES2Save<int>("save_data", "ice", ice);

		TestSetup.NewProcess();
		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		EngineHost.RunSeconds(1f);
	}

	/// <summary>
	/// Builds the hierarchy path by prepending each parent's name. For example, "Popup" under
	/// "Canvas" gives "Canvas/Popup", which lets Host.Tap reach buttons inside a popup created at
	/// run time.
	/// </summary>
	static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}

	[Fact]
	public void StartUpReachesTheTitleWithTheSavedCounts()
	{
		StartToTitle(123, 7);

		Assert.Equal(GameSceneManager.TYPE.TITLE, GameSceneManager.GetCurrentScene());
		Assert.Equal("123", ButtonInfo.instance.top.fishText.text);
		Assert.Equal("7", ButtonInfo.instance.top.iceText.text);
		Assert.True(ButtonInfo.instance.top.gameObject.activeInHierarchy);
		Assert.Equal(123, DataManager.instance.userData.fish.GetAmount());
	}

	[Fact]
	public void BackReturnsAlongTheHistory()
	{
		StartToTitle(0, 0);

		Host.Tap(Bars + "BottomArea/Bottom/TitleGroup/BtnCharacter");
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneCharacter", 5f));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(GameSceneManager.TYPE.CHARACTERS, GameSceneManager.GetCurrentScene());
		// GetPreviewScene gives the screen one step back in the history.
		Assert.Equal(GameSceneManager.TYPE.TITLE, GameSceneManager.GetPreviewScene());

		// Loading a screen already in the history removes the older copy: still one step back to the title.
		GameSceneManager.LoadScene(GameSceneManager.TYPE.CHARACTERS);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(GameSceneManager.TYPE.TITLE, GameSceneManager.GetPreviewScene());

		Host.Tap(Bars + "BottomArea/Bottom/BackGroup/BtnBack");
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 5f));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(GameSceneManager.TYPE.TITLE, GameSceneManager.GetCurrentScene());
		// After going back only the title remains in the history, so no previous screen exists and
		// NONE is returned.
		Assert.Equal(GameSceneManager.TYPE.NONE, GameSceneManager.GetPreviewScene());
	}

	[Fact]
	public void YesOrNoPopupRunsTheChosenHandlerAndCloses()
	{
		StartToTitle(0, 0);
		int yes = 0;
		CommonPopup no = null;

		// The yes handler counts calls, and the no handler stores the popup it receives, so a
		// non-null value shows the no path ran. Btn0 runs only the yes handler. popup == null uses
		// Unity's overloaded equality, which is true once the object is destroyed.
		GameObject popup = GameManager.instance.LoadYesOrNoPopup("Title", "Question?", () => yes++, p => no = p);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Question?", popup.GetComponent<CommonPopup>().m_contentsText.text);
		Host.Tap(PathOf(popup) + "/BG/Buttons2/Btn0");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1, yes);
		Assert.Null(no);
		Assert.True(popup == null);

		// A null title is accepted. BtnClose takes the no path, leaving yes at 1, and also
		// destroys the popup.
		popup = GameManager.instance.LoadYesOrNoPopup(null, "Again?", () => yes++, p => no = p);
		EngineHost.RunSeconds(0.5f);
		Host.Tap(PathOf(popup) + "/BG/BtnClose");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1, yes);
		Assert.NotNull(no);
		Assert.True(popup == null);
	}

	[Fact]
	public void KeyedLockOpensOnlyForItsKey()
	{
		StartToTitle(0, 0);

		// While locked with key "stage_pass", the character button tap is blocked, so the title
		// scene stays active.
		GameManager.instance.LockScreen(true, "stage_pass");
		EngineHost.Step();
		Host.Tap(Bars + "BottomArea/Bottom/TitleGroup/BtnCharacter");
		EngineHost.RunSeconds(1f);
		Assert.Equal("SceneTitle", SceneManager.GetActiveScene().name);

		// Unlocking with a different key or with null leaves the lock in place; only the matching
		// key removes it.
		GameManager.instance.LockScreen(false, "billing");
		GameManager.instance.LockScreen(false, null);
		EngineHost.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<LockScreen>() != null);

		GameManager.instance.LockScreen(false, "stage_pass");
		EngineHost.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<LockScreen>() == null);

		// A lock without a key opens for any caller.
		GameManager.instance.NetworkLockScreen(true);
		GameManager.instance.NetworkLockScreen(false, "purchase_item");
		EngineHost.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<LockScreen>() == null);

		// A key left blank in the inspector is loaded as an empty string: still a lock without a key.
		LockScreen blank = new GameObject("LockScreen").AddComponent<LockScreen>();
		blank.key = string.Empty;
		Assert.True(blank.UnLock());
		EngineHost.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<LockScreen>() == null);
	}
}
