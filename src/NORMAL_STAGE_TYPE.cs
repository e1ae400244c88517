/// <summary>
/// Map type of a normal stage: the stage table's STAGE_KIND number itself (0 to 99).
/// </summary>
public enum NORMAL_STAGE_TYPE
{
	NORMAL_MAP = 0,
	SLIDE_MAP = 1,
	CHALLENGE_MAP = 2,
}
