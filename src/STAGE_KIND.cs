/// <summary>
/// Kind of a stage, derived from the stage table's STAGE_KIND number (StageData.SetStageType):
/// under 100 normal, 100 to 999 boss, 1000 and above bonus.
/// </summary>
public enum STAGE_KIND
{
	NONE = 0,
	NORMAL_STAGE,
	BOSS_STAGE,
	BONUS_STAGE,
}
