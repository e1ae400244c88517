/*
 * Holds one boss row's id, boss HP and hero HP, read from JSON with 0 for any missing field; the
 * empty constructor leaves all three at zero.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossData {

    public int boss_id;
    public int boss_hp;
    public int hero_hp;

    public BossData()
    {
        
    }

    public BossData(LitJson.JsonData jsonData)
    {
        boss_id = JsonIO.getIntValue(jsonData, "BOSS_ID", 0);
        boss_hp = JsonIO.getIntValue(jsonData, "BOSS_HP", 0);
        hero_hp = JsonIO.getIntValue(jsonData, "HERO_HP", 0);
    }
}
