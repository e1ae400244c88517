/*
 * Shows a store panel offering two packages and starts their purchase. Open creates fresh package
 * descriptions, fills each price label from the loaded store inventory when it is available, falls
 * back to a fixed currency symbol plus the package's own price, and marks packages the user
 * already owns as sold out. Each Buy method skips a package the user data says is already owned,
 * then hands its id, price and sku to BillingManager with a completion callback that applies the
 * package to the user data and closes the panel. The Buy methods read the package fields that Open
 * sets, so Open must run first.
 */
using UnityEngine;

using System;

using UnityEngine.UI;

public class StorePackagePanel : MonoBehaviour
{
    public Text _starterPackagePrice;
    public Text _allInOnePackagePrice;

    public PackageInfo _starterPackage;
    public PackageInfo _allInOnePackage;
    public void BuyStarterPackage()
    {
        if (DataManager.instance.userData.is_starter_package_purchased)
        {
            return;
        }

        BillingManager.PurchasePackageItem(
                is_all_in_one_package: false,
                is_starter_package: true,
                item_id: _starterPackage.itemId,
                System.Convert.ToInt32(_starterPackage.price),
                _starterPackage.sku,
                _buyCompleteHandler: OnCompleteBuyStarterPackage
);
    }
    public void OnCompleteBuyStarterPackage()
    {
        DataManager.instance.userData.ApplyPackage(_starterPackage);
        Close();
    }
    public void BuyAllInOnePackage()
    {
        if (DataManager.instance.userData.is_all_in_one_package_purchased)
        {
            return;
        }

        BillingManager.PurchasePackageItem(
                is_all_in_one_package: true,
                is_starter_package: false,
                item_id: _allInOnePackage.itemId,
                System.Convert.ToInt32(_allInOnePackage.price),
                _allInOnePackage.sku,
                _buyCompleteHandler: OnCompleteBuyAllInOnePackage
        );
    }
    public void OnCompleteBuyAllInOnePackage()
    {
        DataManager.instance.userData.ApplyPackage(_allInOnePackage);
        Close();
    }
    public void Open()
    {
        gameObject.SetActive(true);
        
        _starterPackage = new StarterPackageInfo();
        _allInOnePackage = new AllInOnePackageInfo();

        if (AndroidInAppPurchaseManager.Client.IsInventoryLoaded)
        {
            // Labels are cleared first so the empty checks below keep only the first inventory
            // match for each sku and can tell when nothing matched.
            _starterPackagePrice.text = string.Empty;
            _allInOnePackagePrice.text = string.Empty;
            foreach (GoogleProductTemplate gproduct in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {
                Debug.Log("sku : " + gproduct.SKU + " local price : " + gproduct.LocalizedPrice);
                if (gproduct.SKU == _starterPackage.sku && string.IsNullOrEmpty(_starterPackagePrice.text))
                {
                    _starterPackagePrice.text = gproduct.LocalizedPrice;
                }

                if (gproduct.SKU == _allInOnePackage.sku && string.IsNullOrEmpty(_allInOnePackagePrice.text))
                {
                    _allInOnePackagePrice.text = gproduct.LocalizedPrice;
                }
            }

            // If no inventory sku matched, the label is still empty here, so the package's own
            // price is shown instead.
            if (string.IsNullOrEmpty(_starterPackagePrice.text))
            {
                _starterPackagePrice.text = "￦" + _starterPackage.price;
            }
            if (string.IsNullOrEmpty(_allInOnePackagePrice.text))
            {
                _allInOnePackagePrice.text = "￦" + _allInOnePackage.price;
            }
            
        }
        else
        {
            _starterPackagePrice.text = "￦" + _starterPackage.price;
            _allInOnePackagePrice.text = "￦" + _allInOnePackage.price;
        }
        

        // This runs after pricing, so an owned package's label reads Sold Out whatever price was
        // found above.
        if (DataManager.instance.userData.is_all_in_one_package_purchased)
        {
            _allInOnePackagePrice.text = "Sold Out";
        }

        if(DataManager.instance.userData.is_starter_package_purchased)
        {
            _starterPackagePrice.text = "Sold Out";
            
        }
    }
    private void ActionRetrieveProductsFinished(BillingResult result)
    {
        
    }

    /// <summary>
    /// OnOK and both purchase completions all close the panel through this method.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void OnOK()
    {
        Close();
    }

    public void OpenComplete()
    {
        
    }
    public void CloseComplete()
    {
        
    }
}
