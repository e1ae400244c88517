using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent controller made on first use: options, game mode, pause state, the screen locks, the default
/// popups, the batch switch, notices and a small HTTP helper.
/// </summary>
public class GameManager : MonoBehaviour {
	public enum GAME_MODE {
		NORMAL = 0,
		// The stage mode is called NORMAL in some files and STORY in others: one mode under two names.
		STORY = NORMAL,
		TIME_ATTACK,
		MAX,
	}

	public const int STAGES_PER_FIELD = 25;
	public const string POPUP_DEFAULT = "PopupPrefab/Popup_Default";
	public const string LOCK_SCREEN = "UI/LockScreen";
	public const string NETWORK_LOCK_SCREEN = "UI/NetworkLockScreen";

	private static GameManager _instance = null;
	public static GameManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("GameManager");
				go.AddComponent<GameManager>();
			}
			return _instance;
		}
	}

	public GameOptions options;
	public GAME_MODE gameMode = GAME_MODE.STORY;
	public bool iPhoneX = false;
	public bool isPlaying = false;
	public bool isGamePause = false;

	/// <summary>
	/// Batch mode routes scene moves and the start of play through Batch; PlayManager only starts a stage this way.
	/// </summary>
	public bool useBatch = true;

	public int dragThreshold = 5;

	/// <summary>
	/// Notices waiting to be shown, oldest first.
	/// </summary>
	public List<HttpData_NoticeData> noticeList = new List<HttpData_NoticeData>();

	List<LockScreen> lockList = new List<LockScreen>();
	List<LockScreen> networkLockList = new List<LockScreen>();

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		if (options == null)
			options = new GameOptions();
		// Notched phones are taller than 2:1 (the iPhone X is 2436 x 1125).
		iPhoneX = (float)Screen.height / Screen.width > 2.1f;
	}

	#region Pause

	/// <summary>
	/// Stops (timeScale 0) or resumes the in-game motion. A popup closing during play resumes through the start
	/// countdown, which clears isGamePause itself (GameStartCount).
	/// </summary>
	public void pauseAni(bool isPause, bool isPopup = false) {
		if (isPause) {
			if (!isPlaying)
				return;
			isGamePause = true;
			Time.timeScale = 0f;
			return;
		}

		if (isPopup && isPlaying && isGamePause && PlayManager.instanceEnabled) {
			PlayManager.instance.CountGame();
			return;
		}
		UnsetPause();
	}

	public void UnsetPause() {
		isGamePause = false;
		Time.timeScale = 1f;
	}

	#endregion

	#region Lock screens

	/// <summary>
	/// Locks the screen under a key, or opens the locks that open for this key (a keyed lock only for its own key,
	/// a lock without a key for anyone).
	/// </summary>
	public void LockScreen(bool isLock, string key) {
		SetLock(lockList, LOCK_SCREEN, isLock, key);
	}

	public void NetworkLockScreen(bool isLock, string key = null) {
		SetLock(networkLockList, NETWORK_LOCK_SCREEN, isLock, key);
	}

	public void LockScreenClear() {
		ClearLocks(lockList);
		ClearLocks(networkLockList);
	}

	void SetLock(List<LockScreen> list, string prefabPath, bool isLock, string key) {
		CleanLocks(list);
		if (isLock) {
			foreach (LockScreen l in list) {
				if (l.key == key)
					return;
			}
			list.Add(CreateLock(prefabPath, key));
		} else {
			for (int i = list.Count - 1; i >= 0; i--) {
				if (list[i].UnLock(key))
					list.RemoveAt(i);
			}
		}
	}

	LockScreen CreateLock(string prefabPath, string key) {
		GameObject prefab = Resources.Load<GameObject>(prefabPath);
		GameObject obj = prefab != null ? Instantiate(prefab) : new GameObject("LockScreen");
		obj.transform.SetParent(transform);
		LockScreen lockScreen = obj.GetComponent<LockScreen>();
		if (lockScreen == null)
			lockScreen = obj.AddComponent<LockScreen>();
		lockScreen.key = key;
		obj.SetActive(true);
		return lockScreen;
	}

	void ClearLocks(List<LockScreen> list) {
		foreach (LockScreen l in list) {
			if (l != null)
				Destroy(l.gameObject);
		}
		list.Clear();
	}

	static void CleanLocks(List<LockScreen> list) {
		list.RemoveAll(l => l == null);
	}

	#endregion

	#region Popups

	/// <summary>
	/// One-button message popup; OK (or the close button) closes it, then runs okHandler.
	/// </summary>
	public GameObject LoadSystemPopup(string message, Action okHandler = null) {
		Action<CommonPopup> onOk = popup => {
			popup.OnCloseAction();
			if (okHandler != null)
				okHandler();
		};
		GameObject obj = PopupUtil.LoadPopup(Resources.Load<GameObject>(POPUP_DEFAULT),
			TextLocalization.GetLocalText("OK"), onOk);
		if (obj == null)
			return null;
		obj.GetComponent<CommonPopup>().closeActionHandler2 = onOk;
		PopupUtil.SetPopupContents(obj, null, message);
		return obj;
	}

	/// <summary>
	/// Yes/no popup: either button closes it and runs its handler; the close button counts as no.
	/// </summary>
	public GameObject LoadYesOrNoPopup(string title, string message, Action yesHandler, Action<CommonPopup> noHandler = null) {
		Action<CommonPopup> onYes = popup => {
			popup.OnCloseAction();
			if (yesHandler != null)
				yesHandler();
		};
		Action<CommonPopup> onNo = popup => {
			popup.OnCloseAction();
			if (noHandler != null)
				noHandler(popup);
		};
		GameObject obj = PopupUtil.LoadPopup(Resources.Load<GameObject>(POPUP_DEFAULT),
			TextLocalization.GetLocalText("OK"), onYes,
			TextLocalization.GetLocalText("CANCEL"), onNo);
		if (obj == null)
			return null;
		PopupUtil.SetPopupContents(obj, title, message);
		return obj;
	}

	#endregion

	/// <summary>
	/// Makes sure a Batch exists and tells callers to route their moves through it.
	/// </summary>
	public bool LoadBatchProcess() {
		if (!useBatch)
			return false;
		if (!Batch.instanceEnabled)
			Batch.Create();
		return true;
	}

	/// <summary>
	/// "field-stage" for a normal stage key (25 stages a field), "B" and the number for a bonus stage key.
	/// </summary>
	public string MakeStageName(int stageKey) {
		if (stageKey <= 0)
			return string.Empty;
		if (stageKey > 1000)
			return "B" + (stageKey % 1000);
		int field = (stageKey - 1) / STAGES_PER_FIELD + 1;
		int stage = (stageKey - 1) % STAGES_PER_FIELD + 1;
		return field + "-" + stage;
	}

	/// <summary>
	/// Starts again from the splash with the save read anew (after a cloud restore).
	/// </summary>
	public void GoBackToIntro() {
		LockScreenClear();
		isPlaying = false;
		UnsetPause();
		noticeList.Clear();
		DataManager.instance.userData = new UserData();
		options = new GameOptions();
		GameSceneManager.LoadScene(GameSceneManager.TYPE.SPLASH);
	}

	/// <summary>
	/// Drag distance (pixels) before a press becomes a scroll: a fixed share of the screen width.
	/// </summary>
	public void SetDragThreshold() {
		dragThreshold = Mathf.Max(5, Screen.width / 100);
	}

	public void UnlockAchievement(string achievementId) {
		GPGSManager.instance.UnlockAchievement(achievementId);
	}

	#region Notices

	public void AddNotice(HttpData_NoticeData data) {
		if (data != null)
			noticeList.Add(data);
	}

	/// <summary>
	/// Fetches the notice list from the game's server ({address}/notice/list, a JSON array) and opens the first notice.
	/// </summary>
	public void LoadNotices() {
		StartCoroutine(GetHttpCoroutine(MadRalvarenRest.address.TrimEnd('/') + "/notice/list", (www, isTimeout) => {
			if (www == null || www.error != null)
				return;
			LitJson.JsonData list = JsonIO.getTextToJsonData(www.text);
			for (int i = 0; i < list.Count; i++)
				AddNotice(new HttpData_NoticeData(list[i]));
			ShowNotice(false);
		}, 10f));
	}

	/// <summary>
	/// Opens the next waiting notice; unless forceOpen, a notice marked "don't show again" today is skipped.
	/// </summary>
	public void ShowNotice(bool forceOpen) {
		while (noticeList.Count > 0) {
			HttpData_NoticeData data = noticeList[0];
			noticeList.RemoveAt(0);

			if (!forceOpen) {
				string seen = Util.ES2Load<string>("notice_data", data.id.ToString());
				if (seen == DateTime.UtcNow.ToShortDateString())
					continue;
			}
			if (ButtonInfo.instance != null && ButtonInfo.instance.LoadNotice(data, forceOpen))
				return;
		}
	}

	/// <summary>
	/// Fetches url; the handler gets the finished request (null when timed out) and whether it timed out.
	/// </summary>
	public IEnumerator GetHttpCoroutine(string url, Action<WWW, bool> handler, float timeout) {
		WWW www = new WWW(url);
		float start = Time.realtimeSinceStartup;
		while (!www.isDone) {
			if (Time.realtimeSinceStartup - start > timeout) {
				www.Dispose();
				if (handler != null)
					handler(null, true);
				yield break;
			}
			yield return null;
		}
		if (handler != null)
			handler(www, false);
	}

	#endregion
}
