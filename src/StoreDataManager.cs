/*
 * Loads store items from the "store" array of the Data/store JSON table and sorts them into three
 * lists by item type: fish, characters and no-ads items. Load recreates the lists before parsing,
 * so calling it again replaces the items instead of appending. Rows of type NONE, MAX or any other
 * type are dropped. After loading, the fish and character lists are ordered by ascending value,
 * while no-ads items keep file order. The getters return items by store id, by type and index, or
 * by character id, or hand back a whole list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreDataManager
{
    public List<StoreItem> store_character_list;
    public List<StoreItem> store_fish_list;
    public List<StoreItem> store_unlock_no_ads;

    public StoreDataManager()
    {
        // Loading in the constructor means the lists exist and are filled as soon as the manager
        // does.
        Load();
    }

    ~StoreDataManager()
    {
        store_character_list.Clear();
        store_character_list = null;

        store_fish_list.Clear();
        store_fish_list = null;

        store_unlock_no_ads.Clear();
        store_unlock_no_ads = null;
    }

    public void Load()
    {
        // The lists are created before the file is read, so a failed load leaves empty lists
        // rather than null for the getters.
        store_character_list = new List<StoreItem>();
        store_fish_list = new List<StoreItem>();
        store_unlock_no_ads = new List<StoreItem>();
        LoadFromJson();
    }
    
    private void LoadFromJson()
    {
        string folderName = "Data";
        string tableName = "store";
        string aJsonText = Global.instance.LoadFileFromJson(folderName, tableName);
        if (aJsonText == null)
        {
            EFDebug.LogError("File load error : " + tableName);
            return;
        }
        
        LitJson.JsonData jsonData = JsonIO.getTextToJsonData(aJsonText);
        if (jsonData == null)
        {
            return;
        }
        if (true == jsonData.Keys.Contains(tableName))
        {
            LitJson.JsonData rows = jsonData[tableName];
            for (int i = 0; i < rows.Count; i++)
            {
                LitJson.JsonData row = rows[i];
                StoreItem Info = new StoreItem(row);
                AddStoreData(Info);
            }
        }

        // Sorting runs after all rows are added, so index lookups see value order; the no-ads list
        // is not sorted.
        store_fish_list.Sort(SortByValue);
        store_character_list.Sort(SortByValue);
    }

    public void AddStoreData(StoreItem data)
    {
        // Only FISH, CHARACTER and NO_ADS_ITEM rows are kept; every other type falls through
        // without being stored.
        switch(data.item_type)
        {
            case DataType.Item.NONE:
                break;
            case DataType.Item.FISH:

                store_fish_list.Add(data);
                break;
           
            case DataType.Item.CHARACTER:

                store_character_list.Add(data);
                break;

            case DataType.Item.NO_ADS_ITEM:
                {
                    store_unlock_no_ads.Add(data);
                    break;
                }
            case DataType.Item.MAX:
                break;
           
            default:  break;
        }
    }
    /// <summary>
    /// Orders by ascending value. List.Sort is not stable, so items with equal values have no fixed
    /// relative order.
    /// </summary>
    int SortByValue(StoreItem data1, StoreItem data2)
    {
        if (data1.value > data2.value)
        {
            return 1;
        }
        else if (data1.value < data2.value)
        {
            return -1;
        }
        return 0;
    }

    public int GetCount(DataType.Item itemType)
    {
        switch (itemType)
        {
            case DataType.Item.FISH:
                return store_fish_list.Count;

            case DataType.Item.CHARACTER:
                return store_character_list.Count;

            case DataType.Item.NO_ADS_ITEM:
                return store_unlock_no_ads.Count;

            // Types without a list report 0 instead of throwing.
            default: return 0;
        }
    }
    
    public StoreItem GetData(int store_item_id)
    {
        // Searches fish, then characters, then no-ads items, and returns the first store id match
        // or null.
        for (int i = 0; i < store_fish_list.Count; i++)
        {
            if(store_fish_list[i].store_item_id == store_item_id)
            {
                return store_fish_list[i];
            }
        }
        for (int i = 0; i < store_character_list.Count; i++)
        {
            if (store_character_list[i].store_item_id == store_item_id)
            {
                return store_character_list[i];
            }
        }
        for (int i = 0; i < store_unlock_no_ads.Count; i++)
        {
            if (store_unlock_no_ads[i].store_item_id == store_item_id)
            {
                return store_unlock_no_ads[i];
            }
        }
        return null;
    }

    public StoreItem GetData(DataType.Item itemType, int index)
    {
        switch (itemType)
        {
            case DataType.Item.FISH:
                // An index at or past the end of the list, or a type without a list, yields null.
                if (index < store_fish_list.Count)
                {
                    return store_fish_list[index];
                }
                break;
            case DataType.Item.CHARACTER:
                if (index < store_character_list.Count)
                {
                    return store_character_list[index];
                }
                break;

            case DataType.Item.NO_ADS_ITEM:
                if (index < store_unlock_no_ads.Count)
                {
                    return store_unlock_no_ads[index];
                }
                break;
        }
        return null;
    }

    public List<StoreItem> GetDataList(DataType.Item itemType)
    {
        switch (itemType)
        {
            case DataType.Item.FISH:
                // Returns the live list, so changes a caller makes show up in the manager; other
                // types give null.
                return store_fish_list;
            case DataType.Item.CHARACTER:
                return store_character_list;

            case DataType.Item.NO_ADS_ITEM:
                return store_unlock_no_ads;
        }
        return null;
    }
    public StoreItem GetCharacterData(int char_id)
    {
        for (int i = 0; i < store_character_list.Count; i++)
        {
            // Matches on value rather than store_item_id, the same test
            // DataManager.GetSaleDataCharacter uses, and returns the first match in value order.
            if(store_character_list[i].value == char_id)
            {
                return store_character_list[i];
            }
        }
        return null;
    }
}
