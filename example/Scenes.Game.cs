// SceneGame / SceneBonusGame: the play manager, the map, the hero, the camera with the sea, the indicator, the joystick.
using UnityEngine;

public static partial class Host {
	/// <summary>
	/// Builds the play scene and wires each part into fields of PlayManager, MapManager and
	/// IndicatorInfo; the three panels are prefabs from Resources, and Resources.Load gives null
	/// for a path that is not found.
	/// </summary>
	static partial void BuildGame(string name) {
		GameObject manager = Make("SceneManager");
		PlayManager play = manager.AddComponent<PlayManager>();
		manager.AddComponent<BonusGameManager>();
		play.prefStartCountPanel = Resources.Load<GameObject>("UI/StartCountPanel");
		play.prefStageClearPanel = Resources.Load<GameObject>("UI/Panel_StageClear");
		play.prefGameOverPanel = Resources.Load<GameObject>("UI/Panel_GameOver");

		GameObject mapGo = Make("MapManager");
		MapManager map = play.mapManager = mapGo.AddComponent<MapManager>();
		map.mapLoader = Make("MapLoader", mapGo.transform).AddComponent<MapLoader>();
		map.footHoldsParent = Make("FootHolds", mapGo.transform).transform;
		map.villiansParent = Make("Villians", mapGo.transform).transform;
		map.eventFlagParent = Make("EventFlags", mapGo.transform).transform;
		map.oceanObjectParent = Make("OceanObjects", mapGo.transform).transform;
		// Both buoys come from MakeBuoy, so each has a trigger collider, a Half child and a
		// distance label.
		map.buoyStart = MakeBuoy("BuoyStart", mapGo.transform);
		map.buoyHalf = MakeBuoy("BuoyHalf", mapGo.transform);

		play.heroLoader = Make("HeroLoader").AddComponent<HeroLoader>();

		// The camera's view follows the hero; the background follows the camera up.
		GameObject cameraPack = Make("CameraPack");
		play.zimmyZip = Make("ZimmyZip", cameraPack.transform);
		BoxCollider2D view = play.zimmyZip.AddComponent<BoxCollider2D>();
		// 10.8 by 19.2 units gives a 9:16 portrait area (10.8 / 19.2 = 0.5625); the collider
		// starts disabled, so it raises no contacts.
		view.size = new Vector2(10.8f, 19.2f);
		view.enabled = false;
		// The Sea object sits beside ZimmyZip under CameraPack, and its SeaController reaches
		// CameraWork through the wave field.
		play.zimmyZip.AddComponent<CameraWork>().wave = Make("Sea", cameraPack.transform).AddComponent<SeaController>();
		Make("Background", cameraPack.transform).AddComponent<CameraFollower>();

		GameObject canvas = Make("Canvas");
		GameObject indicatorGo = Make("Indicator", canvas.transform);
		IndicatorInfo indicator = indicatorGo.AddComponent<IndicatorInfo>();
		indicator.prefPausePopup = Resources.Load<GameObject>("UI/Panel_Pause");
		// The parenthesised assignment stores StoryMode in the indicator and keeps its transform
		// as the parent of the stage name, score and fish count.
		Transform story = (indicator.Indicator_StoryMode = Make("StoryMode", indicatorGo.transform)).transform;
		indicator.stageNameText = MakeText("StageName", story);
		indicator.gameScoreText_StoryMode = MakeText("Score", story, "0");
		FishScoreManager fish = indicator.fishScoreManager = Make("Fish", story).AddComponent<FishScoreManager>();
		fish.fishScoreText = MakeText("Count", fish.transform, "0");
		indicator.pauseBtn = MakeButton("BtnPause", indicatorGo.transform, indicatorGo, "OnBtnSelect_Pause");
		play.joyStick = Make("JoyStick", canvas.transform);
		play.joyStick.AddComponent<JoyStick>();
		// The joystick is built inactive, so it is neither shown nor updated until something calls
		// SetActive(true) on it.
		play.joyStick.SetActive(false);
	}

	static Buoy MakeBuoy(string name, Transform parent) {
		GameObject go = Make(name, parent);
		// A trigger collider reports overlaps without blocking other bodies.
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		Buoy buoy = go.AddComponent<Buoy>();
		buoy.halfObj = Make("Half", go.transform);
		buoy.distText = Make("Dist", go.transform).AddComponent<TMPro.TextMeshPro>();
		return buoy;
	}
}
