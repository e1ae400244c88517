/*
 * The full game is driven through Host and EngineHost. Each test starts a fresh process with its
 * own data folder and waits for the title scene. It then taps UI paths or sends Host commands,
 * advances game time with RunSeconds or RunUntil, and asserts on scene objects, saved map files
 * and PlayerPrefs. Most tests end by checking that EngineHost.ErrorCount is zero, so any error
 * logged along the way fails them. Passing the same folder back to StartToTitle keeps the save
 * written by the earlier run, which the notice test relies on across restarts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Notices, toasts and pop messages, trigger forwarding, the map editor's helpers and the preference scene.
/// </summary>
[Collection("Engine")]
public class MiscTests
{
	/// <summary>
	/// This is the path prefix of the popup layer under the ButtonInfo clone; the notice panel's
	/// buttons are tapped below it.
	/// </summary>
	const string Popups = "Canvas/ButtonInfo(Clone)/PopupCanvas/";

	// Starts (or, given dir, restarts) the game up to the title.
	static string StartToTitle(string dir = null)
	{
		// Without a folder argument, a new unique folder is made, with the data folder one level
		// below that unique root.
		dir = dir ?? Path.Combine(Path.GetTempPath(), "misc_" + Guid.NewGuid().ToString("N"), "data");
		Directory.CreateDirectory(dir);
		// NewProcess resets game-wide state (SaveAndDataTests shows the selected hero returning to
		// the first). This makes a restart with the same folder behave like relaunching the app.
		TestSetup.NewProcess();
		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		// The extra second of game time lets the title's start-up settle before any tap.
		EngineHost.RunSeconds(1f);
		return dir;
	}

	static void PlayScene(string name)
	{
		StartToTitle();
		// The scene command jumps straight to the named scene, skipping the menus in between.
		Host.Command("scene " + name);
		EngineHost.RunSeconds(0.2f);
	}

	static NoticePanel OpenNotice()
	{
		NoticePanel panel = null;
		// The assignment inside the predicate captures the panel as soon as it exists. If 5
		// seconds pass first, the returned panel stays null.
		EngineHost.RunUntil(() => (panel = UnityEngine.Object.FindObjectOfType<NoticePanel>()) != null, 5f);
		// Another half second lets the panel finish opening before its buttons are tapped.
		EngineHost.RunSeconds(0.5f);
		return panel;
	}

	[Fact]
	public void NoticeImageIsCachedAndDontShowAgainIsKept()
	{
		string dir = StartToTitle();
		OpenNotice();
		// The first notice is closed so that the second one, which carries the image, opens.
		Assert.True(Host.Tap(Popups + "Panel_Notice(Clone)/BtnClose"));
		EngineHost.RunSeconds(0.5f);
		NoticePanel panel = OpenNotice();
		Assert.True(panel.notiImage.gameObject.activeSelf);
		// The second notice's image is kept on disk under server/EN in the data path.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "server/EN/notice_2.png")));

		// "Don't show again": saved for today, the panel closes and the next start skips the notice.
		Assert.True(Host.Tap(Popups + "Panel_Notice(Clone)/DontSeeAgain"));
		EngineHost.RunSeconds(0.5f);
		// Unity's overloaded == treats a destroyed object as null, so this checks that the panel
		// was destroyed. Assert.Null would not see that.
		Assert.True(panel == null);
		// Restarting with the same folder keeps the saved choice. Only one notice opens, and once
		// it is closed no panel remains.
		StartToTitle(dir);
		OpenNotice();
		Assert.True(Host.Tap(Popups + "Panel_Notice(Clone)/BtnClose"));
		EngineHost.RunSeconds(1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<NoticePanel>());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheTitleOpensTheServersNoticesOnceARun()
	{
		StartToTitle();

		NoticePanel panel = OpenNotice();
		// The first notice carries text only: no remaining time and no link button.
		Assert.StartsWith("Welcome", panel.notiText.text);
		Assert.False(panel.remainTimeObj.activeSelf);
		Assert.False(panel.btnLinkUrl.gameObject.activeSelf);

		Assert.True(Host.Tap(Popups + "Panel_Notice(Clone)/BtnClose"));
		EngineHost.RunSeconds(0.5f);
		Assert.True(panel == null);
		panel = OpenNotice();
		Assert.True(panel.notiImage.gameObject.activeSelf);
		// The second notice shows its remaining time, whose text here contains 2.
		Assert.Contains("2", panel.remainTimeText.text);
		Assert.True(panel.btnLinkUrl.gameObject.activeSelf);

		// Back on the title from the stage map: no notice again.
		Assert.True(Host.Tap(Popups + "Panel_Notice(Clone)/BtnClose"));
		// Returning from the stage map reloads the title within the same run, and that reload must
		// not reopen the notices.
		Assert.True(Host.Tap("BtnPlay"));
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneStageMap_Story" && !Host.IsLocked(), 10f));
		Assert.True(Host.Tap("BtnBack"));
		Assert.True(EngineHost.RunUntil(() => TitleSceneManager.instance != null && !Host.IsLocked(), 10f));
		EngineHost.RunSeconds(1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<NoticePanel>());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ToastAndPopMessageGoAwayAfterTheirTime()
	{
		StartToTitle();

		// Both the toast and the pop message last 1 second. At 0.5 s both are checked as shown,
		// and at 2.5 s both are checked as gone.
		ButtonInfo.instance.CreateToast("Saved", 1f);
		PopMessage pop = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/PopMessage")).GetComponent<PopMessage>();
		pop.SetData("Hello", PopMessage.POSITION.BOTTOM, 1f);
		EngineHost.RunSeconds(0.5f);
		// Show renders the hierarchy as indented text. Carriage returns are removed so the match
		// works with either line ending.
		Assert.Contains("Toast(Clone)\n    Text \"Saved\"", Host.Show("TopArea").Replace("\r", ""));
		Assert.True(pop.bottom.activeSelf);
		Assert.Equal("Hello", pop.message.text);

		EngineHost.RunSeconds(2f);
		Assert.DoesNotContain("Toast", Host.Show("TopArea"));
		// The pop message destroyed its own object once its time ran out.
		Assert.True(pop == null);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	// A receiver of the forwarded trigger, as a screen's script would be.
	class TriggerLog : MonoBehaviour
	{
		/// <summary>
		/// The last handler to run overwrites log, so each step's assertion sees only the latest
		/// event.
		/// </summary>
		public string log;
		void OnHit(Collider2D other) { log = "entered by " + other.name; }
		void OnLeave(Collider2D other) { log = "left by " + other.name; }
	}

	[Fact]
	public void TriggerIsForwardedToTheReceiverByName()
	{
		StartToTitle();
		TriggerLog receiver = new GameObject("Receiver").AddComponent<TriggerLog>();
		GameObject trigger = new GameObject("Trigger");
		trigger.AddComponent<BoxCollider2D>().isTrigger = true;
		CollideSender sender = trigger.AddComponent<CollideSender>();
		sender.Reciever = receiver.gameObject;
		sender.methodName = "OnHit";
		sender.methodExitName = "OnLeave";
		GameObject body = new GameObject("Body");
		body.AddComponent<BoxCollider2D>();
		// One physics step lets the two boxes overlapping at the origin report the trigger enter.
		EngineHost.Step();
		Assert.Equal("entered by Body", receiver.log);

		// Moving the body 5 units away ends the overlap of the two default-size boxes, so the next
		// step reports the exit.
		body.transform.position = new Vector3(5f, 0f, 0f);
		EngineHost.Step();
		Assert.Equal("left by Body", receiver.log);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void EditorUndoRemovesTheLastFootHold()
	{
		PlayScene("SceneMapEditor");
		Transform footholds = Host.Find("FootHolds").transform;
		Host.Command("type Piece 0 0 2");
		Host.Command("type Piece 1 1.5 4");
		GameObject second = footholds.GetChild(1).gameObject;
		// The second Piece command's arguments produce a SLIDE foothold.
		Assert.Equal(FootHold.TYPE.SLIDE, second.GetComponent<FootHold>().type);

		// Undo destroys the most recently added foothold, leaving only the first.
		Assert.True(Host.Tap("BtnUndo"));
		Assert.Equal(1, footholds.childCount);
		Assert.True(second == null);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	static string Entries(string file, string section)
	{
		// A saved map's section is read straight from disk and flattened to "type x y;" entries,
		// so two files can be compared entry by entry in order.
		LitJson.JsonData list = JsonIO.getTextToJsonData(File.ReadAllText(MapEditManager.GetMapPath(file)))["data"][section];
		string s = "";
		for (int i = 0; i < list.Count; i++)
			s += JsonIO.getIntValue(list[i], "type", 0) + " " + JsonIO.getFloatValue(list[i], "x") + " " + JsonIO.getFloatValue(list[i], "y") + ";";
		return s;
	}

	[Fact]
	public void EditorSavesALoadedMapWithItsVilliansAndEventFlags()
	{
		PlayScene("SceneMapEditor");
		// The built-in stage_20 is copied into the editor's map folder so that LoadName can find
		// it there.
		File.WriteAllText(MapEditManager.GetMapPath("stage_20"), Resources.Load<TextAsset>("MapData/stage/stage_20").text);
		Host.Command("type LoadName stage_20");
		EngineHost.RunSeconds(0.5f);
		Host.Command("type SaveName copy");
		// All three sections must match in order, which shows the save writes back exactly what
		// the load read.
		foreach (string section in new[] { "foothold", "villian", "eventflag" })
			Assert.Equal(Entries("stage_20", section), Entries("copy", section));
		Assert.Contains("EventFlag_IceWall", Host.Show("EventFlags"));

		Assert.True(Host.Tap("BtnClear"));
		// Clear empties both the villains and the event flags.
		Assert.Equal(0, Host.Find("Villians").transform.childCount + Host.Find("EventFlags").transform.childCount);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ChangeStageSelectsTheCurrentStageFile()
	{
		PlayScene("SceneMapEditor");
		Host.Command("type Piece 0 0 2");
		Host.Command("type SaveName a");
		Host.Command("type SaveName b");
		// Two files are saved, then a is loaded, so the file list should select a.
		Host.Command("type LoadName a");

		Assert.True(Host.Tap("BtnFiles"));
		UnityEngine.UI.Dropdown dropdown = Host.Find("StageList").GetComponent<UnityEngine.UI.Dropdown>();
		Assert.Equal(2, dropdown.options.Count);
		// The dropdown's value is the selected index; with two files, a.json is the selected
		// entry.
		Assert.Equal("a.json", dropdown.options[dropdown.value].text);

		Host.Command("type LoadName b");
		Assert.True(Host.Tap("BtnFiles"));
		// Reopening the list after loading b moves the selection to index 1 and updates the
		// caption.
		Assert.Equal(1, dropdown.value);
		Assert.Equal("b.json", dropdown.captionText.text);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void PreferenceDefaultsAreSetOnceAndRestored()
	{
		PlayScene("ScenePreference");
		// With no saved preference, the tilt sensitivity starts at 1.
		Assert.Equal(1f, PreferenceManager.tiltSensitivity);
		// A single DataManager after a direct scene jump shows that it is not duplicated.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<DataManager>());

		// The value written before the scene reloads is kept rather than overwritten, so defaults
		// are only set when nothing is saved.
		PlayerPrefs.SetFloat(PreferenceManager.KEY_TILT_SENSITIVITY, 2.5f);
		Host.Command("scene ScenePreference");
		Assert.Equal(2.5f, PreferenceManager.tiltSensitivity);

		Assert.True(Host.Tap("BtnDefault"));
		Assert.Equal(1f, PreferenceManager.tiltSensitivity);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
