using UnityEngine;

/// <summary>
/// Base of the scene managers. Placed as it is in the loading scene, it does that scene's work: loads the data
/// tables, the texts and the save, keeps them across scenes and goes on to the title.
/// </summary>
public class CommonSceneManager : MonoBehaviour {
	void Start() {
		if (GameSceneManager.GetCurrentScene() != GameSceneManager.TYPE.LOADING)
			return;

		DataManager.instance.initData();
		DataManager.instance.userData.LoadUserData();
		DontDestroyOnLoad(DataManager.instance.transform.root.gameObject);

		GameSceneManager.LoadScene(GameSceneManager.TYPE.TITLE);
	}
}
