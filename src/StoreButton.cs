/*
 * Base store button. Start looks up storeItem for store_item_id, skipping id 0, then calls the
 * OnStart hook. Buy sends the purchase to BillingManager with OnBuyProduct as the callback that
 * subclasses override.
 */
using UI = UnityEngine.UI;
using UN = UnityEngine;

public class StoreButton : UN.MonoBehaviour
{
    public StoreItem storeItem;

    public int store_item_id = 1;

    protected void Start()
    {
        if (store_item_id != 0)
        {
            storeItem = DataManager.instance.storeDataManager.GetData(store_item_id);
        }

        OnStart();
    }

    public virtual void UpdateStoreButton()
    {
        //nothing
    }

    public virtual void OnStart()
    {
        //nothing
    }

    public void Buy()
    {
        if (store_item_id == 0)
        {
            EFDebug.Log("Not Setting Store Item ID");
            return;
        }

        string sku = storeItem.android_code;

        int amount = 0;

        // Only ids 6 to 10 carry a fixed amount, so id 8 sends 11000. Any other id sends 0.
        switch (storeItem.store_item_id)
        {
            case 6:
                amount = 1100;
                break;
            case 7:
                amount = 5500;
                break;
            case 8:
                amount = 11000;
                break;
            case 9:
                amount = 33000;
                break;
            case 10:
                amount = 55000;
                break;
        }

        BillingManager.PurchaseItem(this.store_item_id, amount, sku, this.OnBuyProduct);
    }

    public virtual void OnBuyProduct()
    {

    }
}
