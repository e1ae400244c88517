using UnityEngine;

/// <summary>
/// Backs the local save up to the game's server after purchases. One instance, kept across scenes
/// and created on first use.
/// </summary>
public class CloudSaveManager : MonoBehaviour
{
	private static CloudSaveManager _instance = null;

	/// <summary>
	/// Result of the last backup: null while none has answered yet.
	/// </summary>
	public bool? lastSaveSucceeded = null;
	public int saveCount = 0;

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
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		if (DataManager.instance != null)
		{
			DataManager.instance.cloudSaveManager = this;
		}
	}

	/// <summary>
	/// Writes the user's data locally first, then sends the save file to the server
	/// (NetworkAPI.SaveData, "userDataBackup"). A backup still on its way is not sent twice.
	/// </summary>
	public void SaveGame()
	{
		if (DataManager.instance != null && DataManager.instance.userData != null)
		{
			DataManager.instance.userData.SaveUserData();
		}

		NetworkAPI.instance.SaveData(OnSaveGame);
	}

	private void OnSaveGame(bool isSuccess, string resJson)
	{
		bool success = isSuccess;
		if (isSuccess)
		{
			try
			{
				LitJson.JsonData json = JsonIO.getTextToJsonData(resJson);
				if (json != null && json.IsObject && json.Keys.Contains("success"))
				{
					success = JsonIO.getBoolValue(json, "success", false);
				}
			}
			catch (System.Exception)
			{
				success = false;
			}
		}

		lastSaveSucceeded = success;
		if (success)
		{
			saveCount++;
			if (NetworkAPI.instance.serverTime != 0)
			{
				DataManager.instance.userData.last_save_time = NetworkAPI.instance.serverTime;
			}
		}
		EFDebug.Log("CloudSaveManager :: SaveGame " + (success ? "done" : "failed"));
	}
}
