using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage buttons of the field shown on the stage map. Buttons placed in the scene are used in
/// order; missing ones are made from the stage button prefab.
/// </summary>
public class FieldMap : MonoBehaviour
{
	public const string STAGE_BUTTON_PREFAB = "UI/StageButton";

	public int fieldNo;
	public GameObject prefStageButton;
	public Transform buttonParent;
	public List<StageButton> stageButtons = new List<StageButton>();

	/// <summary>
	/// Buttons go up the map in a zigzag: spacing between rows, offset to the sides.
	/// </summary>
	public float rowSpacing = 150f;
	public float sideOffset = 200f;

	/// <summary>
	/// Shows the field's stages: open up to the highest opened stage, locked above it.
	/// </summary>
	public void SetField(int _fieldNo)
	{
		fieldNo = _fieldNo;

		DataManager dm = DataManager.instance;
		StageData[] stages = dm.stageDataManager.GetDataList(fieldNo);
		StageRecord record = dm.userData.stageRecord;

		Transform parent = buttonParent != null ? buttonParent : transform;
		GameObject pref = prefStageButton;
		if (pref == null)
		{
			pref = ResourceTrey.ResourceTrey.Load<GameObject>(STAGE_BUTTON_PREFAB);
		}

		stageButtons.RemoveAll(b => b == null);

		for (int i = 0; i < stages.Length; i++)
		{
			if (i >= stageButtons.Count)
			{
				if (pref == null)
				{
					break;
				}
				GameObject go = Instantiate(pref);
				go.transform.SetParent(parent);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3((i % 2 == 0 ? -1f : 1f) * sideOffset * 0.5f, i * rowSpacing, 0f);
				stageButtons.Add(go.GetComponent<StageButton>());
			}

			StageButton button = stageButtons[i];
			button.gameObject.SetActive(true);
			StageData stage = stages[i];
			bool open = stage.stage_key <= record.openStageKey;
			button.SetData(stage, record.GetStageRecord(stage.stage_key), open);
		}

		for (int i = stages.Length; i < stageButtons.Count; i++)
		{
			stageButtons[i].gameObject.SetActive(false);
		}
	}

	public StageButton GetStageButton(int stageKey)
	{
		for (int i = 0; i < stageButtons.Count; i++)
		{
			StageButton button = stageButtons[i];
			if (button != null && button.GetStageData() != null && button.GetStageData().stage_key == stageKey)
			{
				return button;
			}
		}
		return null;
	}

	public StageButton GetFirstButton()
	{
		for (int i = 0; i < stageButtons.Count; i++)
		{
			if (stageButtons[i] != null && stageButtons[i].GetStageData() != null)
			{
				return stageButtons[i];
			}
		}
		return null;
	}
}
