// The scenes' objects, built on sceneLoaded as the engine would load them from the scene files.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Host {
	static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		built.Clear();
		switch (scene.name) {
		case "_SceneSplash": BuildSplash(); break;
		case "SceneLoading": Make("SceneManager").AddComponent<CommonSceneManager>(); break;
		case "SceneTitle": BuildTitle(); break;
		case "SceneCharacter": BuildCharacter(); break;
		case "SceneStageMap_Story": BuildStageMap(); break;
		case "SceneCutAnimation": BuildCutScene(); break;
		case "SceneGame": case "SceneBonusGame": BuildGame(scene.name); break;
		default: BuildOtherScene(scene.name); break;
		}
		BuildButtonInfo();
		// Fields are set before the objects wake, as when the engine loads a scene file.
		foreach (GameObject go in built) go.SetActive(true);
		built.Clear();
	}

	// Scenes whose builders sit in their own files (Scenes.*.cs).
	static partial void BuildCharacter();
	static partial void BuildStageMap();
	static partial void BuildCutScene();
	static partial void BuildGame(string name);
	static partial void BuildOtherScene(string name);

	static readonly System.Collections.Generic.List<GameObject> built = new System.Collections.Generic.List<GameObject>();

	static GameObject Make(string name, Transform parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		else { go.SetActive(false); built.Add(go); }
		return go;
	}

	static GameObject Prefab(string path, Transform parent = null) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent);
		go.name = go.name.Replace("(Clone)", "");
		return go;
	}

	static UnityEngine.UI.Text MakeText(string name, Transform parent, string text = "") {
		UnityEngine.UI.Text t = Make(name, parent).AddComponent<UnityEngine.UI.Text>();
		t.text = text;
		return t;
	}

	static UnityEngine.UI.Button MakeButton(string name, Transform parent, GameObject target, string method) {
		GameObject go = Make(name, parent);
		UnityEngine.UI.Button button = go.AddComponent<UnityEngine.UI.Button>();
		button.onClick.AddPersistentCall(target, method, null);
		return button;
	}

	// An input field whose finished edit calls METHOD on TARGET with the typed text.
	static UnityEngine.UI.InputField MakeField(string name, Transform parent, GameObject target, string method) {
		UnityEngine.UI.InputField field = Make(name, parent).AddComponent<UnityEngine.UI.InputField>();
		field.onEndEdit.AddPersistentCall(target, method, null);
		return field;
	}

	// Every scene's canvas makes the button bars through ButtonInfoCreator, last, as its Awake sets them up.
	static void BuildButtonInfo() {
		GameObject canvas = built.Find(go => go.name == "Canvas") ?? Make("Canvas");
		ButtonInfoCreator creator = Make("ButtonInfoCreator", canvas.transform).AddComponent<ButtonInfoCreator>();
		creator.prefButtonInfo = Resources.Load<GameObject>("UI/ButtonInfo");
	}

	// _SceneSplash: the splash manager and the debug reporter it removes.
	static void BuildSplash() {
		GameObject manager = Make("SceneManager");
		SplashSceneManager splash = manager.AddComponent<SplashSceneManager>();
		splash.reporter = Make("Reporter", manager.transform);
	}

	// SceneTitle: the title manager, the igloo and the play button.
	static void BuildTitle() {
		GameObject manager = Make("SceneManager");
		TitleSceneManager title = manager.AddComponent<TitleSceneManager>();
		GameObject canvas = Make("Canvas");
		Iglu iglu = Make("Iglu", canvas.transform).AddComponent<Iglu>();
		iglu.levelText = MakeText("LevelText", iglu.transform);
		iglu.nextText = MakeText("NextText", iglu.transform);
		title.iglu = iglu;
		MakeText("BtnNameText", MakeButton("BtnPlay", canvas.transform, manager, "OnBtnSelect_Play").transform, "Play");
	}
}
