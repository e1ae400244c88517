/*
 * Holds one int in an ObscuredInt, which keeps it masked in memory, and persists it in "save_data"
 * under the instance's tag. SetValue saves on every change, and Load goes through SetValue, so a
 * load also writes the value back.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class IntegerData
{

    ObscuredInt value;
    string tag;

    public IntegerData()
    {

    }
    public IntegerData(string _tag)

    {
        tag = _tag;
    }

    public int GetValue()
    {
        return value.GetDecrypted();
    }

    public void SetValue(int val)
    {
        value = (ObscuredInt)val;
        Save();
    }

    public void Save()
    {
        Util.ES2Save<int>("save_data", tag, GetValue());
        // A server time of 0 leaves last_save_time unchanged.
        if (NetworkAPI.instance.serverTime != 0)
        {
            DataManager.instance.userData.last_save_time = NetworkAPI.instance.serverTime;
        }
    }

    public void Load()
    {
        SetValue(Util.ES2Load<int>("save_data", tag));
    }
}
