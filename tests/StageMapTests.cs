/*
 * Drives the game through its real scenes to check the story stage map. Each test seeds a fresh
 * save folder with a cleared-stage count and a fish count, then starts the host and taps through
 * the title into the map. It then taps a stage button or the stage pass and checks the active
 * scene, the Global fields, the on-screen stage title and the saved record. StartToStageMap must
 * run first in every test because it resets the engine state the checks read. Nothing moves
 * between calls unless EngineHost.RunUntil or RunSeconds is called, so each tap is followed by one
 * of them before the asserts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The stage map reached from the title: starting a stage, a locked stage, the stage pass.
/// </summary>
[Collection("Engine")]
public class StageMapTests
{
	/// <summary>
	/// A new temp folder per call keeps saves from earlier tests out. The two counts are written
	/// before Host.Start, so start-up reads them. With clearedStages at 1, stage 2 is the furthest
	/// open stage, as the first test relies on.
	/// </summary>
	static void StartToStageMap(int clearedStages, int fish = 0)
	{
		string dir = Path.Combine(Path.GetTempPath(), "stagemap_" + Guid.NewGuid().ToString("N"), "data");
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		TestSetup.NewProcess();
		Util.ES2Save<int>("save_data", "cleared_stage_no", clearedStages);
		Util.ES2Save<int>("save_data", "fish", fish);

		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		EngineHost.RunSeconds(1f);
		Assert.True(Host.Tap("BtnPlay"));
		// Until the loading overlay is gone (it covers the screen).
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneStageMap_Story" && !Loading.isLoading, 10f));
	}

	static string Title()
	{
		return Host.Find("Canvas/StageTitle").GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void TappingAnOpenStageStartsIt()
	{
		StartToStageMap(1);
		// Carriage returns are stripped so the expected dump matches whatever line endings
		// Host.Show produces.
		Assert.Contains("Stage_2 [button]\n    Name \"1-2\"\n  Stage_3", Host.Show("Canvas/FieldMap").Replace("\r", ""));

		Assert.True(Host.Tap("Stage_2"));
		Assert.Equal(0, EngineHost.ErrorCount);
		// The loading overlay fades in and the screen unlocks once the game scene is ready.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneGame" && !Loading.isLoading && !Host.IsLocked(), 10f));
		// Starting stage 2 on field 1 leaves stage 3 of the same field as the next stage.
		Assert.Equal(2, Global.instance.curStage.stage_key);
		Assert.Equal(2, Global.instance.currentStageKey);
		Assert.Equal(1, Global.instance.currentFieldNo);
		Assert.Equal(3, Global.instance.nextStageKey);
		Assert.Equal(1, Global.instance.nextFieldNo);
		Assert.True(Global.instance.isTryLastStage);
		// The map's stage data must be the very object the global holds, not an equal copy.
		Assert.Same(Global.instance.curStage, StageMapManager.curStageData);
	}

	[Fact]
	public void ALockedStageDoesNotStart()
	{
		// With nothing cleared, tapping Stage_3 only selects it: the title shows "1-3" and the
		// lock image appears, while the scene and curStage stay unchanged.
		StartToStageMap(0);

		Assert.True(Host.Tap("Stage_3"));
		EngineHost.RunSeconds(1f);
		Assert.Equal("SceneStageMap_Story", SceneManager.GetActiveScene().name);
		Assert.Null(Global.instance.curStage);
		Assert.Equal("1-3", Title());
		Assert.True(Host.Find("Canvas/ImgLock").activeSelf);

		// The stage pass refuses the locked stage too.
		Assert.True(Host.Tap("BtnStagePass"));
		EngineHost.RunSeconds(1f);
		// The cleared count still being 0 is what shows the pass was refused.
		Assert.Equal(0, DataManager.instance.userData.cleared_stage_no.GetValue());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void StagePassMovesToTheNextStageAndSavesTheRecord()
	{
		StartToStageMap(0);
		Assert.Equal("1-1", Title());

		Assert.True(Host.Tap("BtnStagePass"));
		// The pass locks the screen at once. One second later the screen is unlocked, the cursor
		// sits on Stage_2, stage 1 shows CLEAR, and the count 1 is in both the save key and a
		// freshly loaded StageRecord.
		Assert.True(Host.IsLocked());
		EngineHost.RunSeconds(1f);

		Assert.False(Host.IsLocked());
		Assert.Equal("1-2", Title());
		Assert.Same(Host.Find("Stage_2").GetComponent<StageButton>(), StageMapManager.selectedStageButton);
		Assert.Equal(Host.Find("Stage_2").transform.position, Host.Find("Canvas/HeroCursor").transform.position);
		Assert.True(Host.Find("Stage_2").GetComponent<StageButton>().isOpen);
		Assert.Contains("Clear \"CLEAR\"", Host.Show("Stage_1"));
		Assert.Equal(1, Util.ES2Load<int>("save_data", "cleared_stage_no", 0));
		StageRecord saved = new StageRecord();
		saved.Load();
		Assert.True(saved.GetStageRecord(1).isClear);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void StagePassOnAFieldsLastStageMovesToTheNextField()
	{
		// 24 cleared stages opens stage 25, the last on field 1. Passing it switches the map to
		// field 2, which has no Stage_25, opens only stage 26 and shows it as "2-1". Two seconds
		// allow for the field change.
		StartToStageMap(24);
		Assert.Equal("1-25", Title());

		Assert.True(Host.Tap("BtnStagePass"));
		EngineHost.RunSeconds(2f);

		Assert.Equal("SceneStageMap_Story", SceneManager.GetActiveScene().name);
		Assert.False(Host.IsLocked());
		Assert.Equal(2, Global.instance.currentFieldNo);
		Assert.Equal("2-1", Title());
		Assert.Null(Host.Find("Stage_25"));
		Assert.True(Host.Find("Stage_26").GetComponent<StageButton>().isOpen);
		Assert.False(Host.Find("Stage_27").GetComponent<StageButton>().isOpen);
		Assert.Equal(26, DataManager.instance.userData.stageRecord.openStageKey);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AnUnchangedCountNeverShowsAnotherValue()
	{
		StartToStageMap(0, 100);
		Assert.Equal("100", ButtonInfo.instance.top.fishText.text);

		// Every frame back to the title, whose new top bar starts again from the count shown before.
		Assert.True(Host.Tap("BtnBack"));
		// The wait stops as soon as the fish text differs from "100", or once the title manager
		// exists and the screen is unlocked. The next assert therefore catches any frame that drew
		// another count.
		Assert.True(EngineHost.RunUntil(() => ButtonInfo.instance.top.fishText.text != "100" || TitleSceneManager.instance != null && !Host.IsLocked(), 10f));
		Assert.Equal("100", ButtonInfo.instance.top.fishText.text);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
