/*
 * Drives scene changes through static state: LoadScene records the request, may divert a stage map
 * visit into a cut scene, picks the Unity scene name and whether a loading screen is shown, then
 * hands the name list to the singleton's StartOrder, which loads it in a coroutine. A stack of
 * TYPE values holds navigation history, so GoPreviewScene can return to the entry below the top.
 * m_sceneReady is a handshake between SceneReady, called from elsewhere, and the end of
 * _loadScene. Each advances it, and whichever arrives second triggers the loading screen's
 * fade-in.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

public class GameSceneManager : MonoBehaviour {
	/// <summary>
	/// Each value's integer is an index into typeName, so the order here and in that array must
	/// stay in step; MAX lies past the array's last entry.
	/// </summary>
	public enum TYPE {
		NONE = 0,

		SPLASH,
		LOADING,
		TITLE,
		STAGE_MAP,
		PLAY_GAME,
		CHARACTERS,
		CUT_SCENE,

		MAX,
	}

	/// <summary>
	/// Set by Init and LoadScene to the type actually loaded, after any cut-scene diversion.
	/// </summary>
	public static TYPE m_currentScene = TYPE.NONE;

	public static string m_afterAction = null;
	/// <summary>
	/// Cleared at the start of every LoadScene and run by the loading screen's callbacks wired in
	/// StartOrder.
	/// </summary>
	public static System.Action m_FadeInEndCallback = null;
	public static System.Action m_FadeOutEndCallback = null;

	/// <summary>
	/// Index 0 is empty, so NONE yields no scene to load and StartOrder returns without loading.
	/// </summary>
	public static string[] typeName = 
	{
		string.Empty,
		"_SceneSplash",
		"SceneLoading",
		"SceneTitle",
		"SceneStageMap_Story",
		"SceneGame",
		"SceneCharacter",
		"SceneCutAnimation"
	};

	/// <summary>
	/// For PLAY_GAME, m_param1 holds the scene name to load instead of the default name.
	/// </summary>
	public static object m_param1 = null;
	public static object m_param2 = null;

	/// <summary>
	/// The top is the current scene and the entry below it is the one GoPreviewScene returns to.
	/// </summary>
	static Stack<TYPE> m_sceneStack = new Stack<TYPE>();

	static Loading m_uiLoading;

	/// <summary>
	/// Queued by a cut-scene diversion; the next LoadScene consumes it, whatever that call's own
	/// arguments are.
	/// </summary>
	public static ScenePack afterLoadScene = null;

	/// <summary>
	/// These hold the arguments as passed, before any diversion, so RefreshScene repeats the
	/// caller's original request.
	/// </summary>
	static TYPE last_gameScene = TYPE.NONE;
	static object last_param1 = null;
	static object last_param2 = null;

	public const float m_sceneChangeDelaySec = 0.1f;

	public enum SCENE_READY {
		NEXT_SCENE_LOAD_START,
		NEXT_SCENE_LOAD_COMPLETE,
		FADE_IN_READY,
		FADE_IN_DONE
	}

	public static SCENE_READY m_sceneReady;

	private static GameSceneManager instance = null;
	/// <summary>
	/// The object survives scene loads, so the coroutine started on it keeps running while
	/// LoadSceneAsync replaces scenes.
	/// </summary>
	private void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Called lazily. It creates the manager, whose Awake sets instance, and seeds the stack from
	/// the active scene, so history has a base whichever scene the game starts in.
	/// </summary>
	private static void Init() {
		GameObject go = new GameObject("GameSceneManager");
		go.AddComponent<GameSceneManager>();

		TYPE gameScene = TYPE.NONE;
		for (int i = 0; i < GameSceneManager.typeName.Length; i++) {
			if (GameSceneManager.typeName[i] == SceneManager.GetActiveScene().name) {
				gameScene = (TYPE)i;
				break;
			}
		}
		//씬 테스트
		if (gameScene == TYPE.NONE || gameScene == TYPE.PLAY_GAME) {
			// These test scene names are not in typeName, so they are mapped to PLAY_GAME here
			// with the test flags set.
			string curSceneName = SceneManager.GetActiveScene().name;
			switch (curSceneName) {
			case "SceneBossTest1":
			case "SceneBonusGame":
				gameScene = TYPE.PLAY_GAME;
				Global.instance.isSceneTestMode = true;
				Global.instance.testSceneName = curSceneName;
				break;
			}
		}

		m_currentScene = gameScene;
		GameSceneManager.m_sceneStack.Clear();
		GameSceneManager.PushScene(gameScene);
	}

	public static string GetCurrentSceneName(){
		return SceneManager.GetActiveScene().name;
	}

	public static void RefreshScene() {
		LoadScene(last_gameScene, last_param1, last_param2);
	}

	/// <summary>
	/// The screen is locked at the start. It is unlocked by the fade-in callback when a loading
	/// screen is used, and at the end of _loadScene otherwise.
	/// </summary>
	public static void LoadScene(TYPE gameScene, object _param1 = null, object _param2 = null) {
		last_gameScene = gameScene;
		last_param1 = _param1;
		last_param2 = _param2;

		m_param1 = _param1;
		m_param2 = _param2;

		if (GameSceneManager.instance == null) {
			GameSceneManager.Init();
		}
		bool isLoadingEnabled = false;

		List<string> loadSceneOrder = new List<string>();
		loadSceneOrder.Clear();

		m_sceneReady = SCENE_READY.NEXT_SCENE_LOAD_START;
		m_FadeInEndCallback = null;
		m_FadeOutEndCallback = null;

		ShopPanel.isOpened = false;
		GameManager.instance.isPlaying = false;
		GameManager.instance.pauseAni(false);

		SceneChangeStart();

		if(afterLoadScene != null){
			gameScene = afterLoadScene.sceneType;
			m_param1 = afterLoadScene.param1;
			m_param2 = afterLoadScene.param2;
			afterLoadScene = null;
		} else {
			// On the first visit to a field whose cut scene is unseen, the cut scene loads instead
			// and the map is queued. Field 1 queues param2 null; any other field queues
			// "down_warp_gate".
			if(gameScene == TYPE.STAGE_MAP && ! DataManager.instance.userData.isAlreadyCutScene(Global.instance.currentFieldNo)){
				if(Global.instance.currentFieldNo == 1){
					afterLoadScene = new ScenePack(gameScene, m_param1, null);
				} else {
					afterLoadScene = new ScenePack(gameScene, m_param1, "down_warp_gate");
				}

				gameScene = TYPE.CUT_SCENE;
				m_param1 = null;
				m_param2 = null;
			}
		}

		// The (string) cast makes m_param1 the PLAY_GAME scene name when it is given.
		if (gameScene == TYPE.PLAY_GAME) {
			if (m_param1 == null) 
				loadSceneOrder.Add(GameSceneManager.typeName[(int)gameScene]);
			else 
				loadSceneOrder.Add((string)m_param1);
		} else if (GameSceneManager.typeName[(int)gameScene] != null && GameSceneManager.typeName[(int)gameScene].Length > 0) {
			loadSceneOrder.Add(GameSceneManager.typeName[(int)gameScene]);
		}

		// LOADING and TITLE clear the history, so after the push below the stack holds only that
		// scene.
		switch (gameScene) {
		case TYPE.LOADING:
			m_sceneStack.Clear();
			break;
		case TYPE.TITLE:
			ButtonInfo.instance.top.SetMode(GameManager.GAME_MODE.STORY);
			m_sceneStack.Clear();
			break;
		default:
			break;
		}

		switch (gameScene) {
		case TYPE.NONE:
			break;
		case TYPE.LOADING:
			break;
		case TYPE.TITLE:
			break;
		case TYPE.STAGE_MAP:
			// A field change skips the loading screen and presets FADE_IN_READY, so SceneReady
			// moves straight to FADE_IN_DONE.
			if (StageMapManager.instance.isFieldChange) {
				isLoadingEnabled = false;
				StageMapManager.instance.isFieldChange = false;
				m_sceneReady = SCENE_READY.FADE_IN_READY;
			} else {
				isLoadingEnabled = true;
			}
			break;
		case TYPE.PLAY_GAME:
			isLoadingEnabled = true;
			break;
		case TYPE.CHARACTERS:
			break;
		case TYPE.CUT_SCENE:
			m_sceneReady = SCENE_READY.FADE_IN_READY;
			break;
		case TYPE.MAX:
			break;
		default:
			break;
		}
		if (isLoadingEnabled && m_FadeInEndCallback == null) {
			SetFadeInEndCallBack(() => {
				SceneChangeComplete();
			});
		}

		m_currentScene = gameScene;
		GameSceneManager.instance.StartOrder(loadSceneOrder, isLoadingEnabled);

		// Cut scenes never enter history. Otherwise, revisiting a scene truncates back to it: with
		// TITLE, STAGE_MAP, PLAY_GAME stacked, loading STAGE_MAP pops PLAY_GAME and STAGE_MAP,
		// then pushes STAGE_MAP.
		if (gameScene != TYPE.CUT_SCENE) {
			PopScene(gameScene);
			PushScene(gameScene);
		}
	}

	/// <summary>
	/// Unknown names load nothing; only param1 is forwarded.
	/// </summary>
	public static void LoadScene(string gameSceneName, object param1 = null) {
		for (int i = 0; i < GameSceneManager.typeName.Length; i++) {
			if (GameSceneManager.typeName[i] == gameSceneName) {
				LoadScene((TYPE)i, param1);
				break;
			}
		}
	}

	public static void SceneChangeStart() {
		GameManager.instance.LockScreen(true, "scene_change_loading");
	}

	public static void SceneChangeComplete() {
		GameManager.instance.LockScreen(false, "scene_change_loading");
	}

	public static void SetFadeInEndCallBack(System.Action action) {
		m_FadeInEndCallback = action;
	}
	public static void SetFadeOutEndCallBack(System.Action action) {
		m_FadeOutEndCallback = action;
	}

	/// <summary>
	/// The first call marks the next scene loaded. A call after _loadScene has set FADE_IN_READY
	/// starts the fade-in, on the given Loading or the stored one.
	/// </summary>
	public static void SceneReady(Loading loadingObj = null) {
		if(m_sceneReady == SCENE_READY.NEXT_SCENE_LOAD_START){
			m_sceneReady = SCENE_READY.NEXT_SCENE_LOAD_COMPLETE;
		} else if (m_sceneReady == SCENE_READY.FADE_IN_READY) {
			if (Loading.isLoading) {
				if (loadingObj != null) {
					loadingObj.changeState("fade_in");
				} else {
					m_uiLoading.changeState("fade_in");
				}
			}

			m_sceneReady = SCENE_READY.FADE_IN_DONE;
		}
	}

	public void StartOrder(List<string> sceneOrderList, bool isLoading) {
		if (sceneOrderList == null || sceneOrderList.Count == 0) return;

		if (isLoading) {
			// With a loading screen, loading starts only in the first callback given to
			// createLoading.
			m_uiLoading = Loading.createLoading(() => {
				StartCoroutine(_loadScene(sceneOrderList, isLoading));
				if (m_FadeOutEndCallback != null) {
					m_FadeOutEndCallback();
				}
			}, () => {
				if (m_FadeInEndCallback != null) {
					m_FadeInEndCallback();
				}
			});
		} else {
			StartCoroutine(_loadScene(sceneOrderList, isLoading));
		}
	}

	/// <summary>
	/// The list is consumed from the front, and each scene is awaited until it is done before the
	/// next one starts.
	/// </summary>
	IEnumerator _loadScene(List<string> sceneOrderList, bool isLoading) {
		GameManager.instance.LockScreenClear();

		while (sceneOrderList.Count > 0) {
			string sceneName = sceneOrderList[0];
			sceneOrderList.RemoveAt(0);
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
			while (!async.isDone) {
				yield return null;
			}
		}
		if (ButtonInfo.instance != null) {
			ButtonInfo.instance.InitScene(m_currentScene);
		}
		GameManager.instance.UnsetPause();

		if (Batch.instanceEnabled && Batch.instance.IsRun()) {
			switch (Batch.instance.GetCurrentCommand()) {
			case Batch.CommandType.LOAD_SCENE:
			case Batch.CommandType.STATE_GO_BACK:
				Batch.instance.CommandComplete();
				break;
			}
		}

		yield return new WaitForSeconds(m_sceneChangeDelaySec);

		// If SceneReady already ran, fade in now; otherwise leave FADE_IN_READY so SceneReady
		// starts the fade-in.
		if (isLoading) {
			if (m_sceneReady == SCENE_READY.NEXT_SCENE_LOAD_COMPLETE) {
				m_uiLoading.changeState("fade_in");
			} else {
				m_sceneReady = SCENE_READY.FADE_IN_READY;
			}
		} else {
			SceneChangeComplete();
		}
		yield return null;
	}

	/// <summary>
	/// Returns false when history holds fewer than two scenes. LoadScene's PopScene also removes
	/// the current top: with TITLE, STAGE_MAP stacked, both are popped and TITLE is pushed back.
	/// </summary>
	public static bool GoPreviewScene() {
		TYPE preScene = GetPreviewScene();
		if (preScene == TYPE.NONE) {
			return false;
		}

		TYPE currentScene = GetCurrentScene();
		if (currentScene == TYPE.STAGE_MAP) {
			StageMapManager.instance.StopCursorMoveCoroutine();
		}
		GameSceneManager.LoadScene(preScene, null);
		return true;
	}

	public static TYPE GetCurrentScene() {
		if (GameSceneManager.instance == null) {
			GameSceneManager.Init();
		}

		TYPE retval = TYPE.NONE;
		if (GameSceneManager.m_sceneStack.Count > 0) {
			retval = GameSceneManager.m_sceneStack.Peek();
		}
		return retval;
	}

	/// <summary>
	/// Stack.ToArray lists entries in pop order, so index 1 is the entry just below the top.
	/// </summary>
	public static TYPE GetPreviewScene() {
		TYPE retval = TYPE.NONE;
		if (GameSceneManager.m_sceneStack.Count > 1) {
			retval = GameSceneManager.m_sceneStack.ToArray()[1];
		}
		return retval;
	}

	static void PushScene(TYPE gameScene) {
		m_sceneStack.Push(gameScene);
	}

	public static TYPE PopScene() {
		TYPE retval = TYPE.NONE;
		if (GameSceneManager.m_sceneStack.Count > 0) {
			retval = GameSceneManager.m_sceneStack.Pop();
		}
		return retval;
	}

	/// <summary>
	/// Pops down to and including targetScene, and resets the play flags if PLAY_GAME is passed.
	/// When the target is absent, the stack is left unchanged and NONE is returned.
	/// </summary>
	public static TYPE PopScene(TYPE targetScene) {
		TYPE retval = TYPE.NONE;
		if (GameSceneManager.m_sceneStack.Contains(targetScene)) {
			//대상 씬이 리스트에 존재할 경우에만 팝
			do {
				retval = GameSceneManager.m_sceneStack.Pop();
				if (retval == TYPE.PLAY_GAME) {
					GameManager.instance.isPlaying = false;
					GameManager.instance.pauseAni(false);
				}
			} while (retval != targetScene);
			return retval;
		} else {
			return retval;
		}
	}
}
