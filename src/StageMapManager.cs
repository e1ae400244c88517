using UnityEngine;
using LitJson;

/// <summary>
/// The stage map's logic, kept across scenes (made on first use): which field and stages are shown,
/// whether a stage may start, starting it, the clear bookkeeping (the cleared count, the opened
/// stage, the next stage and field) and the cursor moves to the next stage or field.
/// </summary>
public class StageMapManager : MonoBehaviour
{
	private static StageMapManager _instance = null;

	public static StageData curStageData;
	public static StageRecordData curStageRecord;
	public static StageButton selectedStageButton;

	/// <summary>
	/// True while moving to another field: the next stage map load skips the loading overlay.
	/// </summary>
	[HideInInspector]
	public bool isFieldChange = false;

	StageMapSceneManager sceneManager;

	public static StageMapManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("StageMapManager");
				go.AddComponent<StageMapManager>();
			}
			return _instance;
		}
	}

	public static bool instanceEnabled
	{
		get { return _instance != null; }
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Once the tables are loaded (DataManager.initData).
	/// </summary>
	public void Init()
	{
		isFieldChange = false;
		selectedStageButton = null;
	}

	static StageRecord stageRecord
	{
		get { return DataManager.instance.userData.stageRecord; }
	}

	static StageDataManager stageDataManager
	{
		get { return DataManager.instance.stageDataManager; }
	}

	/// <summary>
	/// The field shown on the map: the current one, else the last played one, within the table.
	/// </summary>
	public int GetShowFieldNo()
	{
		int field = Global.instance.currentFieldNo;
		if (field <= 0)
		{
			field = stageRecord.lastPlayFieldNo;
		}
		int last = stageDataManager.GetFieldCount();
		if (field > last)
		{
			field = last;
		}
		if (field < 1)
		{
			field = 1;
		}
		return field;
	}

	/// <summary>
	/// StageMapSceneManager.Start: shows the field's stages, puts the cursor on the last played stage
	/// (or the opened one, or the field's first) and tells GameSceneManager the map is ready.
	/// </summary>
	public void InitScene()
	{
		DataManager.instance.initData();

		sceneManager = FindObjectOfType<StageMapSceneManager>();

		int field = GetShowFieldNo();
		Global.instance.currentFieldNo = field;

		selectedStageButton = null;
		if (sceneManager != null && sceneManager.fieldMap != null)
		{
			FieldMap fieldMap = sceneManager.fieldMap;
			fieldMap.SetField(field);

			StageButton button = fieldMap.GetStageButton(stageRecord.lastPlayStageKey);
			if (button == null)
			{
				button = fieldMap.GetStageButton(stageRecord.openStageKey);
			}
			if (button == null)
			{
				button = fieldMap.GetFirstButton();
			}

			SelectButton(button);
			if (sceneManager.heroCursor != null)
			{
				sceneManager.heroCursor.SetPosition(button);
			}
		}

		GameSceneManager.SceneReady();
	}

	void SelectButton(StageButton button)
	{
		selectedStageButton = button;
		if (sceneManager == null || button == null)
		{
			return;
		}
		if (sceneManager.stageTitleText != null && button.GetStageData() != null)
		{
			sceneManager.stageTitleText.text = GameManager.instance.MakeStageName(button.GetStageData().stage_key);
		}
		if (sceneManager.imgLock != null)
		{
			sceneManager.imgLock.SetActive(!button.IsOpen());
		}
	}

	/// <summary>
	/// A stage button was tapped: it becomes the selected stage and starts if it is open.
	/// </summary>
	public bool OnSelectStageButton(StageButton button)
	{
		if (button == null || button.GetStageData() == null)
		{
			return false;
		}

		SelectButton(button);
		if (sceneManager != null && sceneManager.heroCursor != null)
		{
			sceneManager.heroCursor.SetPosition(button);
		}

		return StartStage(button.GetStageData());
	}

	/// <summary>
	/// True when the stage may start: it is in the table and opened. Key 0 means the current stage
	/// (retry and restart).
	/// </summary>
	public bool CheckStartCondition(int stageKey = 0)
	{
		if (stageKey == 0)
		{
			if (Global.instance.curStage == null)
			{
				return false;
			}
			stageKey = Global.instance.curStage.stage_key;
		}

		if (DataManager.instance.stageDataManager == null)
		{
			return false;
		}

		StageData stage = stageDataManager.GetData(stageKey);
		if (stage == null)
		{
			return false;
		}

		return stageKey <= stageRecord.openStageKey;
	}

	/// <summary>
	/// Makes the stage current and loads the game scene; a locked stage does not start.
	/// </summary>
	public bool StartStage(StageData stage)
	{
		if (stage == null || !CheckStartCondition(stage.stage_key))
		{
			return false;
		}

		Global.instance.curStage = stage;
		Global.instance.isTryLastStage = stage.stage_key == stageRecord.openStageKey;
		LoadStageMapData(stage);

		StopCursorMoveCoroutine();
		GameSceneManager.LoadScene(GameSceneManager.TYPE.PLAY_GAME);
		return true;
	}

	/// <summary>
	/// Makes the stage the current one of the map: the current stage and field, the next stage and
	/// field, the last played stage and the static current stage data and record.
	/// </summary>
	public void LoadStageMapData(StageData stageData)
	{
		if (stageData == null)
		{
			return;
		}

		curStageData = stageData;
		curStageRecord = stageRecord.GetStageRecord(stageData.stage_key);

		Global.instance.currentStageKey = stageData.stage_key;
		Global.instance.currentFieldNo = stageData.field_no;
		SetNextStage(stageData);

		stageRecord.lastPlayStageKey = stageData.stage_key;
		stageRecord.lastPlayFieldNo = stageData.field_no;

		LoadMapFile(stageData);
	}

	/// <summary>
	/// Reads the stage's map file (MapData/stage, else MapData) into Global.loadedHeaderData and
	/// loadedBodyData, which MapManager builds the stage from; both stay null without a file.
	/// </summary>
	public static void LoadMapFile(StageData stageData)
	{
		Global.instance.loadedHeaderData = null;
		Global.instance.loadedBodyData = null;
		if (stageData == null || string.IsNullOrEmpty(stageData.fileName))
		{
			return;
		}

		string text = Global.instance.LoadFileFromJson("MapData/stage", stageData.fileName);
		if (text == null)
		{
			text = Global.instance.LoadFileFromJson("MapData", stageData.fileName);
		}
		if (text == null)
		{
			return;
		}

		JsonData json = JsonIO.getTextToJsonData(text);
		if (json == null || !json.IsObject)
		{
			return;
		}

		JsonData header = JsonIO.getJsonData(json, "header");
		Global.instance.loadedHeaderData = header != null ? new StageHeaderData(header) : new StageHeaderData();
		Global.instance.loadedBodyData = new StageBodyData(JsonIO.getJsonData(json, "data"));
	}

	/// <summary>
	/// The next stage is the following key; with none in the table nextStageKey is 0.
	/// </summary>
	void SetNextStage(StageData stageData)
	{
		StageData next = stageDataManager.GetData(stageData.stage_key + 1);
		if (next != null)
		{
			Global.instance.nextStageKey = next.stage_key;
			Global.instance.nextFieldNo = next.field_no;
		}
		else
		{
			Global.instance.nextStageKey = 0;
			Global.instance.nextFieldNo = stageData.field_no;
		}
	}

	/// <summary>
	/// Marks the current stage (Global.curStage) cleared: stores its record if the stage has none
	/// yet, raises cleared_stage_no, opens the next stage, sets the next stage and field and saves.
	/// Returns true when the next stage lies in another field or there is none (the map then moves
	/// to the next field; the clear panel hides its next button), false when it is in this field.
	/// </summary>
	public bool SetStageClearData()
	{
		StageData stage = Global.instance.curStage;
		if (stage == null)
		{
			return true;
		}

		UserData userData = DataManager.instance.userData;

		StageRecordData record = Global.instance.curStageRecordData;
		if (record == null)
		{
			record = stageRecord.GetStageRecord(stage.stage_key);
		}
		if (record == null)
		{
			record = new StageRecordData();
		}
		record.isClear = true;
		if (stageRecord.GetStageRecord(stage.stage_key) == null)
		{
			stageRecord.SetStageRecord(stage.stage_key, record);
		}
		curStageRecord = record;

		if (userData.cleared_stage_no.GetValue() < stage.stage_key)
		{
			userData.cleared_stage_no.SetValue(stage.stage_key);
			userData.cleared_stage_no.Save();
		}

		// Open the stage after the cleared count; the last stage of the table stays open itself.
		int cleared = userData.cleared_stage_no.GetValue();
		int open = cleared < stageDataManager.lastStageNo ? cleared + 1 : cleared;
		if (stageRecord.openStageKey < open)
		{
			stageRecord.openStageKey = open;
			stageRecord.openFieldNo = ((open - 1) / 25) + 1;
		}

		SetNextStage(stage);
		stageRecord.Save();

		// On the stage map the shown field is refreshed with the newly opened stage.
		if (sceneManager != null && sceneManager.fieldMap != null)
		{
			sceneManager.fieldMap.SetField(sceneManager.fieldMap.fieldNo);
		}

		if (Global.instance.nextStageKey == 0)
		{
			return true;
		}
		return Global.instance.nextFieldNo != stage.field_no;
	}

	/// <summary>
	/// Batch MOVE_NEXT_STAGE: the cursor walks to the next stage, which becomes the selected and
	/// last played one; onComplete runs when it has arrived.
	/// </summary>
	public void MoveNextStage(System.Action onComplete = null)
	{
		StageData next = stageDataManager.GetData(Global.instance.nextStageKey);
		if (next == null)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		stageRecord.lastPlayStageKey = next.stage_key;
		stageRecord.lastPlayFieldNo = next.field_no;
		Global.instance.currentStageKey = next.stage_key;
		Global.instance.currentFieldNo = next.field_no;

		StageButton button = null;
		if (sceneManager != null && sceneManager.fieldMap != null)
		{
			sceneManager.fieldMap.SetField(next.field_no);
			button = sceneManager.fieldMap.GetStageButton(next.stage_key);
		}
		SelectButton(button);

		if (sceneManager != null && sceneManager.heroCursor != null && button != null)
		{
			sceneManager.heroCursor.MoveTo(button, onComplete);
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Batch MOVE_NEXT_FIELD: the next stage's field becomes current and the stage map loads again
	/// without the loading overlay, the cursor on the field's first stage. onComplete runs once the
	/// load has been asked for.
	/// </summary>
	public void MoveNextField(System.Action onComplete = null)
	{
		StageData next = stageDataManager.GetData(Global.instance.nextStageKey);
		if (next != null)
		{
			stageRecord.lastPlayStageKey = next.stage_key;
			stageRecord.lastPlayFieldNo = next.field_no;
			Global.instance.currentStageKey = next.stage_key;
			Global.instance.currentFieldNo = next.field_no;

			StopCursorMoveCoroutine();
			isFieldChange = true;
			GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Batch STAGE_MOVE_COMPLETE: the stage pass is over; its screen lock is lifted.
	/// </summary>
	public void StageMoveComplete()
	{
		GameManager.instance.LockScreen(false, "stage_pass");
	}

	public void StopCursorMoveCoroutine()
	{
		if (sceneManager != null && sceneManager.heroCursor != null)
		{
			sceneManager.heroCursor.StopMove();
		}
	}
}
