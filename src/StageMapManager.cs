using UnityEngine;
using LitJson;

/// <summary>
/// The stage map's logic, kept across scenes (made on first use): which field and stages are shown,
/// whether a stage may start, starting it, the clear bookkeeping and the moves to the next stage or field.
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
				new GameObject("StageMapManager").AddComponent<StageMapManager>();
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
		_instance = this;
		DontDestroyOnLoad(gameObject);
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
	/// Once the tables are loaded (DataManager.initData).
	/// </summary>
	public void Init()
	{
		isFieldChange = false;
		selectedStageButton = null;
	}

	/// <summary>
	/// StageMapSceneManager.Start: shows the current (else the last played) field, puts the cursor on the
	/// last played stage and tells GameSceneManager the map is ready.
	/// </summary>
	public void InitScene()
	{
		DataManager.instance.initData();
		sceneManager = FindObjectOfType<StageMapSceneManager>();

		// A first clear of a field's last stage moves on to the next field, as the stage pass does (MoveNextField).
		StageData next = stageDataManager.GetData(Global.instance.nextStageKey);
		if (Global.instance.isTryLastStage && next != null && next.field_no != Global.instance.currentFieldNo && next.stage_key <= stageRecord.openStageKey)
			SetCurrentStage(next);

		int field = Global.instance.currentFieldNo > 0 ? Global.instance.currentFieldNo : stageRecord.lastPlayFieldNo;
		field = Mathf.Clamp(field, 1, stageDataManager.GetFieldCount());
		Global.instance.currentFieldNo = field;

		sceneManager.fieldMap.SetField(field);
		StageButton button = sceneManager.fieldMap.GetStageButton(stageRecord.lastPlayStageKey) ?? sceneManager.fieldMap.stageButtons[0];
		SelectButton(button);
		sceneManager.heroCursor.SetPosition(button);

		GameSceneManager.SceneReady();
	}

	void SelectButton(StageButton button)
	{
		selectedStageButton = button;
		sceneManager.stageTitleText.text = GameManager.instance.MakeStageName(button.GetStageData().stage_key);
		sceneManager.imgLock.SetActive(!button.isOpen);
	}

	/// <summary>
	/// A stage button was tapped: it becomes the selected stage, the cursor goes there and an open stage starts.
	/// </summary>
	public bool OnSelectStageButton(StageButton button)
	{
		SelectButton(button);
		sceneManager.heroCursor.SetPosition(button);
		return StartStage(button.GetStageData());
	}

	/// <summary>
	/// True when the stage is in the table and opened. Key 0 means the current stage (retry, restart).
	/// </summary>
	public bool CheckStartCondition(int stageKey = 0)
	{
		if (stageKey == 0 && Global.instance.curStage != null)
		{
			stageKey = Global.instance.curStage.stage_key;
		}
		return stageDataManager.GetData(stageKey) != null && stageKey <= stageRecord.openStageKey;
	}

	/// <summary>
	/// Makes the stage current and loads the game scene; a locked stage does not start.
	/// </summary>
	public bool StartStage(StageData stage)
	{
		if (!CheckStartCondition(stage.stage_key))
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
	/// Makes the stage the current one: the current and next stage and field, the last played stage,
	/// the static current stage data and record, and its map read ahead for MapManager (also for a relay).
	/// </summary>
	public void LoadStageMapData(StageData stageData)
	{
		curStageData = stageData;
		curStageRecord = stageRecord.GetStageRecord(stageData.stage_key);
		SetCurrentStage(stageData);
		SetNextStage(stageData);

		Global.instance.loadedHeaderData = null;
		Global.instance.loadedBodyData = null;
		string text = Global.instance.LoadFileFromJson("MapData/stage", stageData.fileName) ?? Global.instance.LoadFileFromJson("MapData", stageData.fileName);
		JsonData json = text == null ? null : JsonIO.getTextToJsonData(text);
		if (json != null && json.IsObject)
		{
			JsonData header = JsonIO.getJsonData(json, "header");
			Global.instance.loadedHeaderData = header != null ? new StageHeaderData(header) : new StageHeaderData();
			Global.instance.loadedBodyData = new StageBodyData(JsonIO.getJsonData(json, "data"));
		}
	}

	void SetCurrentStage(StageData stageData)
	{
		Global.instance.currentStageKey = stageData.stage_key;
		Global.instance.currentFieldNo = stageData.field_no;
		stageRecord.lastPlayStageKey = stageData.stage_key;
		stageRecord.lastPlayFieldNo = stageData.field_no;
	}

	/// <summary>
	/// The next stage is the following key; with none in the table nextStageKey is 0.
	/// </summary>
	void SetNextStage(StageData stageData)
	{
		StageData next = stageDataManager.GetData(stageData.stage_key + 1);
		Global.instance.nextStageKey = next != null ? next.stage_key : 0;
		Global.instance.nextFieldNo = next != null ? next.field_no : stageData.field_no;
	}

	/// <summary>
	/// Marks the current stage cleared: stores Global's record of it, raises cleared_stage_no, opens the
	/// next stage, sets the next stage and field and saves. Returns true when the next stage lies in another
	/// field or there is none (the map moves to the next field; the clear panel hides its next button).
	/// </summary>
	public bool SetStageClearData()
	{
		StageData stage = Global.instance.curStage;
		UserData userData = DataManager.instance.userData;

		if (Global.instance.curStageRecordData != null)
		{
			stageRecord.SetStageRecord(stage.stage_key, Global.instance.curStageRecordData);
		}
		curStageRecord = stageRecord.GetStageRecord(stage.stage_key);

		if (userData.cleared_stage_no.GetValue() < stage.stage_key)
		{
			userData.cleared_stage_no.SetValue(stage.stage_key);
			userData.cleared_stage_no.Save();
		}

		// As StageRecord's load: the stage after the cleared count opens; the table's last stays open itself.
		int cleared = userData.cleared_stage_no.GetValue();
		int open = cleared < stageDataManager.lastStageNo ? cleared + 1 : cleared;
		if (stageRecord.openStageKey < open)
		{
			stageRecord.openStageKey = open;
			stageRecord.openFieldNo = ((open - 1) / GameManager.STAGES_PER_FIELD) + 1;
		}

		SetNextStage(stage);
		stageRecord.Save();

		// On the stage map the newly opened stage shows unlocked.
		if (sceneManager != null)
		{
			sceneManager.fieldMap.SetField(sceneManager.fieldMap.fieldNo);
		}

		return Global.instance.nextStageKey == 0 || Global.instance.nextFieldNo != stage.field_no;
	}

	/// <summary>
	/// Batch MOVE_NEXT_STAGE: the next stage becomes the selected and last played one and the cursor walks
	/// there; onComplete runs when it has arrived.
	/// </summary>
	public void MoveNextStage(System.Action onComplete)
	{
		StageData next = stageDataManager.GetData(Global.instance.nextStageKey);
		StageButton button = next == null ? null : sceneManager.fieldMap.GetStageButton(next.stage_key);
		if (button == null)
		{
			onComplete();
			return;
		}
		SetCurrentStage(next);
		SelectButton(button);
		sceneManager.heroCursor.MoveTo(button, onComplete);
	}

	/// <summary>
	/// Batch MOVE_NEXT_FIELD: the next stage's field becomes current and the stage map loads again without
	/// the loading overlay, the cursor on that stage.
	/// </summary>
	public void MoveNextField(System.Action onComplete)
	{
		StageData next = stageDataManager.GetData(Global.instance.nextStageKey);
		if (next != null)
		{
			SetCurrentStage(next);
			StopCursorMoveCoroutine();
			isFieldChange = true;
			GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
		}
		onComplete();
	}

	public void StopCursorMoveCoroutine()
	{
		if (sceneManager != null)
		{
			sceneManager.heroCursor.StopMove();
		}
	}
}
