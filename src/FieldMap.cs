using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage buttons of the field shown on the stage map, made from the stage button prefab as needed
/// and set up the map in a zigzag.
/// </summary>
public class FieldMap : MonoBehaviour
{
	public int fieldNo;
	public float rowSpacing = 150f;
	public float sideOffset = 100f;
	public List<StageButton> stageButtons = new List<StageButton>();

	/// <summary>
	/// Shows the field's stages: open up to the opened stage, locked above it.
	/// </summary>
	public void SetField(int _fieldNo)
	{
		fieldNo = _fieldNo;
		StageData[] stages = DataManager.instance.stageDataManager.GetDataList(fieldNo);
		StageRecord record = DataManager.instance.userData.stageRecord;

		for (int i = 0; i < Mathf.Max(stages.Length, stageButtons.Count); i++)
		{
			if (i == stageButtons.Count)
			{
				GameObject go = Instantiate(Resources.Load<GameObject>("UI/StageButton"), transform);
				go.transform.localPosition = new Vector3(i % 2 == 0 ? -sideOffset : sideOffset, i * rowSpacing, 0f);
				stageButtons.Add(go.GetComponent<StageButton>());
			}
			stageButtons[i].gameObject.SetActive(i < stages.Length);
			if (i < stages.Length)
			{
				stageButtons[i].SetData(stages[i], record.GetStageRecord(stages[i].stage_key), stages[i].stage_key <= record.openStageKey);
			}
		}
	}

	public StageButton GetStageButton(int stageKey)
	{
		return stageButtons.Find(b => b.gameObject.activeSelf && b.GetStageData().stage_key == stageKey);
	}
}
