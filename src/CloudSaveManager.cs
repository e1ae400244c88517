using UnityEngine;

/// <summary>
/// Backs the local save up to the game's server after purchases. One instance, kept across scenes
/// and created on first use.
/// </summary>
public class CloudSaveManager : MonoBehaviour
{
	private static CloudSaveManager _instance = null;

	public static CloudSaveManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("CloudSaveManager");
				go.AddComponent<CloudSaveManager>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		DataManager.instance.cloudSaveManager = this;
	}

	/// <summary>
	/// Writes the user's data, then sends the save file to the server (NetworkAPI.SaveData, "userDataBackup").
	/// </summary>
	public void SaveGame()
	{
		DataManager.instance.userData.SaveUserData();
		NetworkAPI.instance.SaveData(OnSaveGame);
	}

	private void OnSaveGame(bool isSuccess, string resJson)
	{
		EFDebug.Log("CloudSaveManager :: SaveGame " + resJson);
	}
}
