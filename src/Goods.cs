/*
 * Tracks one currency amount in an anti-cheat ObscuredInt and saves it in the save_data ES2 file
 * under the tag given at construction. AddAmount saves at once, while SetAmount only changes
 * memory; a negative value subtracts.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

public class Goods
{
    ObscuredInt amount;
    string tag;

    public Goods()
    {
    }

    public Goods(string _tag)
    {
        tag = _tag;
    }

    public int GetAmount()
    {
        return (int)amount;
    }

    public void SetAmount(int val)
    {
        amount = val;
    }

    public int AddAmount(int val)
    {
        amount = (int)amount + val;

        Save();

        return amount;
    }

    public void Save()
    {
        Util.ES2Save<int>("save_data", tag, GetAmount());

        if (NetworkAPI.instance.serverTime != 0)
        {
            DataManager.instance.userData.last_save_time = NetworkAPI.instance.serverTime;
        }
    }
    public void Load()
    {
        SetAmount(Util.ES2Load<int>("save_data", tag, 0));
    }
}
