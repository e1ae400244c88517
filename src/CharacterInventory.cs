/*
 * Keeps the player's owned characters and their levels in a dictionary keyed by character id,
 * saves it as JSON through ES2 along with the selected hero id, and derives skill effect values
 * from the character table. HttpData_Character holds one id and level plus a cached array of
 * effect values. It fills that array by calling back into the inventory held by
 * DataManager.instance.userData, so that inventory must be reachable before characters are added
 * or their levels change. Load reads the saved JSON and feeds each entry through AddCharacter.
 * Save writes the hero id and the inventory array, which also runs the level-count check.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class HttpData_Character
{
    public int character_id = 0;      // 캐릭터 고유키
    public int level        = 0;      // 레벨

    /// <summary>
    /// The parameterless constructor sets both id and level to 1, overriding the field initializers
    /// of 0.
    /// </summary>
    public HttpData_Character()
    {
        character_id    = 1;
        level           = 1;
    }
    public HttpData_Character(int _id, int _lv)
    {
        character_id = _id;
        level        = _lv;
    }

    /// <summary>
    /// Missing keys fall back to 0 here, whereas parse leaves the current values in place when a
    /// key is absent.
    /// </summary>
    public HttpData_Character(JsonData jsonData)
    {
        character_id = JsonIO.getIntValue(jsonData, "character_id", 0);
        level = JsonIO.getIntValue(jsonData, "level", 0);
    }

    /// <summary>
    /// Updates only the keys that are present and non-null; int.Parse throws if a value's text is
    /// not an integer.
    /// </summary>
    public void parse(JsonData jsonData)
    {
        if (jsonData == null) return;

        if (jsonData.Keys.Contains("character_id") && jsonData["character_id"] != null)
        {
            this.character_id = int.Parse(jsonData["character_id"].ToString());
        }

        if (jsonData.Keys.Contains("level") && jsonData["level"] != null)
        {
            this.level = int.Parse(jsonData["level"].ToString());
        }
    }

    public void ToJson(JsonWriter writer)
    {
        writer.WriteObjectStart();
        writer.WritePropertyName("character_id");
        writer.Write(this.character_id);
        writer.WritePropertyName("level");
        writer.Write(this.level);
        writer.WriteObjectEnd();
    }

    /// <summary>
    /// One slot per skill type, indexed by the enum value cast to int, from 0 up to SkillType.Max
    /// minus one.
    /// </summary>
    float[] skillEffect = new float[(int)SkillData.SkillType.Max];

    /// <summary>
    /// Refreshes every slot from the character table for the current id and level. Callers must run
    /// it again after a level change, as AddCharacter and SetLevel do, or GetSkillEffect returns
    /// the values for the old level.
    /// </summary>
    public void SetSkillEffect()
    {
        for (int i = 0; i < (int)SkillData.SkillType.Max; ++i)
        {
            skillEffect[i] = DataManager.instance.userData.characterInven.GetSkillEffect(character_id, level, (SkillData.SkillType)i);
        }
    }

    public float GetSkillEffect(SkillData.SkillType type)
    {
        return skillEffect[(int)type];
    }
}



public class CharacterInventory
{
    /// <summary>
    /// Keyed by character id, so each id appears at most once and a repeated add only updates the
    /// level.
    /// </summary>
    Dictionary<int, HttpData_Character> data = null;

    public CharacterInventory()
    {
        data = new Dictionary<int, HttpData_Character>();
    }

    public void Load()
    {
        LoadFromFile();
    }

    public void RemoveData()
    {
        data.Clear();
        Save();
    }

    /// <summary>
    /// When nothing is saved yet, writes a fresh save with an empty inventory and the current hero
    /// id, then stops. When the text does not parse, returns and leaves both the inventory and the
    /// hero untouched.
    /// </summary>
    void LoadFromFile()
    {
        string json = Util.ES2Load<string>("save_data", "characters", null);
        if (json == null)
        {
            Save();
            return;
        }

        JsonData jsonData = JsonIO.getTextToJsonData(json);
        if (jsonData == null)
        {
            return;
        }

        // Falls back to the current hero type when the saved object has no use_character_id.
        int _useCharacterId = JsonIO.getIntValue(jsonData, "use_character_id", (int)Global.instance.characterType);
        Global.instance.characterType = (DataType.HeroType)_useCharacterId;


        JsonData invenData = JsonIO.getJsonData(jsonData, "inventory");

        if (invenData != null)
        {
            for (int i = 0; i < invenData.Count; i++)
            {
                int characterId = JsonIO.getIntValue(invenData[i], "character_id", 0);

                int level = JsonIO.getIntValue(invenData[i], "level", 0);

                // Entries go through AddCharacter, so if an id repeats in the save, the level from
                // the last entry is kept.
                AddCharacter(characterId, level);
            }
        }
    }

    public void Save()
    {
        JsonWriter writer = new JsonWriter();
        writer.PrettyPrint = true;
        writer.WriteObjectStart();

        JsonIO.WriteKeyValue(writer, "use_character_id", (int)Global.instance.characterType);

        DataToJson(writer);

        writer.WriteObjectEnd();

        Util.ES2Save<string>("save_data", "characters", writer.TextWriter.ToString());
        // last_save_time only moves when the server time is known, that is, non-zero.
        if (NetworkAPI.instance.serverTime != 0)
        {
            DataManager.instance.userData.last_save_time = NetworkAPI.instance.serverTime;
        }
    }

    /// <summary>
    /// Takes each entry's id from the dictionary key, not from the stored object, and writes
    /// entries in the dictionary's enumeration order. The keys are first copied into an array, so
    /// the loop indexes a fixed snapshot.
    /// </summary>
    public void DataToJson(JsonWriter writer)
    {
        writer.WritePropertyName("inventory");

        // Array 구조를 생성합니다.
        int[] keyIndex = new int[data.Keys.Count];
        data.Keys.CopyTo(keyIndex, 0);

        writer.WriteArrayStart();
        for (int i = 0; i < data.Count; ++i)
        {
            HttpData_Character ch = data[keyIndex[i]];
            writer.WriteObjectStart();

            writer.WritePropertyName("character_id");
            writer.Write(keyIndex[i]);

            writer.WritePropertyName("level");
            writer.Write(ch.level);

            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();

        // Because Save goes through here, the level-count check runs on every save.
        CheckQuestCharacterLevel();
    }

    public HttpData_Character AddCharacter(DataType.HeroType character_type)
    {
        return AddCharacter((int)character_type, 1);
    }
    public HttpData_Character AddCharacter(int character_id)
    {
        return AddCharacter(character_id, 1);
    }
    public HttpData_Character AddCharacter(HttpData_Character chData)
    {
        return AddCharacter(chData.character_id, chData.level);
    }

    /// <summary>
    /// Builds the character and its effect values before checking the dictionary. For a new id, the
    /// built object is stored and returned. For an owned id, the stored level is overwritten and
    /// its effects refreshed only when the level differs, and the returned object is the freshly
    /// built one, not the stored entry. customizing_key is not read.
    /// </summary>
    public HttpData_Character AddCharacter(int character_id, int level, int customizing_key=0)
    {
        HttpData_Character _tempChar = new HttpData_Character(character_id, level);

        _tempChar.SetSkillEffect();

        if (data.ContainsKey(_tempChar.character_id))
        {
            if (data[_tempChar.character_id].level != _tempChar.level)
            {
                data[_tempChar.character_id].level = _tempChar.level;

                data[_tempChar.character_id].SetSkillEffect();
            }
        }
        else
        {
            data.Add(_tempChar.character_id, _tempChar);
        }
        
        return _tempChar;
    }

    public HttpData_Character GetCharacterInvenData(int character_id)
    {
        if (data.ContainsKey(character_id)) return data[character_id];

        return null;
    }

    /// <summary>
    /// 이미 소유하고 있는 캐릭터 인지 확인합니다.
    /// </summary>
    /// <param name="character_id">캐릭터 타입</param>
    /// <returns></returns>
    public bool IsAlready(int character_id)
    {
        if (data.ContainsKey(character_id)) return true;

        return false;
    }

    public bool IsAlready(DataType.HeroType character_id)
    {
        return IsAlready((int)character_id);
    }

    public int GetLevel(DataType.HeroType character_id)
    {
        return GetLevel((int)character_id);
    }
    public int GetLevel(int character_id)
    {
        // TryGetValue sets data to null when the id is missing, so an unowned id returns -1.
        HttpData_Character data = new HttpData_Character();

        this.data.TryGetValue(character_id, out data);

        if (data != null)
        {
            return data.level;
        }

        return -1;
    }
    /// <summary>
    /// Ids that are not owned are ignored rather than added.
    /// </summary>
    public void SetLevel(int character_id, int level)
    {
        if (data.ContainsKey(character_id))
        {
            data[character_id].level = level;
            data[character_id].SetSkillEffect();
        }
    }

    /// <summary>
    /// DB Data 캐릭터 데이터 테이블 데이터 얻기
    /// </summary>
    /// <param name="character_id"></param>
    /// <returns></returns>
    public CharacterData GetCharacterTableData(int character_id, int level=0)
    {
        // A level of 0 or less means "use the owned level". With no owned entry and no positive
        // level, the method returns null. Example: (4, 0) for an owned level-3 character looks up
        // level 3, while for an unowned id it returns null.
        if(level<=0 && data.ContainsKey(character_id))
            level = data[character_id].level;
        if (level <= 0) return null;

        return DataManager.instance.GetCharacterTableData((DataType.HeroType)character_id, level);
    }

    public float GetSkillEffect(int character_id, int level, SkillData.SkillType type)
    {
        CharacterData data = GetCharacterTableData(character_id, level);

        if (data == null) return 0;

        // Checks the three skill slots from index 2 down to 0 and returns the matching pos value,
        // so a type found in both slot 0 and slot 2 takes slot 2's value. Returns 0 when no slot
        // matches or the table row is missing.
        for (int dataCount = 2; dataCount >= 0; --dataCount)
        {
            if (data.skill[dataCount] == (int)type)
            {
                return data.pos[dataCount];
            }
        }

        return 0;
    }

    /// <summary>
    /// 미리 저장되어 있는 characer inven 의 스킬 활용
    /// </summary>
    /// <param name="character_id"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetSkillEffectValue(int character_id, SkillData.SkillType type)
    {
        // Reads the cached effect values, so the result reflects the level as of the last
        // SetSkillEffect run.
        if (data.ContainsKey(character_id))
        {
            return data[character_id].GetSkillEffect(type);
        }

        return 0f;
    }

    public float GetSkillEffectValue(SkillData.SkillType type)
    {
        int character_id = (int)Global.instance.characterType;

        return GetSkillEffectValue(character_id, type);
    }

    public float GetPassiveSkillEffect(SkillData.SkillType type)
    {
        float totalPassiveSkillEffect = 0.0f;
        
        // Sums the cached effect of the given type over owned ids 0 to 6 only. Example: owning ids
        // 1 and 3 with 0.5 and 1.0 gives 1.5, and ids of 7 or more add nothing.
        for(int i=0; i<7; ++i)
        {
            HttpData_Character chInven = GetCharacterInvenData(i);

            if(chInven != null)
            {
                totalPassiveSkillEffect += chInven.GetSkillEffect(type);
            }
        }

        return totalPassiveSkillEffect;
    }

    /// <summary>
    /// Handles each skill type that has a table entry and a Passive trigger. The two heart types
    /// get the passive value summed across owned characters, while the ticket and race-time cases
    /// and any other passive type leave skillValue at 0.
    /// </summary>
    public void AllCharacterSkillApply()
    {
        for (int type = 0; type < (int)SkillData.SkillType.Max; ++type)
        {
            SkillData.SkillType _skillType = (SkillData.SkillType)type;

            SkillData skillData = DataManager.instance.characterDataManager.skillTable.GetSkillData(_skillType);
            if (skillData == null) continue;

            if (skillData.trigger_type == SkillData.TriggerType.Passive)
            {
                float skillValue = 0.0f;

                switch(_skillType)
                {
                    case SkillData.SkillType.HeartChargeTermDown:
                        {
                            skillValue = GetPassiveSkillEffect(_skillType);
                        }
                        break;

                    case SkillData.SkillType.HeartSlotAdd:
                        {
                            skillValue = GetPassiveSkillEffect(_skillType);
                        }
                        break;

                    case SkillData.SkillType.ChallengeTicketAdd:
                        {

                        }
                        break;

                    case SkillData.SkillType.RaceTimeAdd:
                        {

                        }
                        break;
                }
            }
        }
        
    }

    /// <summary>
    /// 캐릭터 레벨을 체크하여 퀘스트 활성화
    /// </summary>
    public void CheckQuestCharacterLevel()
    {
        // A character at level 5 or above counts toward both totals. Example: levels 2, 3 and 6
        // give a lv3 count of 2 and a lv5 count of 1.
        int lv3CharacterCount = 0;
        int lv5CharacterCount = 0;

        foreach (KeyValuePair<int, HttpData_Character> node in data)
        {
            int level = node.Value.level;

            if (level>=3)
            {
                lv3CharacterCount++;
            }

            if (level >= 5)
            {
                lv5CharacterCount++;
            }
        }
    }
}
