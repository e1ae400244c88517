/*
 * Store button for a fish pack. OnStart fills the price and amount labels. OnBuyProduct applies
 * the item, saves fish, refreshes the top bar, sends an analytics event and saves to the cloud.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreButtonFish : StoreButton
{
    public Text _storePrice;

    public Text _number;

    public override void OnStart()
    {
        //Price
        if(_storePrice != null)
        {
            _storePrice.text = string.Empty;

            if(storeItem != null)
            {
                // The "$" price from the item data is the fallback. Once the Google Play inventory
                // is loaded, the first product whose SKU matches storeItem.sku supplies its
                // localized price instead.
                string tempPrice = "$" + storeItem.price_value;

                if(AndroidInAppPurchaseManager.Client.IsInventoryLoaded)
                {
                    foreach(GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Client.Inventory.Products)
                    {
                        if (storeItem.sku == tpl.SKU) 
                        {
                            tempPrice = tpl.LocalizedPrice;
                            break;
                        }
                    }
                }
    
                _storePrice.text = tempPrice;
            }
        }

        if(_number != null)
        {
            _number.text = string.Empty;

            if (storeItem != null)
            {
                // A value of 100 shows as "X100". Both labels stay empty when no storeItem was
                // found.
                _number.text = "X" + storeItem.value;
            }
        }
    }

    public override void OnBuyProduct()
    {
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - OK");
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - TYPE = " + storeItem.item_type);
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - ID = " + storeItem.store_item_id);
        DataManager.instance.userData.ApplyItem(storeItem);
        DataManager.instance.userData.fish.Save();

        ButtonInfo.instance.top.UpdateTopValueAll();

        AnalyticsManager.instance.SendEvent("Store", "BuyFish", "" + storeItem.value);

        CloudSaveManager.instance.SaveGame();
    }
}
