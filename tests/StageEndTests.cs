/*
 * Each test builds a fresh save with the chosen fish, cleared stage count and igloo level before
 * launch. It then goes from the title to the stage map and taps the stage button as a player
 * would, so the play scene is reached through the stage map's own flow. The stage is ended by
 * calling the hero's StageClear or Die. Game time is then stepped through the clear panel's
 * delayed opening and count-up, the game over panel and the pause popup, with checks on panel
 * texts, saved records and goods, the next scene and achievements. At and Playing also wait for
 * the input lock to drop, so no tap is sent mid-transition.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The end of a stage played from the stage map: the clear panel, the game over panel with continue, the
/// pause popup.
/// </summary>
[Collection("Engine")]
public class StageEndTests
{
	const string Clear = "Panel_StageClear(Clone)/Panel/";

	// A fresh save with the given fish, cleared stages and igloo level; title, stage map, stage `key` until it plays.
	static void PlayStage(int key, int fish = 0, int cleared = 0, int iglu = 0)
	{
		string dir = Path.Combine(Path.GetTempPath(), "stageend_" + Guid.NewGuid().ToString("N"), "data");
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		TestSetup.NewProcess();
		// These are written after NewProcess and before Start, so the game loads them at launch.
		Util.ES2Save<int>("save_data", "fish", fish);
		Util.ES2Save<int>("save_data", "cleared_stage_no", cleared);
		Util.ES2Save<int>("save_data", "igluLevel", iglu);

		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		EngineHost.RunSeconds(1f);
		Assert.True(Host.Tap("BtnPlay"));
		Assert.True(EngineHost.RunUntil(() => At("SceneStageMap_Story"), 10f));
		// Stage buttons on the map are named "Stage_" followed by the stage key.
		Assert.True(Host.Tap("Stage_" + key));
		Assert.True(EngineHost.RunUntil(() => Playing(), 15f));
	}

	static bool At(string scene)
	{
		return SceneManager.GetActiveScene().name == scene && !Host.IsLocked();
	}

	static bool Playing()
	{
		return PlayManager.instanceEnabled && PlayManager.instance.GetGameStatus() == PlayManager.STATE.PLAY && !Host.IsLocked();
	}

	static string Text(string path)
	{
		return Host.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void AClearSavesTheRecordPaysTheNewFishAndNextPlaysTheNextStage()
	{
		PlayStage(1);
		// With a previous best of 2, collecting 5 fish is a gain of 3, which is the saved fish
		// total checked below, starting from 0.
		Global.instance.curStageRecordData.totalFish = 2;   // the stage's best so far
		PlayManager.instance.SetFishCount(5);
		PlayManager.instance.hero.StageClear();

		// The panel shows after a second; its buttons wait until it has opened.
		EngineHost.RunSeconds(1.2f);
		// After this first tap the current stage is still 1; only the second tap below starts
		// stage 2.
		Assert.True(Host.Tap(Clear + "BtnNext"));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1, Global.instance.curStage.stage_key);

		// Five fish also earn the stage's ice.
		Assert.Equal(3, Util.ES2Load<int>("save_data", "fish", 0));
		Assert.Equal(1, Util.ES2Load<int>("save_data", "ice", 0));
		StageRecord saved = new StageRecord();
		saved.Load();
		Assert.Equal(5, saved.GetStageRecord(1).totalFish);
		Assert.True(saved.GetStageRecord(1).isClear && saved.GetStageRecord(1).isGotIce);
		// Clearing stage 1 opens stage 2.
		Assert.Equal(2, saved.openStageKey);

		Assert.True(Host.Tap(Clear + "BtnNext"));
		Assert.True(EngineHost.RunUntil(() => Playing(), 10f));
		Assert.Equal(2, Global.instance.curStage.stage_key);
		Assert.Equal("SceneGame", SceneManager.GetActiveScene().name);
		// The clear panel is gone once the next stage plays.
		Assert.Null(Host.Find("Panel_StageClear(Clone)"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheCountEndsOnTheTotalsAndSkippingGivesTheSame(bool skip)
	{
		PlayStage(2, cleared: 1);
		PlayManager play = PlayManager.instance;
		play.SetFishCount(3);
		play.AddGameScore(500);
		// This is the total before this clear, used to check the cumulative line.
		int before = DataManager.instance.userData.stageRecord.GetTotalScore();
		play.hero.StageClear();
		// The expected total is 3000 for the 3 fish, plus the time score, plus the 500 added.
		int total = 3000 + play.GetTimeScore() + 500;

		// 1.6 s lets the panel open before a skip tap. Without a skip, 8 more seconds let the
		// count finish on its own.
		EngineHost.RunSeconds(1.6f);
		if (skip)
			Assert.True(Host.Tap("Panel_StageClear(Clone)/Panel"));
		else
			EngineHost.RunSeconds(8f);
		// One more step lets the final values reach the texts.
		EngineHost.Step();

		Assert.Equal(string.Format("{0:n0}", total), Text(Clear + "TotalScore"));
		Assert.Equal(string.Format("{0:n0}", before + total), Text(Clear + "CumulativeScore"));
		// No bonus marks were scored, so the bonus line reads 0.
		Assert.Equal("0", Text(Clear + "BonusScore"));
		// Stage 2 had no earlier record, so the new-record mark is shown.
		Assert.NotNull(Host.Find(Clear + "NewRecord"));
		// The saved stage score equals the total shown.
		Assert.Equal(total, DataManager.instance.userData.stageRecord.GetStageScore(2));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AfterStageTenTheRecommendPopupOpensAndALowIglooSendsNextToTheTitle()
	{
		PlayStage(10, cleared: 9);
		PlayManager.instance.hero.StageClear();
		EngineHost.RunSeconds(2f);
		// BtnNever turns the recommend popup off for good, which IsAvailable confirms.
		Assert.True(Host.Tap("PopupCanvas/Popup_Recommend(Clone)/BtnNever"));
		EngineHost.Step();
		Assert.False(GUIRecommendCtrl.IsAvailable());
		// Clearing stage 10 reports its achievement to the local social platform.
		Assert.True(((LocalSocialPlatform)Social.Active).achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_STAGE_10"));

		// Igloo level 0 plays up to stage 10.
		Assert.True(Host.Tap(Clear + "BtnNext"));
		EngineHost.RunSeconds(0.5f);
		// Next from stage 10 shows NEED_IGLOO, and its OK sends the player to the title.
		Assert.Equal(TextLocalization.GetLocalText("NEED_IGLOO"), Text("Popup_Default(Clone)/BG/Contents"));
		Assert.True(Host.Tap("Popup_Default(Clone)/BG/Buttons1/Btn0"));
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void BackFromAFieldsLastStagePlaysItsCutSceneThenTheNextFieldsMap()
	{
		// Stage 25 is the last stage of field 1, so Back plays the cut scene first.
		PlayStage(25, cleared: 24);
		PlayManager.instance.hero.StageClear();
		EngineHost.RunSeconds(2f);
		Assert.True(Host.Tap(Clear + "BtnBack"));
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneCutAnimation", 5f));
		EngineHost.Step();
		Assert.Equal("CUT1", Text("Canvas/CutText"));
		Assert.True(EngineHost.RunUntil(() => At("SceneStageMap_Story"), 10f));
		// "2-1" names the first stage of field 2.
		Assert.Equal("2-1", Text("Canvas/StageTitle"));
		Assert.Null(Host.Find("Stage_25"));
		Assert.True(Host.Find("Stage_26").GetComponent<StageButton>().isOpen);
		// The hero cursor is placed on stage 26's button.
		Assert.Equal(Host.Find("Stage_26").transform.position, Host.Find("Canvas/HeroCursor").transform.position);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>
	/// 25 fish can pay the price of 20; 19 fish cannot.
	/// </summary>
	[Theory]
	[InlineData(25, true)]
	[InlineData(19, false)]
	public void ContinueCostsTwentyFish(int fish, bool revives)
	{
		PlayStage(1, fish);
		PlayManager.instance.hero.Die();
		EngineHost.RunSeconds(2.5f);
		Assert.Equal("20", Text("Panel_GameOver(Clone)/Panel/BtnContinue/Fish"));

		Assert.True(Host.Tap("Panel_GameOver(Clone)/Panel/BtnContinue"));
		EngineHost.RunSeconds(0.5f);
		if (revives)
		{
			// Confirming the two-button popup spends the fish and revives the hero.
			Assert.True(Host.Tap("Popup_Default(Clone)/BG/Buttons2/Btn0"));
			EngineHost.RunSeconds(1f);
			Assert.Null(Host.Find("Panel_GameOver(Clone)"));
			Assert.False(PlayManager.instance.hero.IsDie());
			Assert.Equal(PlayManager.STATE.PLAY, PlayManager.instance.GetGameStatus());
		}
		else
		{
			Assert.Equal(TextLocalization.GetLocalText("POP_FISH_DESC"), Text("Popup_Default(Clone)/BG/Contents"));
			Assert.True(PlayManager.instance.hero.IsDie());
		}
		// Only a revive spends fish: 25 leaves 5, while 19 stays at 19.
		Assert.Equal(revives ? fish - 20 : fish, Util.ES2Load<int>("save_data", "fish", 0));
		StageRecord saved = new StageRecord();
		saved.Load();
		// The record shows one retry in both cases.
		Assert.Equal(1, saved.GetStageRecord(1).retryCount);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void PauseContinueResumesAndRestartReloadsTheStageOnce()
	{
		PlayStage(1);
		Assert.True(Host.Tap("BtnPause"));
		EngineHost.RunSeconds(1f);
		// The pause sets timeScale to 0, and a further second leaves playTime unchanged.
		Assert.Equal(0f, Time.timeScale);
		float played = PlayManager.instance.playTime;
		EngineHost.RunSeconds(1f);
		// playTime is cast to float to compare with the value read before.
		Assert.Equal(played, (float)PlayManager.instance.playTime);

		Assert.True(Host.Tap("Panel_Pause(Clone)/Panel/BtnContinue"));
		Assert.True(EngineHost.RunUntil(() => Time.timeScale == 1f && !GameManager.instance.isGamePause, 5f));
		EngineHost.RunSeconds(1f);
		Assert.True(PlayManager.instance.playTime > played);
		Assert.Null(Host.Find("Panel_Pause(Clone)"));

		int loads = 0;
		// Counting sceneLoaded events shows that Restart loads the scene exactly once.
		UnityEngine.Events.UnityAction<Scene, LoadSceneMode> count = (s, m) => loads++;
		SceneManager.sceneLoaded += count;
		Assert.True(Host.Tap("BtnPause"));
		EngineHost.RunSeconds(1f);
		Assert.True(Host.Tap("Panel_Pause(Clone)/Panel/BtnRestart"));
		Assert.True(EngineHost.RunUntil(() => loads > 0 && Playing(), 15f));
		EngineHost.RunSeconds(2f);
		// The handler is removed before the final asserts so it does not count loads after this
		// test.
		SceneManager.sceneLoaded -= count;
		Assert.Equal(1, loads);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
