/*
 * Holds one mailbox gift, with its reason, item type, count and id, which is read from and written
 * to JSON. parse fills the fields from a JSON object and derives an expiry seven days after the
 * send date. ToJson writes the fields back under the same key names.
 */
using UnityEngine;
using LitJson;

public class PostData
{
    public RewardData.REASON_TYPE gift_type = 0;
    public DataType.Item item_type = 0;
    public int count               = 0;
    public int gift_id             = 0;


    string strTime;
    public System.DateTime date;
    public System.DateTime endTime;

    public PostData()
    {
    }
    public PostData(JsonData jsonData)
    {
        parse(jsonData);
    }

    public PostData(RewardData.REASON_TYPE _gift_type, DataType.Item _item_type, int _count)
    {
        gift_type = _gift_type;
        item_type = _item_type;
        count     = _count;
    }

    public void parse(JsonData jsonData)
    {
        gift_type = (RewardData.REASON_TYPE)JsonIO.getIntValue(jsonData, "gift_type", 0);
        item_type = (DataType.Item)JsonIO.getIntValue(jsonData, "item_type", 0);
        count = JsonIO.getIntValue(jsonData, "count", 0);
        gift_id = JsonIO.getIntValue(jsonData, "gift_id", 0);
        
        // Without a date key, or with an empty string, date and endTime keep their previous
        // values, which are default DateTime for a new object. Example: a date of noon on some day
        // gives an endTime of noon seven days later, both in UTC.
        if (jsonData.Keys.Contains("date"))
        {
            strTime = JsonIO.getStringValue(jsonData, "date", string.Empty);
            if (strTime.CompareTo(string.Empty) != 0)
            {
                this.date = System.DateTime.Parse(strTime).ToUniversalTime();
                this.endTime = this.date.AddDays(7);
            }
        }
    }

    public void ToJson(JsonWriter writer)
    {
        writer.WriteObjectStart();
        writer.WritePropertyName("gift_type");
        writer.Write((int)gift_type);
        writer.WritePropertyName("item_type");
        writer.Write((int)item_type);
        writer.WritePropertyName("count");
        writer.Write(count);
        writer.WritePropertyName("gift_id");
        writer.Write(gift_id);
        writer.WritePropertyName("date");
        // Written in the round-trip format, with its UTC mark, so parse reads back the same time.
        writer.Write(this.date.ToString("o"));
        writer.WriteObjectEnd();
    }
}
