using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Rules of the engine stand-in's values, services and UI that the game code relies on.
[Collection("Engine")]
public class EngineValuesTests : IDisposable
{
	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "enginevalues_" + Guid.NewGuid().ToString("N"));

	public EngineValuesTests()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(_dataPath);
		EngineHost.DataPath = _dataPath;
		PlayerPrefs.Reload();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		PlayerPrefs.Reload();
		try { Directory.Delete(_dataPath, true); } catch (IOException) { }
	}

	// NetworkAPI keeps the player's "user_id" in PlayerPrefs; it must still be there on the next start.
	[Fact]
	public void PlayerPrefsSurviveAReloadFromTheFile()
	{
		PlayerPrefs.SetString("user_id", "gAbC123==");
		PlayerPrefs.SetInt("count", 7);
		PlayerPrefs.SetFloat("volume", 0.25f);

		PlayerPrefs.Reload(); // forget the memory: the next call reads playerprefs.txt

		Assert.True(File.Exists(Path.Combine(_dataPath, PlayerPrefs.FileName)));
		Assert.Equal("gAbC123==", PlayerPrefs.GetString("user_id", ""));
		Assert.Equal(7, PlayerPrefs.GetInt("count", 0));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("volume", 1f));
		Assert.Equal("none", PlayerPrefs.GetString("missing", "none"));
		Assert.Equal(-1, PlayerPrefs.GetInt("user_id", -1)); // another type's key gives the default
	}

	class Receiver : MonoBehaviour
	{
		public int got = -1;
		public int plainCalls;
		void OnSelect(int index) { got = index; }
		void OnPlain() { plainCalls++; }
	}

	// A button's persistent call (from prefab data) reaches the method by name, with its argument converted.
	[Fact]
	public void ButtonPersistentCallReachesTheMethodByNameWithItsArgument()
	{
		var root = new GameObject("Root");
		var receiver = root.AddComponent<Receiver>();
		var buttonObject = new GameObject("Button");
		buttonObject.transform.SetParent(root.transform);
		var button = buttonObject.AddComponent<Button>();
		button.onClick.AddPersistentCall(root, "OnSelect", "3");
		button.onClick.AddPersistentCall(root, "OnPlain", null);
		int runtime = 0;
		button.onClick.AddListener(() => runtime++);

		Assert.True(Pointer.Tap(buttonObject));
		Assert.Equal(3, receiver.got);
		Assert.Equal(1, receiver.plainCalls);
		Assert.Equal(1, runtime);

		button.interactable = false; // a disabled button ignores the touch
		Pointer.Tap(buttonObject);
		Assert.Equal(1, receiver.plainCalls);
		Assert.Equal(1, runtime);
	}

	// NoticePanel reads its texts and images through WWW; a file address is read from disk.
	[Fact]
	public void WwwReadsAFile()
	{
		string path = Path.Combine(_dataPath, "notice.txt");
		File.WriteAllText(path, "hello notice");

		var byPath = new WWW(path);
		var byUrl = new WWW(new Uri(path).AbsoluteUri);
		var missing = new WWW(Path.Combine(_dataPath, "nothing.txt"));

		Assert.True(byPath.isDone);
		Assert.False(byPath.keepWaiting);
		Assert.Null(byPath.error);
		Assert.Equal("hello notice", byPath.text);
		Assert.Equal("hello notice", byUrl.text);
		Assert.True(missing.isDone);
		Assert.NotNull(missing.error);
	}
}
