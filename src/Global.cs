using UnityEngine;

/// <summary>
/// Session state shared by the scenes: the chosen stage and its record, the stage and field
/// numbers, the selected hero, test-scene flags; also loads JSON text from Resources/.
/// </summary>
public class Global
{
	private static Global _instance = null;

	/// <summary>
	/// Made on first use, so it is ready before any scene object (UserData writes it while
	/// DataManager wakes).
	/// </summary>
	public static Global instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Global();
			}
			return _instance;
		}
	}

	// current stage
	public StageData curStage;
	public StageRecordData curStageRecordData;
	public string curStageFileName = string.Empty;

	// map data handed over by the map editor; with both set MapManager uses them instead of a file
	public StageHeaderData loadedHeaderData;
	public StageBodyData loadedBodyData;

	// selected hero
	public DataType.HeroType characterType = DataType.HeroType.HERO_1;

	// stage selection (25 stages a field)
	public int currentStageKey;
	public int targetStageKey;
	public int nextStageKey;
	public int currentFieldNo;
	public int nextFieldNo;
	public int lastSelectStage;
	public int lastSelectField;
	public int stageClearCount;
	public bool isTryLastStage;

	// test scenes and debug switches
	public bool isSceneTestMode;
	public string testSceneName;
	public bool isTutorialTest;

	/// <summary>
	/// The text of the JSON resource Resources/folder/fileName.json, or null when there is none.
	/// </summary>
	public string LoadFileFromJson(string folder, string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return null;
		}

		string path = string.IsNullOrEmpty(folder) ? fileName : folder + "/" + fileName;
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			return null;
		}
		return asset.text;
	}

	/// <summary>
	/// The picture of a tutorial object (the tips of the loading screen), Resources/Tutorial/TUTORIAL_OBJ_index;
	/// null when there is none.
	/// </summary>
	public Sprite GetMainObjSprite(int index)
	{
		return Resources.Load<Sprite>("Tutorial/TUTORIAL_OBJ_" + index);
	}

	/// <summary>
	/// Plays the stage PlayManager.NextStageLoad made current in the running game scene (the clear
	/// panel's next button): PlayManager loads its map, record and scores.
	/// </summary>
	public void RelayPlayGame()
	{
		PlayManager.instance.RelayStartGame();
	}
}
