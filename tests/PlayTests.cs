/*
 * Each test boots the game to the title in a fresh folder. It then sets the tilt mode, the device
 * acceleration and the chosen stage on the game's globals, the way the stage map would, and loads
 * the play scene directly. StartStage returns only once PlayManager reports PLAY. The tests then
 * run game time until Ended sees a clear or a game over, and check the hero, score, fish and
 * indicator texts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Playing a stage in the example host's game scene, from the countdown to a clear or a game over.
/// </summary>
[Collection("Engine")]
public class PlayTests
{
	// Starts the game as a player does, then the stage as the stage map does; returns once the countdown has ended.
	static PlayManager StartStage(int key, GameOptions.TILT_MODE mode, float tiltX)
	{
		string dir = Path.Combine(Path.GetTempPath(), "play_" + Guid.NewGuid().ToString("N"), "data");
		Directory.CreateDirectory(dir);
		// The data path is set before Reset so that the reset uses the new folder.
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		TestSetup.NewProcess();
		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));

		GameManager.instance.options.tiltMode = mode;
		// Only x follows tiltX. The last test shows z is kept as the initial z, while x is zeroed
		// there.
		Input.acceleration = new Vector3(tiltX, -0.26f, -0.97f);
		// Both the stage data and its key are set on Global.
		Global.instance.curStage = DataManager.instance.stageDataManager.GetData(key);
		Global.instance.currentStageKey = key;
		GameSceneManager.LoadScene(GameSceneManager.TYPE.PLAY_GAME);
		// instanceEnabled is checked first so that instance is not read before the play scene has
		// created it.
		Assert.True(EngineHost.RunUntil(() => PlayManager.instanceEnabled && PlayManager.instance.GetGameStatus() == PlayManager.STATE.PLAY, 10f));
		return PlayManager.instance;
	}

	static bool Ended(PlayManager play)
	{
		// Either end state counts as ended, so callers then check which one it was.
		return play.GetGameStatus() == PlayManager.STATE.STAGE_CLEAR || play.GetGameStatus() == PlayManager.STATE.GAME_OVER;
	}

	[Fact]
	public void TiltTowardTheFootholdsClearsTheStageWithTheFishCounted()
	{
		// Stage 2's footholds drift right: a steady tilt to the right follows them.
		PlayManager play = StartStage(2, GameOptions.TILT_MODE.DEGREE_15, 0.05f);
		// Outside JOYSTICK mode the on-screen joystick is hidden.
		Assert.False(play.joyStick.activeSelf);
		// The hidden joystick takes no drag.
		Assert.False(Host.Joystick(-1f));

		// The run is capped at 30 seconds of game time.
		Assert.True(EngineHost.RunUntil(() => Ended(play), 30f));
		Assert.Equal(PlayManager.STATE.STAGE_CLEAR, play.GetGameStatus());
		Assert.True(play.hero.IsClear());
		Assert.Equal(5, play.GetFishCount());
		// The fish count is checked both in PlayManager and in the indicator's text.
		Assert.Equal("5", Host.Find("Indicator/StoryMode/Fish/Count").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(play.playTime > 0f);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void SteeredAwayFromTheFootholdsTheHeroFallsToAGameOver()
	{
		// In the joystick mode the tilt toward the footholds is ignored; the joystick pushed left loses the hero.
		PlayManager play = StartStage(2, GameOptions.TILT_MODE.JOYSTICK, 0.05f);
		Assert.True(play.joyStick.activeSelf);
		// In this mode the joystick is shown, so the drag is taken and Joystick returns true.
		Assert.True(Host.Joystick(-1f));

		Assert.True(EngineHost.RunUntil(() => Ended(play), 30f));
		Assert.Equal(PlayManager.STATE.GAME_OVER, play.GetGameStatus());
		Assert.True(play.hero.IsDie());
		// An x below -1 shows that the hero left to the left side.
		Assert.True(play.hero.transform.position.x < -1f);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AVillainGetsTheHeroOnlyWhenDangerous()
	{
		PlayManager play = StartStage(1, GameOptions.TILT_MODE.JOYSTICK, 0f);
		GameObject closed = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Map/Villian_StarFish"));
		// A starfish placed on the hero does not end the game within 0.3 s.
		closed.transform.position = play.hero.transform.position;
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(PlayManager.STATE.PLAY, play.GetGameStatus());
		// The starfish is removed so it cannot affect the swordfish check.
		UnityEngine.Object.Destroy(closed);

		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Map/Villian_SwordFish")).transform.position = play.hero.transform.position;
		// A swordfish on the same spot ends the play within 2 s, as a game over.
		Assert.True(EngineHost.RunUntil(() => Ended(play), 2f));
		Assert.Equal(PlayManager.STATE.GAME_OVER, play.GetGameStatus());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ABonusMarkTouchedScoresAndAMissedOneFails()
	{
		// Stage 1 goes straight up: one mark on the way, one aside.
		PlayManager play = StartStage(1, GameOptions.TILT_MODE.JOYSTICK, 0f);
		Assert.Equal(2, play.GetBonusMarkRemainCount());

		Assert.True(EngineHost.RunUntil(() => Ended(play), 30f));
		// The extra 1.5 s lets scoring after the end finish before the values are read.
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(1000, play.GetGameScore());
		Assert.Equal(1, play.GetBonusMarkSuccessCount());
		Assert.Equal(1, play.GetBonusMarkRemainCount());
		// The failed count is a private ObscuredInt, so it is read by reflection and cast to int
		// before comparing.
		object failed = typeof(PlayManager).GetField("bonusMarkFailedCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(play);
		Assert.Equal(1, (int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)failed);
		// No mark is left among the event flags once both have been counted, whether touched or
		// missed.
		Assert.Empty(play.mapManager.eventFlagParent.GetComponentsInChildren<BonusScoreMark>());
		// The indicator shows the score with a thousands separator.
		Assert.Equal("1,000", IndicatorInfo.instance.gameScoreText.text);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheTiltModesGiveTheInitialTilt()
	{
		PlayManager play = StartStage(1, GameOptions.TILT_MODE.JOYSTICK, 0.3f);
		GameOptions.TILT_MODE[] modes = { GameOptions.TILT_MODE.DEGREE_0, GameOptions.TILT_MODE.DEGREE_15, GameOptions.TILT_MODE.DEGREE_30, GameOptions.TILT_MODE.DEGREE_45, GameOptions.TILT_MODE.JOYSTICK };
		// These are the expected angles for each mode; JOYSTICK uses the 15-degree tilt.
		float[] degrees = { 0f, 15f, 30f, 45f, 15f };
		for (int i = 0; i < modes.Length; i++)
		{
			GameManager.instance.options.tiltMode = modes[i];
			// InitAccel reads the current mode on each call, so the loop can switch modes on one
			// PlayManager.
			play.InitAccel();
			Assert.Equal(0f, play.initAccel.x);
			// y is minus the sine of the mode's angle, so 30 degrees gives -0.5, compared to 4
			// decimals. x is 0 even though the device's x is 0.3.
			Assert.Equal(-Mathf.Sin(Mathf.Deg2Rad * degrees[i]), play.initAccel.y, 4);
			Assert.Equal(-0.97f, play.initAccel.z);
		}
	}
}
