using UnityEngine;

/// <summary>
/// Title screen: the igloo and the way on to the stage map. instance is null outside the title scene.
/// </summary>
public class TitleSceneManager : CommonSceneManager {
	private static TitleSceneManager _instance = null;
	public static TitleSceneManager instance {
		get { return _instance; }
	}

	public Iglu iglu;

	// The notices open once a run, when the title first shows.
	static bool noticesLoaded = false;

	void Awake() {
		_instance = this;
	}

	void Start() {
		if (iglu != null)
			iglu.UpdateContent();
		NetworkAPI.instance.GetMailList();
		if (!noticesLoaded) {
			noticesLoaded = true;
			GameManager.instance.LoadNotices();
		}
	}

	void OnDestroy() {
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// The play button: on to the stage map.
	/// </summary>
	public void OnBtnSelect_Play() {
		GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
	}
}
