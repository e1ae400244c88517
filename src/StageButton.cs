using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage on the stage map: its name, whether it is open or locked, whether it is cleared. A tap
/// asks the stage map to start it.
/// </summary>
public class StageButton : MonoBehaviour
{
	public Text stageNameText;
	public GameObject lockObject;
	public GameObject clearObject;

	StageData stageData;
	StageRecordData stageRecord;
	bool isOpen;

	public void SetData(StageData data, StageRecordData record, bool open)
	{
		stageData = data;
		stageRecord = record;
		isOpen = open;

		if (data != null)
		{
			gameObject.name = "Stage_" + data.stage_key;
		}

		if (stageNameText != null && data != null)
		{
			stageNameText.text = GameManager.instance.MakeStageName(data.stage_key);
		}
		if (lockObject != null)
		{
			lockObject.SetActive(!open);
		}
		if (clearObject != null)
		{
			clearObject.SetActive(record != null && record.isClear);
		}
	}

	public StageData GetStageData()
	{
		return stageData;
	}

	public StageRecordData GetStageRecord()
	{
		return stageRecord;
	}

	public bool IsOpen()
	{
		return isOpen;
	}

	public bool IsClear()
	{
		return stageRecord != null && stageRecord.isClear;
	}

	public void OnBtnSelect()
	{
		StageMapManager.instance.OnSelectStageButton(this);
	}
}
