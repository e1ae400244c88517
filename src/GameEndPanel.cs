using UnityEngine;

/// <summary>
/// Base of the stage clear and game over panels: keeps the data manager the panels read and the
/// hook where each panel fills in its result data.
/// </summary>
public class GameEndPanel : IngameController
{
	protected DataManager dataManager;

	/// <summary>
	/// Fills the panel's data from the play that just ended. The base makes sure the data manager
	/// and the current stage record are there; the panels add their own figures after calling it.
	/// </summary>
	protected virtual void SettingData()
	{
		if (dataManager == null)
		{
			dataManager = DataManager.instance;
		}

		if (Global.instance.curStageRecordData == null && Global.instance.curStage != null)
		{
			StageRecordData record = dataManager.userData.stageRecord.GetStageRecord(Global.instance.curStage.stage_key);
			if (record == null)
			{
				record = new StageRecordData();
			}
			Global.instance.curStageRecordData = record;
		}
	}
}
