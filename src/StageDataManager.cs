/*
 * Loads the story stage table and indexes the stage map files. LoadStageDataFromJson first fills
 * stage_file_list from names under the MapData/stage resources path, then builds a StageData for
 * each row of the "stage" array. Each StageData looks up its file name in that list through
 * DataManager, so the list must be filled before the rows are parsed. AddStageData tracks the
 * highest key in lastStageNo, and lastFieldNo is computed from the stage count after loading. The
 * queries scan stageDataList by key, by field and key, or return a field's stages sorted by key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;	
using LitJson;

public class StageDataManager
{
    public Dictionary<int, string> stage_file_list = new Dictionary<int, string>();

    public List<StageData> stageDataList;
    public int lastFieldNo;
    public int lastStageNo;

	public StageDataManager ()
	{
        stageDataList = new List<StageData>();
	}
	
	~StageDataManager()
	{
        stageDataList.Clear();
        stageDataList = null;
	}

    public void LoadStageData()
	{
        LoadStageDataFromJson();
	}

    private void LoadStageDataFromJson()
    {
        string folderName = "Data";
        string tableName = "stage";
        string aJsonText = Global.instance.LoadFileFromJson(folderName, tableName);
        if (aJsonText == null)
        {
            EFDebug.LogError("File load error : " + tableName);
            return;
        }

        var jsonData = JsonIO.getTextToJsonData(aJsonText);
        if (jsonData == null)
        {
            return;
        }

        string[] arrayFilename = Util.GetResourcesDirectories("MapData/stage");
        string filename = null;
        for (int i = 0; i < arrayFilename.Length; i++)
        {
            filename = arrayFilename[i];
            // Only names starting with "stage_" are indexed, keyed by the number after the first
            // underscore, so "stage_12" maps to 12.
            if (filename.StartsWith("stage_"))
            {
                string[] arrayStageStr = filename.Split('_');
                if(arrayStageStr != null && arrayStageStr.Length > 1)
                {
                    int stageNo = 0;
                    // Names whose second part isn't a number, such as "stage_bonus_3", are
                    // skipped; for a repeated number, the first name found is kept.
                    if (int.TryParse(arrayStageStr[1], out stageNo))
                    {
                        if(!stage_file_list.ContainsKey(stageNo))
                        {
                            stage_file_list.Add(stageNo, filename);
                        }
                    }
                }
            }
        }

        if (true == jsonData.Keys.Contains(tableName))
        {
            JsonData rows = jsonData[tableName];
            for (int i = 0; i < rows.Count; i++)
            {
                JsonData row = rows[i];
                StageData Info = new StageData(row, GameManager.GAME_MODE.STORY);
                AddStageData(Info);
            }
        }

        // This uses the row count, not the keys; with 20 stages per field, 45 rows give (44/20)+1
        // = 3.
        lastFieldNo = this.GetFieldCount();
	}
    
    public void AddStageData(StageData data)
    {
        stageDataList.Add(data);

        // lastStageNo starts at 0 and only grows, so it ends as the largest key added.
        if (this.lastStageNo < data.stage_key)
        {
            this.lastStageNo = data.stage_key;
        }
    }
    
    public int GetStageCount()
    {
        if(stageDataList != null)
        {
            return stageDataList.Count;
        }
        return 0;
    }

    public int GetFieldCount()
    {
        if (stageDataList != null)
        {
            // The integer division rounds up to whole fields. When STAGES_PER_FIELD is above 1, an
            // empty list gives (-1/STAGES_PER_FIELD)+1, which truncates to 1, not 0.
            return ((stageDataList.Count -1)/ GameManager.STAGES_PER_FIELD) + 1;
        }
        return 0;
    }

    public StageData GetData(int _key)
    {
        // Returns the first stage with this key, or null.
        for (int i = 0; i < stageDataList.Count; i++)
        {
            if (stageDataList[i].stage_key == _key)
            {
                return stageDataList[i];
            }
        }
        return null;
    }

    public StageData GetData(int _field_no, int _stage_key)
    {
        for (int i = 0; i < stageDataList.Count; i++)
        {
            if (stageDataList[i].field_no == _field_no && stageDataList[i].stage_key == _stage_key)
            {
                return stageDataList[i];
            }
        }
        return null;
    }

    public StageData[] GetDataList(int _field_no = 0)
    {
        List<StageData> listData = new List<StageData>();

        for(int i=0; i<stageDataList.Count; i++)
          {
            // A field number of 0 selects every stage.
            if (_field_no == 0 || stageDataList[i].field_no == _field_no)
            {
                listData.Add(stageDataList[i]);
            }
        }

        // Sorting the copy orders results by ascending key without changing the order of
        // stageDataList.
        listData.Sort(sortByStageKey);
        return listData.ToArray();
    }

    int sortByStageKey(StageData data1, StageData data2)
    {
        if(data1.stage_key > data2.stage_key)
        {
            return 1;
        }
        else if (data1.stage_key < data2.stage_key)
        {
            return -1;
        }
        return 0;
    }
}
