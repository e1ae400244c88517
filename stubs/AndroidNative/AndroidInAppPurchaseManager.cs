// Stand-in for the Android Native plug-in's in-app billing (AndroidInAppPurchaseManager, AN_InAppClient, AndroidInventory, BillingResult, product and purchase templates): it connects and lists products, and every purchase answers unpaid unless a test switches it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public class BillingResult
{
	// Google Play billing response codes the stand-in gives.
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
	public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		Response = response;
		Message = message;
		Purchase = purchase;
	}

	public int Response { get; private set; }
	public string Message { get; private set; }
	public GooglePurchaseTemplate Purchase { get; private set; }
	public bool IsSuccess { get { return Response == BILLING_RESPONSE_RESULT_OK; } }
}

public class GoogleProductTemplate
{
	public string SKU;

	public string Title { get; set; }
	public string LocalizedPrice { get; set; }
	public long PriceAmountMicros { get; set; }
	public string PriceCurrencyCode { get; set; }
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string OrderId;
	public string PackageName;
	public string DeveloperPayload;
	public string Token;
	public long Time;

	public string OriginalJson { get; set; }
}

public class AndroidInventory
{
	private readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	private readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public List<GoogleProductTemplate> Products { get { return products; } }
	public List<GooglePurchaseTemplate> Purchases { get { return purchases; } }

	public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }
	public GooglePurchaseTemplate GetPurchaseDetails(string SKU) { return purchases.Find(p => p.SKU == SKU); }
}

public interface AN_InAppClient
{
	void Connect();
	void RetrieveProducDetails();
	void Purchase(string SKU, string DeveloperPayload);
	void Consume(string SKU);

	bool IsInventoryLoaded { get; }
	AndroidInventory Inventory { get; }
}

public static class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionProductPurchased = delegate { };
	public static event Action<BillingResult> ActionProductConsumed = delegate { };
	public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };

	private static StandInBillingClient _client = new StandInBillingClient();

	public static AN_InAppClient Client { get { return _client; } }

	/// <summary>The only switch to paid purchases, for a test's own use (internal: only the Tests assembly
	/// sees it). Off at every start.</summary>
	internal static void StandInAnswerPaidForTests(bool paid)
	{
		_client.answerPaid = paid;
	}

	internal static void RaisePurchased(BillingResult r) { ActionProductPurchased(r); }
	internal static void RaiseConsumed(BillingResult r) { ActionProductConsumed(r); }
	internal static void RaiseSetupFinished(BillingResult r) { ActionBillingSetupFinished(r); }
	internal static void RaiseRetrieveFinished(BillingResult r) { ActionRetrieveProducsFinished(r); }

	/// <summary>The billing service stand-in. Answers come on the next frame, as the store answers later.
	/// Its catalogue: Resources/AndroidNativeSettings.json ("InAppProducts": [{SKU, Title, Price, Currency}])
	/// if present, else the real-money rows of the game's store table Resources/Data/store.json
	/// (AND_CODE, PRICE in dollars).</summary>
	private sealed class StandInBillingClient : AN_InAppClient
	{
		internal bool answerPaid;

		private readonly AndroidInventory inventory = new AndroidInventory();
		private bool connected;
		private bool inventoryLoaded;
		private int orderCount;

		public bool IsInventoryLoaded { get { return inventoryLoaded; } }
		public AndroidInventory Inventory { get { return inventory; } }

		public void Connect() { Connect(null); }

		public void Connect(string base64EncodedPublicKey)
		{
			EngineHost.Post(() => {
				connected = true;
				Console.WriteLine("[Billing] connected (stand-in: purchases answer unpaid)");
				RaiseSetupFinished(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful (billing stand-in)"));
			});
		}

		public void RetrieveProducDetails()
		{
			EngineHost.Post(() => {
				if (!connected) {
					RaiseRetrieveFinished(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing is not connected"));
					return;
				}
				// Products come from local JSON files instead of Google Play, so titles and prices
				// are whatever those files hold, and prices are formatted here rather than
				// localised by the store.
				inventory.Products.Clear();
				foreach (GoogleProductTemplate p in LoadCatalogue()) {
					if (inventory.GetProductDetails(p.SKU) == null) inventory.Products.Add(p);
				}
				inventoryLoaded = true;
				Console.WriteLine("[Billing] " + inventory.Products.Count + " product(s) listed");
				RaiseRetrieveFinished(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Inventory refresh done"));
			});
		}

		public void Purchase(string SKU, string DeveloperPayload)
		{
			bool paid = answerPaid;
			EngineHost.Post(() => {
				if (!connected) {
					RaisePurchased(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing is not connected"));
					return;
				}
				// Unlike Google Play, no purchase screen is shown and nothing is charged; with the
				// switch off every purchase answers USER_CANCELED.
				if (!paid) {
					Console.WriteLine("[Billing] purchase of " + SKU + ": unpaid (billing stand-in)");
					RaisePurchased(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, "unpaid: billing stand-in"));
					return;
				}
				GooglePurchaseTemplate owned = inventory.GetPurchaseDetails(SKU);
				if (owned != null) {
					RaisePurchased(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "Item already owned", owned));
					return;
				}
				GooglePurchaseTemplate purchase = MakePurchase(SKU, DeveloperPayload);
				inventory.Purchases.Add(purchase);
				Console.WriteLine("[Billing] purchase of " + SKU + ": paid (test switch), order " + purchase.OrderId);
				RaisePurchased(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Purchase successful", purchase));
			});
		}

		public void Consume(string SKU)
		{
			EngineHost.Post(() => {
				GooglePurchaseTemplate owned = inventory.GetPurchaseDetails(SKU);
				if (!connected || owned == null) {
					RaiseConsumed(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned: " + SKU));
					return;
				}
				inventory.Purchases.Remove(owned);
				RaiseConsumed(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Consumed", owned));
			});
		}

		/// <summary>
		/// Unlike a real purchase, this one carries no signature, and its order id, package name
		/// and token are made up locally.
		/// </summary>
		private GooglePurchaseTemplate MakePurchase(string sku, string payload)
		{
			orderCount++;
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			GooglePurchaseTemplate p = new GooglePurchaseTemplate {
				SKU = sku,
				OrderId = "STANDIN." + now + "." + orderCount,
				PackageName = "standin.package",
				DeveloperPayload = payload ?? string.Empty,
				Token = Guid.NewGuid().ToString("N"),
				Time = now,
			};
			JsonWriter w = new JsonWriter();
			w.WriteObjectStart();
			w.WritePropertyName("orderId"); w.Write(p.OrderId);
			w.WritePropertyName("packageName"); w.Write(p.PackageName);
			w.WritePropertyName("productId"); w.Write(p.SKU);
			w.WritePropertyName("purchaseTime"); w.Write(p.Time);
			w.WritePropertyName("purchaseState"); w.Write(0);
			w.WritePropertyName("developerPayload"); w.Write(p.DeveloperPayload);
			w.WritePropertyName("purchaseToken"); w.Write(p.Token);
			w.WriteObjectEnd();
			p.OriginalJson = w.ToString();
			return p;
		}

		private static List<GoogleProductTemplate> LoadCatalogue()
		{
			List<GoogleProductTemplate> list = new List<GoogleProductTemplate>();
			string root = EngineHost.ResourcesPath;
			if (string.IsNullOrEmpty(root)) return list;
			try {
				string settings = Path.Combine(root, "AndroidNativeSettings.json");
				if (File.Exists(settings)) {
					JsonData rows = Field(JsonMapper.ToObject(File.ReadAllText(settings)), "InAppProducts");
					if (rows != null && rows.IsArray) {
						foreach (JsonData row in rows) {
							string sku = Text(Field(row, "SKU"));
							if (string.IsNullOrEmpty(sku)) continue;
							string currency = Text(Field(row, "Currency"));
							list.Add(Product(sku, Text(Field(row, "Title")), Number(Field(row, "Price")), string.IsNullOrEmpty(currency) ? "USD" : currency));
						}
					}
					return list;
				}
				string store = Path.Combine(root, "Data", "store.json");
				if (File.Exists(store)) {
					JsonData rows = Field(JsonMapper.ToObject(File.ReadAllText(store)), "store");
					if (rows != null && rows.IsArray) {
						foreach (JsonData row in rows) {
							string sku = Text(Field(row, "AND_CODE")).Trim();
							if (sku.Length == 0) continue;
							list.Add(Product(sku, sku, Number(Field(row, "PRICE")), "USD"));
						}
					}
				}
			} catch (Exception e) {
				Console.Error.WriteLine("[Billing] product list not read: " + e.Message);
			}
			return list;
		}

		private static GoogleProductTemplate Product(string sku, string title, double price, string currency)
		{
			string symbol = currency == "USD" ? "$" : currency == "KRW" ? "\u20A9" : currency + " ";
			string amount = currency == "KRW" ? price.ToString("#,0", CultureInfo.InvariantCulture) : price.ToString("0.00", CultureInfo.InvariantCulture);
			return new GoogleProductTemplate {
				SKU = sku,
				Title = string.IsNullOrEmpty(title) ? sku : title,
				LocalizedPrice = symbol + amount,
				PriceAmountMicros = (long)Math.Round(price * 1000000.0),
				PriceCurrencyCode = currency,
			};
		}

		private static JsonData Field(JsonData obj, string key)
		{
			return obj != null && obj.IsObject && obj.ContainsKey(key) ? obj[key] : null;
		}

		private static string Text(JsonData v)
		{
			if (v == null) return string.Empty;
			return v.IsString ? (string)v : v.ToString();
		}

		private static double Number(JsonData v)
		{
			if (v == null) return 0;
			if (v.IsDouble) return (double)v;
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (long)v;
			double d;
			return v.IsString && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
	}
}
