/*
 * Stores per-stage play records in a dictionary keyed by stage key and tracks which stage and
 * field are open and last played, saving them as one JSON string in the save_data ES2 file. Load
 * reads the saved header and records, then recomputes the open stage from the cleared-stage count
 * held in DataManager.instance.userData. It then resets the last-played stage and both field
 * numbers from that open stage. Save and DataToJson write the same key names that LoadRecordData
 * reads, so renaming one side breaks loading.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class StageRecord
{
    /// <summary>
    /// Keyed by stage key; each key holds at most one record.
    /// </summary>
    Dictionary<int, StageRecordData> dataDic;

    int _openStageKey;

    int _openFieldNo;

    int _lastPlayStageKey;

    int _lastPlayFieldNo;

    public StageRecord()
    {
        this.openStageKey = 1;
        this.lastPlayStageKey = this.openStageKey;
        // Field numbers start at 1. With N stages per field, keys 1 to N give field 1 and key N+1
        // gives field 2.
        this.openFieldNo = ((this.openStageKey - 1) / GameManager.STAGES_PER_FIELD) + 1;
        this.lastPlayFieldNo = this.openFieldNo;

        dataDic = new Dictionary<int, StageRecordData>();
    }

    public int openStageKey
    {
        get { return this._openStageKey; }
        set { this._openStageKey = value; }
    }

    public int openFieldNo
    {
        get { return this._openFieldNo; }
        set { this._openFieldNo = value; }
    }

    public int lastPlayStageKey
    {
        get { return this._lastPlayStageKey; }
        set { this._lastPlayStageKey = value; }
    }

    public int lastPlayFieldNo
    {
        get { return this._lastPlayFieldNo; }
        set { this._lastPlayFieldNo = value; }
    }


    public void Load()
    {
        LoadFromFile();
    }

    public void RemoveData()
    {
        dataDic.Clear();
        // The open stage becomes 0 and is saved in the header; the field numbers and last-played
        // stage are not recomputed here.
        this.openStageKey = 0;
        Save();
    }

    void LoadFromFile()
    {
        string json = LoadJsonData();
        if (json != null)
        {
            JsonData jsonData = JsonIO.getTextToJsonData(json);
            JsonData headerData = JsonIO.getJsonData(jsonData, "header");

            JsonData recordData = JsonIO.getJsonData(jsonData, "data");

            // The header's openStageKey is only a fallback: LoadOpenStageKey below replaces it
            // whenever DataManager, its userData and its stageDataManager all exist.
            LoadHeaderData(headerData);
            LoadRecordData(recordData);
        }

        LoadOpenStageKey();

        // The last-played stage and both field numbers are reset from the open stage on every
        // load, even when no save existed.
        this.lastPlayStageKey = this.openStageKey;
        this.openFieldNo = ((this.openStageKey - 1) / GameManager.STAGES_PER_FIELD) + 1;
        this.lastPlayFieldNo = this.openFieldNo;
    }

    string LoadJsonData()
    {
        string json = null;
        if (Util.ES2Exists("save_data", "stage_record"))
        {
            json = Util.ES2Load<string>("save_data", "stage_record", json);
        }

        // With no stored string, writes the default save first and returns null, so the caller
        // skips parsing.
        if (json == null)
        {
            Save();
        }

        return json;
    }

    void LoadHeaderData(JsonData _data)
    {
        if (_data == null)
        {
            return;
        }

        this.openStageKey = JsonIO.getIntValue(_data, "openStageKey", this.openStageKey);
    }

    void LoadRecordData(JsonData _data)
    {
        if (_data == null)
        {
            return;
        }

        JsonData stageRecord = JsonIO.getJsonData(_data, "stage_record");
        if (stageRecord != null)
        {
            for (int i = 0; i < stageRecord.Count; i++)
            {
                StageRecordData _recordData = new StageRecordData();

                int key = JsonIO.getIntValue(stageRecord[i], "key", 0);

                _recordData.totalFish = JsonIO.getIntValue(stageRecord[i], "fishRecord", 0);
                _recordData.score = JsonIO.getIntValue(stageRecord[i], "scoreRecord", 0);
                _recordData.retryCount = JsonIO.getIntValue(stageRecord[i], "tryCount", 0);

                _recordData.isClear = JsonIO.getBoolValue(stageRecord[i], "isClear", false);
                _recordData.isGotIce = JsonIO.getBoolValue(stageRecord[i], "isGotIce", false);

                // When a key repeats in the save, the first entry is kept and later ones are
                // dropped.
                if (!dataDic.ContainsKey(key))
                {
                    dataDic.Add(key, _recordData);
                }
            }
        }
    }

    bool LoadOpenStageKey()
    {
        if (DataManager.instance == null || DataManager.instance.userData == null || DataManager.instance.stageDataManager == null)
        {
            return false;
        }

        // Clamps the cleared count to the number of stages and writes the clamped value back.
        if (DataManager.instance.userData.cleared_stage_no.GetValue() > DataManager.instance.stageDataManager.GetStageCount())
        {
            DataManager.instance.userData.cleared_stage_no.SetValue(DataManager.instance.stageDataManager.GetStageCount());
        }

        // Opens the stage after the last cleared one until the last stage is reached, then stays
        // on the last stage. Example: with lastStageNo 50, having 10 cleared opens 11, and having
        // 50 cleared opens 50.
        if (DataManager.instance.userData.cleared_stage_no.GetValue() < DataManager.instance.stageDataManager.lastStageNo)
        {
            this.openStageKey = DataManager.instance.userData.cleared_stage_no.GetValue() + 1;
        }
        else
        {
            this.openStageKey = DataManager.instance.userData.cleared_stage_no.GetValue();
        }

        return true;
    }

    /// <summary>
    /// Writes an object with a header holding openStageKey and a data object holding the
    /// stage_record array, all as one pretty-printed string. last_save_time moves only when the
    /// server time is non-zero.
    /// </summary>
    public void Save()
    {
        JsonWriter writer = new JsonWriter();
        writer.PrettyPrint = true;
        writer.WriteObjectStart();

        writer.WritePropertyName("header");
        writer.WriteObjectStart();

        writer.WritePropertyName("openStageKey");
        writer.Write(this.openStageKey);

        writer.WriteObjectEnd();

        writer.WritePropertyName("data");

        writer.WriteObjectStart();

        // 상용하는 데이터를 데이터 파일로 변환합니다.
        DataToJson(writer);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        Util.ES2Save<string>("save_data", "stage_record", writer.TextWriter.ToString());
        if (NetworkAPI.instance.serverTime != 0)
        {
            DataManager.instance.userData.last_save_time = NetworkAPI.instance.serverTime;
        }
    }

    public void DataToJson(JsonWriter writer)
    {
        writer.WritePropertyName("stage_record");

        // Array 구조를 생성합니다.
        int[] keyIndex = new int[dataDic.Keys.Count];
        dataDic.Keys.CopyTo(keyIndex, 0);

        writer.WriteArrayStart();
        for(int i = 0, iMax = dataDic.Count; i < iMax; ++i)
        {
            StageRecordData _recordData = dataDic[keyIndex[i]];

            writer.WriteObjectStart();

            writer.WritePropertyName("key");
            writer.Write(keyIndex[i]);

            // fishRecord, scoreRecord and tryCount hold totalFish, score and retryCount;
            // LoadRecordData reads the same names.
            writer.WritePropertyName("fishRecord");
            writer.Write(_recordData.totalFish);

            writer.WritePropertyName("scoreRecord");
            writer.Write(_recordData.score);

            writer.WritePropertyName("tryCount");
            writer.Write(_recordData.retryCount);

            writer.WritePropertyName("isClear");
            writer.Write(_recordData.isClear);

            writer.WritePropertyName("isGotIce");
            writer.Write(_recordData.isGotIce);

            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();
    }


    public StageRecordData GetStageRecord(int stageKey)
    {
        StageRecordData data = null;
        
        if (dataDic.TryGetValue(stageKey, out data))
        {
            return data;
        }

        return null;
    }
    /// <summary>
    /// Returns an array as long as the field's stage list. Found records are packed at the front in
    /// stage-list order and the remaining slots stay null. Example: 5 stages with records for
    /// stages 2 and 4 give r2, r4, null, null, null.
    /// </summary>
    public StageRecordData[] GetStageRecordList(int fieldNo)
    {
        StageData[] stageList = DataManager.instance.stageDataManager.GetDataList(fieldNo);

        StageRecordData[] recordList = new StageRecordData[stageList.Length];

        StageRecordData record = null;

        int index = 0;
        int dataCount = 0;

        for (; index < stageList.Length; index++)
        {
            record = GetStageRecord(stageList[index].stage_key);
            if (record != null)
            {
                recordList[dataCount++] = record;
            }
        }

        return recordList;
    }

    public int GetTotalScore()
    {
        if (DataManager.instance == null || DataManager.instance.stageDataManager == null)
        {
            return 0;
        }

        // Sums scores over the stages that GetDataList returns for field number 0; stages without
        // a record add nothing.
        StageData[] stageList = DataManager.instance.stageDataManager.GetDataList(0);

        int totalScore = 0;

        StageRecordData record = null;

        for (int index = 0; index < stageList.Length; index++)
        {
            record = GetStageRecord(stageList[index].stage_key);
            if (record != null)
            {
                totalScore += record.score;
            }
        }

        return totalScore;
    }

    /// <summary>
    /// Returns 0 when the managers are missing or the stage has no record.
    /// </summary>
    public int GetStageScore(int find_no)
    {
        if (DataManager.instance == null || DataManager.instance.stageDataManager == null)
        {
            return 0;
        }

        StageRecordData record = GetStageRecord(find_no);

        if (record == null)
        {
            return 0;
        }

        return record.score;
    }


    public int GetTotalStarForField(int fieldNo)
    {
        int totalStarCount = 0;

        return totalStarCount;
    }


    /// <summary>
    /// Stores the caller's object by reference, replacing any existing record, and does not save;
    /// call Save to write it to storage.
    /// </summary>
    public StageRecordData SetStageRecord(int stageKey, StageRecordData data)
    {
        if (dataDic.ContainsKey(stageKey))
        {
            dataDic[stageKey] = data;
        }
        else
        {
            dataDic.Add(stageKey, data);
        }

        return data;
    }
}

public class StageRecordData
{
    public int totalFish;
    public int score;
    public int retryCount;
    public bool isClear;
    public bool isGotIce;

    public StageRecordData()
    {
        totalFish = 0;
        score = 0;
        retryCount = 0;
        isClear = false;
        isGotIce = false;
    }

    public static int getIceNumber
    {
        get
        {
            return 1;
        }
    }
}
