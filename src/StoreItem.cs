/*
 * Describes one store product parsed from a JSON row with upper-case keys: the item it grants, how
 * much of it, and its price in a currency type. Store codes are read and trimmed only for CASH
 * items and otherwise stay empty. sku always returns the Android code.
 */
using UnityEngine;
using LitJson;

public class StoreItem
{
    public int store_item_id        = 0;
    public DataType.Item item_type  = 0;
    public int value                = 0;
    public DataType.Goods price_type   = DataType.Goods.NONE;
    public float price_value        = 0;
    public string android_code     = string.Empty;
    public string ios_code         = string.Empty;

    public StoreItem()
    {
    }

    public StoreItem(JsonData jsonData)
    {
        parse(jsonData);
    }
    public string sku
    {
        get
        {
            return android_code;
        }
    }

    public void parse(JsonData jsonData)
    {
        store_item_id   = JsonIO.getIntValue(jsonData, "STORE_ID", 0);
        item_type       = (DataType.Item)JsonIO.getIntValue(jsonData, "ITEM_TYPE", 0);
        value           = JsonIO.getIntValue(jsonData, "VALUE", 0);

        price_type      = (DataType.Goods)JsonIO.getIntValue(jsonData, "PURCHASE_TYPE", 0);
        price_value     = JsonIO.getFloatValue(jsonData, "PRICE", 0);

        if (price_type == DataType.Goods.CASH)
        {
            android_code   = JsonIO.getStringValue(jsonData, "AND_CODE", string.Empty).Trim();
            ios_code      = JsonIO.getStringValue(jsonData, "IOS_CODE", string.Empty).Trim();
        }
    }
}
