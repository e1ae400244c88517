/*
 * Store button for the no-ads unlock that hides itself once userData.unlock_no_ads is set. It
 * shows the item price with a "$" prefix. OnBuyProduct sets the flag, sends an analytics event,
 * saves to the cloud and hides the button.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class StoreButtonNoAds : StoreButton
{
    public UI.Text _storePrice;

    public override void OnStart()
    {
        if (DataManager.instance.userData.unlock_no_ads == true)
        {
            gameObject.SetActive(false);
        }

        //Price
        if (_storePrice != null)
        {
            _storePrice.text = string.Empty;
            _storePrice.text = "$" + storeItem.price_value;
        }
    }

    /// <summary>
    /// Checking every frame also hides the button when the flag is set outside OnBuyProduct.
    /// </summary>
    public void Update()
    {
        if (DataManager.instance.userData.unlock_no_ads == true)
        {
            gameObject.SetActive(false);
        }
    }

    public override void OnBuyProduct()
    {
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - OK");
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - TYPE = " + storeItem.item_type);
        EFDebug.Log("StoreButtonFish: OnBuyProduct() - ID = " + storeItem.store_item_id);
        DataManager.instance.userData.unlock_no_ads = true;
        AnalyticsManager.instance.SendEvent("Store", "BuyNoAds", "");
        CloudSaveManager.instance.SaveGame();

        gameObject.SetActive(false);
    }
}
