/*
 * SkillData is one skill entry: a SkillType key, a trigger type, and name and description strings
 * that are resolved as localization keys. SkillDataTable loads every entry from the "skill" array
 * of the Data/skill JSON table on construction. It has no built-in fallback, so a failed load
 * leaves the list empty. Lookups take the first entry with a given key and return null,
 * TriggerType.None or an empty string when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class SkillData
{
    public enum SkillType
    {
        None,
        HeartChargeTermDown,
        HeartSlotAdd,
        ChallengeTicketAdd,
        RaceTimeAdd,
        OctopusInkTimeDown,
        SealBounceDown,
        GoldHeartTermAdd,
        BonusZoneAdd,
        Revival,
        Max
    }


    public enum TriggerType
    {
        None,
        Passive,
        Active
    }

    public SkillType key;
    public TriggerType trigger_type;
    public string name;
    public string description;

    public SkillData()
    {

    }
    
    public SkillData(int _key, int _trigger_type, string _name, string _description)
    {
        key = (SkillType)_key;
        trigger_type = (TriggerType)_trigger_type;
        name = _name;
        description = _description;
    }

    public SkillData(LitJson.JsonData jsonData)
    {
        // A missing KEY or TYPE gives 0, which is SkillType.None and TriggerType.None; an int
        // outside either enum still casts.
        key = (SkillType)JsonIO.getIntValue(jsonData, "KEY", 0);
        trigger_type = (TriggerType)JsonIO.getIntValue(jsonData, "TYPE", 0);
        name = JsonIO.getStringValue(jsonData, "NAME", string.Empty);
        description = JsonIO.getStringValue(jsonData, "DESCRIPTION", string.Empty);
    }
}


public class SkillDataTable
{
    public List<SkillData> dataList;

    public SkillDataTable()
    {
        dataList = new List<SkillData>();
        LoadData();
    }

    public void LoadData()
    {
        // There are no fallback rows to add after a failed load, so the result only ends the
        // method early.
        if(LoadDataFromJson())
        {
            return;
        }

    }

    private bool LoadDataFromJson()
    {

        string folderName = "Data";
        string tableName = "skill";
        string aJsonText = Global.instance.LoadFileFromJson(folderName, tableName);
        if (aJsonText == null)
        {
            EFDebug.LogError("File load error : " + tableName);
            return false;
        }
        
        LitJson.JsonData jsonData = JsonIO.getTextToJsonData(aJsonText);
        if (jsonData == null)
        {
            return false;
        }
        // The key checked is tableName but the array read uses the literal "skill", so the two
        // must stay in step if the table name changes.
        if (true == jsonData.Keys.Contains(tableName))
        {
            LitJson.JsonData rows = jsonData["skill"];
            for (int i = 0; i < rows.Count; i++)
            {
                LitJson.JsonData row = rows[i];
                SkillData Info = new SkillData(row);
                AddData(Info);
            }
        }

        return true;
    }

    public void AddData(SkillData data)
    {
        dataList.Add(data);
    }

    ////Table
    public SkillData GetSkillData(SkillData.SkillType key)
    {
        // A linear scan; when keys repeat, the earliest loaded entry wins.
        for(int i=0; i<dataList.Count; i++)
        {
            if (dataList[i].key == key)
            {
                return dataList[i];
            }
        }
        return null;
    }

    public SkillData.TriggerType GetSkillTriggerType(SkillData.SkillType key)
    {
        SkillData data = GetSkillData(key);
        if(data != null)
        {
            return data.trigger_type;
        }
        return SkillData.TriggerType.None;
    }
    public string GetSkillName(SkillData.SkillType key)
    {
        SkillData data = GetSkillData(key);
        if (data != null)
        {
            // The stored name is treated as a localization key and resolved each time this is
            // called.
            return TextLocalization.GetLocalText(data.name);
        }
        return string.Empty;
    }

    public string GetSkillDescription(SkillData.SkillType key)
    {
        SkillData data = GetSkillData(key);
        if (data != null)
        {
            return TextLocalization.GetLocalText(data.description);
        }
        return string.Empty;
    }
}
