/*
 * Runs a Google Play in-app purchase through two server round trips. init attaches the billing
 * plugin handlers and connects once. PurchaseItem and PurchasePackageItem store the item id,
 * price, package flags and an optional callback in static fields, then purchase asks the server
 * (request id 4) for a developer payload and hands it to the store. A successful purchase is
 * consumed at once. A successful consume sends the purchase JSON to the server (request id 3), and
 * only a positive reply runs BuyComplete. All state is static, so a purchase started before the
 * previous one finishes overwrites its id, price, SKU and callback.
 */
using UnityEngine;
using System.Collections.Generic;	//for List

public class BillingManager : MonoBehaviour {

	/// <summary>
	/// Set by the Purchase methods and invoked by BuyComplete only after the server has verified
	/// the receipt.
	/// </summary>
	private static System.Action buyCompleteHandler;

	//billing
	private static bool _isInited = false;
	/// <summary>
	/// Written by purchase and read by OnGetGooglePayLoad, which starts the store purchase once the
	/// payload reply arrives.
	/// </summary>
	private static string purchaseSKU = string.Empty;
	/// <summary>
	/// Raw purchase JSON from the consumed product. UpdateStoreData inserts it unquoted as the
	/// purchaseData value, so it must itself be valid JSON.
	/// </summary>
	private static string purchaseResult = string.Empty;

	/// <summary>
	/// Guards init so the plugin handlers are attached and Connect is called once; later calls
	/// return at once.
	/// </summary>
	private static bool ListenersAdded = false;

	static StoreItem itemData;
	/// <summary>
	/// Both values go into the body of the payload request built in purchase.
	/// </summary>
	static int purchaseItemId = 0;
	static int purchaseItemPrice = 0;

	/// <summary>
	/// Read only by BuyComplete, and only when isPackageItem is true. PurchaseItem resets
	/// isPackageItem but not the other two flags, so their stale values are never consulted.
	/// </summary>
	private static bool isPackageItem;
	private static bool is_AllInOne_PackageItem;
	private static bool is_Starter_PackageItem;

	public static void init() {
		
		if(ListenersAdded) {
			return;
		}
		
		//subscribe on purchase events
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed  += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;	//now on iab connected
		
		//connecting to Google Play services
		AndroidInAppPurchaseManager.Client.Connect();
		
		// Set after subscribing so a repeat init cannot attach the handlers twice, which would run
		// each purchase and consume callback twice.
		ListenersAdded = true;
		//--billing
	}

	//billing
	public static void SetPurchaseItemId(int id)
	{
		purchaseItemId = id;
	}

	public static void SetPurchaseItemPrice(int price)
	{
		purchaseItemPrice = price;
	}

	public static void PurchasePackageItem(bool is_all_in_one_package, bool is_starter_package, int item_id, int item_local_price, string SKU, System.Action _buyCompleteHandler = null){
		// Sets the package flags, then follows the same steps as PurchaseItem.
		isPackageItem = true;
		is_AllInOne_PackageItem = is_all_in_one_package;
		is_Starter_PackageItem = is_starter_package;

		SetPurchaseItemId(item_id);
		SetPurchaseItemPrice(item_local_price);

		// Passing null leaves no callback, so BuyComplete only updates and saves user data.
		buyCompleteHandler = null;
		buyCompleteHandler = _buyCompleteHandler;
		// The "purchase_item" network lock is released by OnCheckReceiptComplete. The payload
		// failure paths release the "billing" key and call LockScreenClear.
		GameManager.instance.NetworkLockScreen(true, "purchase_item");
		purchase(SKU);
	}

	public static void PurchaseItem(int item_id, int item_local_price, string SKU, System.Action _buyCompleteHandler = null)
	{
		isPackageItem = false;
		SetPurchaseItemId(item_id);
		SetPurchaseItemPrice(item_local_price);

		buyCompleteHandler = null;
		buyCompleteHandler = _buyCompleteHandler;
		GameManager.instance.NetworkLockScreen(true, "purchase_item");
		purchase(SKU);
	}

	/// <summary>
	/// Example: with user id U, item 12 and price 1100, the request body becomes {"userId" : "U",
	/// "itemId" : 12, "price" :1100}.
	/// </summary>
	public static void purchase(string SKU) {
		purchaseSKU = SKU;

		GameManager.instance.LockScreen(true, "billing");
		// Subscribes before posting so the reply cannot arrive unhandled. OnGetGooglePayLoad
		// removes itself once a reply with id 4 arrives.
		MadRalvarenRest.Instance.OnRalvarenResponse += OnGetGooglePayLoad;
		MadRalvarenRest.Instance.post (4, "getGooglePayLoad", "{\"userId\" : \"" + NetworkAPI.instance.userID + "\", \"itemId\" : " + purchaseItemId.ToString() + ", \"price\" :" + purchaseItemPrice.ToString() + "}");
	}

	public static void OnGetGooglePayLoad(int id, string resJson){
		// Other replies on the shared event (e.g. a new NetworkAPI's server time) are skipped.
		if (id != 4) {
			return ;
		}
		// Unsubscribes only after the id matches, so replies to other requests leave it waiting
		// for its own.
		MadRalvarenRest.Instance.OnRalvarenResponse -= OnGetGooglePayLoad;
		// An empty reply ends the flow here: locks are released, a popup is shown, and no store
		// purchase starts.
		if(resJson == null || resJson.Length <= 0)
		{
			GameManager.instance.NetworkLockScreen(false, "billing");
			GameManager.instance.LockScreenClear();
			string content = "Failed to purchase";
			GameManager.instance.LoadSystemPopup(content, null);

			EFDebug.Log(content);
			return ;
		}

		Dictionary<string, object> resultDict = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
		
		if(resultDict != null && resultDict.ContainsKey("developerPayLoad"))
		{
			// The store then raises ActionProductPurchased, which is handled by
			// OnProductPurchased.
			AndroidInAppPurchaseManager.Client.Purchase(purchaseSKU, resultDict["developerPayLoad"].ToString());
		}
		else
		{
			GameManager.instance.NetworkLockScreen(false, "billing");
			GameManager.instance.LockScreenClear();
			string content = "Failed to purchase";
			GameManager.instance.LoadSystemPopup(content, null);

			EFDebug.Log(content);
		}
	}

	/// <summary>
	/// Completion arrives through ActionProductConsumed, which OnProductConsumed handles.
	/// </summary>
	public static void consume(string SKU) {
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}
	
	/// <summary>
	/// True only after both the connection and the product detail retrieval succeed.
	/// </summary>
	public static bool isInited { get { return _isInited; } }


	/// <summary>
	/// Consumes first. The reward is granted only after the consume succeeds and the server
	/// verifies the receipt.
	/// </summary>
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {

		//consume all purchased items and then add them to the inventory
		consume(purchase.SKU);
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		purchaseResult = purchase.OriginalJson;
		UpdateStoreData();
	}
	

	//--------------------------------------
	// Event Handlers
	//--------------------------------------

	
	private static void OnProductPurchased(BillingResult result) {

		EFDebug.Log("Purchased Responce: " + result.Response + " " + result.Message);

		if (result.IsSuccess) {
			OnProcessingPurchasedProduct(result.Purchase);
		} else {
			// Response code 7 takes the consume path instead of the failure popup, so that
			// purchase is consumed and verified like a fresh one.
			if (result.Response == 7) {
				consume (result.Purchase.SKU);
			} else {
				GameManager.instance.LockScreenClear();
				string content = "Failed to purchase";
				GameManager.instance.LoadSystemPopup(content, null);
			}
		}
		
	}

	private static void OnProductConsumed(BillingResult result) {

		if (result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);
		} else {
			// A failed consume only clears the lock. No popup is shown and no verification is
			// sent.
			GameManager.instance.LockScreenClear();
		}
		EFDebug.Log("Cousume Responce: " + result.Response + " " + result.Message);
	}
	
	private static void OnBillingConnected(BillingResult result) {

		//unsubscribe, we are done with it
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		// On failure no product retrieval runs and isInited stays false.
		if (result.IsSuccess) {

			//Store connection is Successful. Next we loading product and customer purchasing details
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		}

		EFDebug.Log("Connection Responce: " + result.Response + " " + result.Message);
	}
	
	
	/// <summary>
	/// Detaches itself and, on success, marks billing ready. This is the last step of the chain
	/// that init starts.
	/// </summary>
	private static void OnRetrieveProductsFinised(BillingResult result) {

		//unsubscribe, we are done with it
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if (result.IsSuccess) {
			_isInited = true;
		}


	}

	private static void UpdateStoreData() {
		EFDebug.Log("UpdateStoreData()");
		GameManager.instance.NetworkLockScreen(true, "purchase_item");
		MadRalvarenRest.Instance.OnRalvarenResponse += OnCheckReceiptComplete;
		// Example: a purchaseResult of {"a":1} produces the body {"purchaseData" : {"a":1}}.
		MadRalvarenRest.Instance.post (3, "verifyGooglePayLoad", "{\"purchaseData\" : " + purchaseResult + "}");
		
	}
	
	public static void OnCheckReceiptComplete(int id, string resJson) {
		MadRalvarenRest.Instance.OnRalvarenResponse -= OnCheckReceiptComplete;
		if (id != 3) {
			return;
		}

		GameManager.instance.NetworkLockScreen(false, "purchase_item");
		GameManager.instance.LockScreenClear ();
		
		if(resJson == null || resJson.Length <= 0)
		{
			string content = "Failed to purchase";
			GameManager.instance.LoadSystemPopup(content, null);
			EFDebug.Log(content);
		}
		else
		{
			Dictionary<string, object> resultDict = MiniJson.Deserialize(resJson) as Dictionary<string, object>;

			// The reply must hold a boolean "success". On failure its "detail" text is shown to
			// the player.
			if((bool)resultDict["success"])
			{
				BuyComplete();
			}
			else
			{
				string content = "Failed to purchase : " + resultDict["detail"].ToString();
				GameManager.instance.LoadSystemPopup(content, null);
				EFDebug.Log(content);
			}
		}
	}

	/// <summary>
	/// Every verified purchase sets unlock_no_ads. A package purchase also sets its package flag,
	/// with all-in-one checked before starter. The callback runs before the data is saved.
	/// </summary>
	public static void BuyComplete(){
		DataManager.instance.userData.unlock_no_ads = true;

		if (isPackageItem) {
			if (is_AllInOne_PackageItem) {
				DataManager.instance.userData.is_all_in_one_package_purchased = true;
			} else if (is_Starter_PackageItem) {
				DataManager.instance.userData.is_starter_package_purchased = true;
			}
		}

		if (buyCompleteHandler != null)
			buyCompleteHandler.Invoke();

		NetworkAPI.instance.SaveData (null);
	}
}
