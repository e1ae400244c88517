using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage on the stage map: its name, locked or open, cleared or not. A tap asks the stage map to start it.
/// </summary>
public class StageButton : MonoBehaviour
{
	public Text stageNameText;
	public GameObject lockObject;
	public GameObject clearObject;

	[HideInInspector]
	public bool isOpen;

	StageData stageData;

	public void SetData(StageData data, StageRecordData record, bool open)
	{
		stageData = data;
		isOpen = open;
		gameObject.name = "Stage_" + data.stage_key;
		stageNameText.text = GameManager.instance.MakeStageName(data.stage_key);
		lockObject.SetActive(!open);
		clearObject.SetActive(record != null && record.isClear);
	}

	public StageData GetStageData()
	{
		return stageData;
	}

	public void OnBtnSelect()
	{
		StageMapManager.instance.OnSelectStageButton(this);
	}
}
