/*
 * Describes one stage: its key, field number, kind, name, map file name, and boss or bonus
 * details. Both main constructors go through SetStageType, which resets the derived fields and
 * then classifies the stage by kind number. Below 100 it is a normal stage whose kind number is
 * the normal stage type, 100 to 999 is a boss stage, and 1000 or more is a bonus stage. For normal
 * and slide maps, the file name comes from DataManager's stage file list when the key is listed
 * there.
 */
using UnityEngine;
using LitJson;

public class StageData
{
    public int stage_key;
    public int field_no;

    public int kind_no;
    public STAGE_KIND stage_kind;
    public string stage_name;
    public string fileName;

    public NORMAL_STAGE_TYPE normal_stage_type;

    public int bonus_stage_no;

    public int bossType;
    public int bossLevel;

    public StageData()
    {
        
    }

    public StageData(JsonData mapData, GameManager.GAME_MODE mode = GameManager.GAME_MODE.STORY)
    {
        // Only story mode reads the row; in any other mode every field keeps its default.
        if (mode == GameManager.GAME_MODE.STORY)
        {
            this.stage_key = JsonIO.getIntValue(mapData, "KEY", 0);
            this.kind_no = JsonIO.getIntValue(mapData, "STAGE_KIND", 0);
            SetStageType(this.stage_key, this.kind_no, mode);
        }
    }

    public StageData(int _stage_key, int _kind_no, GameManager.GAME_MODE _mode, string _stage_name = null)
    {
        SetStageType(_stage_key, _kind_no, _mode, _stage_name);
    }

    private void SetStageType(int _stage_key, int _kind_no, GameManager.GAME_MODE _mode, string _stage_name = null)
    {
        this.stage_kind = STAGE_KIND.NONE;
        this.normal_stage_type = NORMAL_STAGE_TYPE.NORMAL_MAP;
        bossType = 0;
        bossLevel = 0;
        bonus_stage_no = 0;
        field_no = 0;

        if (_mode == GameManager.GAME_MODE.STORY)
        {
            stage_name = _stage_key.ToString();
            fileName = "stage_" + _stage_key;
            // Groups keys into fields of STAGES_PER_FIELD; if that were 20, keys 1 to 20 would
            // fall in field 1 and key 21 in field 2.
            field_no = ((_stage_key - 1)/GameManager.STAGES_PER_FIELD) + 1;
        }

        if (_kind_no < 100)
        {
            this.stage_kind = STAGE_KIND.NORMAL_STAGE;
            // The kind number is used directly as the enum value, so the table's STAGE_KIND
            // numbers follow NORMAL_STAGE_TYPE's order.
            this.normal_stage_type = (NORMAL_STAGE_TYPE)_kind_no;
            switch (this.normal_stage_type)
            {
                case NORMAL_STAGE_TYPE.NORMAL_MAP:
                    // If the manager or its list isn't built yet, or the key is unlisted, the file
                    // name set earlier in story mode ("stage_" plus the key) stays.
                    if (DataManager.instance != null && DataManager.instance.stageDataManager != null && DataManager.instance.stageDataManager.stage_file_list != null)
                    {
                        if (DataManager.instance.stageDataManager.stage_file_list.ContainsKey(_stage_key))
                        {
                            this.fileName = DataManager.instance.stageDataManager.stage_file_list[_stage_key];
                        }
                    }
                    break;
                case NORMAL_STAGE_TYPE.SLIDE_MAP:
                    if (DataManager.instance != null && DataManager.instance.stageDataManager != null && DataManager.instance.stageDataManager.stage_file_list != null)
                    {
                        if (DataManager.instance.stageDataManager.stage_file_list.ContainsKey(_stage_key))
                        {
                            this.fileName = DataManager.instance.stageDataManager.stage_file_list[_stage_key];
                        }
                    }
                    break;
                case NORMAL_STAGE_TYPE.CHALLENGE_MAP:
                    this.fileName = "challenge_" + _stage_key;
                    break;
            }
        }
        else if (_kind_no < 1000)
        {
            // Only the kind changes here; bossType and bossLevel stay 0 from the reset above.
            this.stage_kind = STAGE_KIND.BOSS_STAGE;

        }
        else
        {
            this.stage_kind = STAGE_KIND.BONUS_STAGE;
            // The remainder gives the bonus number; for example, kind 1003 makes bonus stage 3
            // with file "stage_bonus_3".
            this.bonus_stage_no = _kind_no % 1000;
            this.fileName = "stage_bonus_" + bonus_stage_no;
        }
    }
}
