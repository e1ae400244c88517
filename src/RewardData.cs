/*
 * Records a reward as an item type cast from an int plus two numbers, beside the REASON_TYPE
 * values. The fields are private and are set only by the three-argument constructor.
 */
using UnityEngine;
using LitJson;

public class RewardData 
{

    public enum REASON_TYPE
    {
        NONE,
        GOLD_HEART,
        BOSS_BATTLE,
        FIELD_REWARD,
        CHALLENGE_MODE,
        RACE_MODE,
        DAILY_QUEST,
        MAIN_QUEST,
        SERVICE_CHECK,
        EVENT,
        STAGE_CLEAR,
        AD_REWARD,
        DAILY_GIFT1,
        DAILY_GIFT2,
        MAX
    }

    DataType.Item type;
    int num_1;
    int num_2;
    public RewardData()
    {

    }


    public RewardData(int _type, int _num_1, int _num_2)
    {
        type = (DataType.Item)_type;
        num_1 = _num_1;
        num_2 = _num_2;
    }
}
