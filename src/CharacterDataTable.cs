/*
 * CharacterData is one row of per-character, per-level stats: attack power, up to three skill ids
 * each paired with a pos value, and the SL_TIME and SL_DISTANCE values. CharacterDataTable fills
 * its list once, on construction. It first reads the "character" array of the Data/hero JSON
 * table. Only when that text can't be loaded or parsed does it use built-in rows for keys 1 to 3
 * at levels 1 to 5. Lookups match rows on key and level, and character names come from
 * localization keys rather than from the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class CharacterData
{
    public int key;
    public int level;
    public	int attack_power;
    /// <summary>
    /// Slots pair by index, skill[i] with pos[i]; both arrays have exactly three entries, and the
    /// constructors set all of them.
    /// </summary>
    public int[] skill = new int[3];
    public float[] pos = new float[3];
    public float slTime;
    public float slDistance;

    public CharacterData()
    {

    }
    
    /// <summary>
    /// Pos values arrive as ints and are widened to float on assignment; slTime and slDistance stay
    /// 0 on this path.
    /// </summary>
    public CharacterData(int _key, int _lv, int _att, int _skill1, int _pos1, int _skill2, int _pos2, int _skill3, int _pos3)
    {
        key = _key;
        level = _lv;
        attack_power = _att;
        skill[0] = _skill1;
        pos[0] = _pos1;
        skill[1] = _skill2;
        pos[1] = _pos2;
        skill[2] = _skill3;
        pos[2] = _pos3;
    }

    /// <summary>
    /// Any field missing from the row falls back to 0, so a partial row still yields an object
    /// instead of failing.
    /// </summary>
    public CharacterData(LitJson.JsonData jsonData)
    {
        key = JsonIO.getIntValue(jsonData, "CHARACTER_ID", 0);
        level = JsonIO.getIntValue(jsonData, "LV", 0);
        this.attack_power = JsonIO.getIntValue(jsonData, "ST", 0);
        skill[0] = JsonIO.getIntValue(jsonData, "SKILL_1", 0);
        pos[0] = JsonIO.getFloatValue(jsonData, "POS_1", 0);
        skill[1] = JsonIO.getIntValue(jsonData, "SKILL_2", 0);
        pos[1] = JsonIO.getFloatValue(jsonData, "POS_2", 0);
        skill[2] = JsonIO.getIntValue(jsonData, "SKILL_3", 0);
        pos[2] = JsonIO.getFloatValue(jsonData, "POS_3", 0);
        this.slTime = JsonIO.getFloatValue(jsonData, "SL_TIME", 0);        
        this.slDistance = JsonIO.getFloatValue(jsonData, "SL_DISTANCE", 0);        
    }
}


public class CharacterDataTable
{
    public List<CharacterData> dataList;

    public CharacterDataTable()
    {
        dataList = new List<CharacterData>();
        // Loading runs inside the constructor, so the list is already filled when the table object
        // exists.
        LoadData();
    }

    public void LoadData()
    {
        // A successful JSON load returns here; the rows below are added only as a fallback.
        if(LoadDataFromJson())
        {
            return;
        }

        // In the fallback rows, character 1 has no skills. Characters 2 and 3 get skill 1 from
        // level 1, with pos 1 that becomes 2 from level 3, and add skill 6 with pos 10 from level
        // 4. Attack rises by 2 per level, from 10 to 18.
        CharacterData data = new CharacterData(1, 1, 10, 0, 0, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(1, 2, 12, 0, 0, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(1, 3, 14, 0, 0, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(1, 4, 16, 0, 0, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(1, 5, 18, 0, 0, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(2, 1, 10, 1, 1, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(2, 2, 12, 1, 1, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(2, 3, 14, 1, 2, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(2, 4, 16, 1, 2, 6, 10, 0, 0);
        dataList.Add(data);

        data = new CharacterData(2, 5, 18, 1, 2, 6, 10, 0, 0);
        dataList.Add(data);

        data = new CharacterData(3, 1, 10, 1, 1, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(3, 2, 12, 1, 1, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(3, 3, 14, 1, 2, 0, 0, 0, 0);
        dataList.Add(data);

        data = new CharacterData(3, 4, 16, 1, 2, 6, 10, 0, 0);
        dataList.Add(data);

        data = new CharacterData(3, 5, 18, 1, 2, 6, 10, 0, 0);
        dataList.Add(data);
    }

    private bool LoadDataFromJson()
    {

        string folderName = "Data";
        string tableName = "hero";
        string aJsonText = Global.instance.LoadFileFromJson(folderName, tableName);
        // Returning false on a missing file or unparsable text makes LoadData fall back to the
        // built-in rows.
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
        // A parsed file without a "character" key still returns true, which leaves the list empty
        // and skips the fallback.
        if (true == jsonData.Keys.Contains("character"))
        {
            LitJson.JsonData rows = jsonData["character"];
            for (int i = 0; i < rows.Count; i++)
            {
                LitJson.JsonData row = rows[i];
                CharacterData Info = new CharacterData(row);
                AddData(Info);
            }
        }

        return true;
    }

    public void AddData(CharacterData data)
    {
        dataList.Add(data);
    }
    public string GetCharacterName(DataType.HeroType type)
    {
        // Only type values 1 through 6 map to a name; for example, 3 reads localization key
        // "CHARACTER_NAME_3". Any other value gives an empty string.
        if((int)type > 0 && (int)type < 7)
        {
            return TextLocalization.GetLocalText("CHARACTER_NAME_" + (int)type);
        }
        return string.Empty;
    }
    public CharacterData GetCharacterTableData(DataType.HeroType type, int level)
    {
        // A level of 0 or below is read as level 5, so a caller without a level gets the level-5
        // row.
        if(level <= 0)
        {
            level = 5;
        }
        // Returns the first row matching both key and level, or null when none matches, such as a
        // level above 5 in the fallback data.
        return dataList.Find(_data => _data.key == (int)type && _data.level == level);
    }
}
