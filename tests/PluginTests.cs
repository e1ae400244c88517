using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Plug-in stand-ins: the billing stand-in answers unpaid unless the test switches it; iTween tweens reach their callbacks.
[Collection("Engine")]
public class PluginTests : IDisposable
{
	public PluginTests() { EngineHost.Reset(); }

	public void Dispose()
	{
		AndroidInAppPurchaseManager.StandInAnswerPaidForTests(false);
		EngineHost.Reset();
	}

	public class TweenReceiver : MonoBehaviour
	{
		public List<float> values = new List<float>();
		public List<string> completed = new List<string>();
		void OnValue(float v) { values.Add(v); }
		void Done(string arg) { completed.Add(arg); }
	}

	[Fact]
	public void BillingStandInAnswersUnpaidByDefaultAndPaidOnlyAfterTheTestsCall()
	{
		List<BillingResult> purchased = new List<BillingResult>();
		List<BillingResult> consumed = new List<BillingResult>();
		Action<BillingResult> onPurchased = r => purchased.Add(r);
		Action<BillingResult> onConsumed = r => consumed.Add(r);
		AndroidInAppPurchaseManager.ActionProductPurchased += onPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += onConsumed;
		try {
			AN_InAppClient client = AndroidInAppPurchaseManager.Client;
			client.Connect();
			EngineHost.Step();
			Assert.True(client.IsConnected);

			client.Purchase("test_sku", "payload-1");
			EngineHost.Step();
			Assert.Single(purchased);
			Assert.False(purchased[0].IsSuccess);
			Assert.NotEqual(7, purchased[0].Response); // not "already owned", which the game retries by consuming
			Assert.Null(purchased[0].Purchase);
			Assert.Contains("unpaid", purchased[0].Message);

			AndroidInAppPurchaseManager.StandInAnswerPaidForTests(true);
			client.Purchase("test_sku", "payload-2");
			EngineHost.Step();
			Assert.Equal(2, purchased.Count);
			BillingResult paid = purchased[1];
			Assert.True(paid.IsSuccess);
			Assert.Equal("test_sku", paid.Purchase.SKU);
			Assert.Equal("payload-2", paid.Purchase.DeveloperPayload);
			Assert.Contains("\"developerPayload\":\"payload-2\"", paid.Purchase.OriginalJson);
			Assert.Contains(client.Inventory.Purchases, p => p.SKU == "test_sku");

			client.Consume("test_sku");
			EngineHost.Step();
			Assert.Single(consumed);
			Assert.True(consumed[0].IsSuccess);
			Assert.Equal(paid.Purchase.OrderId, consumed[0].Purchase.OrderId);
			Assert.DoesNotContain(client.Inventory.Purchases, p => p.SKU == "test_sku");

			AndroidInAppPurchaseManager.StandInAnswerPaidForTests(false);
			client.Purchase("test_sku", "payload-3");
			EngineHost.Step();
			Assert.False(purchased[2].IsSuccess);
		} finally {
			AndroidInAppPurchaseManager.ActionProductPurchased -= onPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed -= onConsumed;
		}
	}

	[Fact]
	public void ITweenValueToReachesItsOnCompleteTarget()
	{
		GameObject tweened = new GameObject("Tweened");
		TweenReceiver updates = tweened.AddComponent<TweenReceiver>();
		GameObject other = new GameObject("Other");
		TweenReceiver completion = other.AddComponent<TweenReceiver>();

		// int from/to, as IndicatorInfo passes them, while the callback takes a float.
		iTween.ValueTo(tweened, iTween.Hash("from", 0, "to", 10, "time", 0.5f, "easetype", iTween.EaseType.linear,
			"onupdate", "OnValue", "oncomplete", "Done", "oncompletetarget", other, "oncompleteparams", "finished"));

		EngineHost.RunSeconds(0.25f);
		Assert.NotEmpty(updates.values);
		Assert.Empty(completion.completed);

		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new[] { "finished" }, completion.completed);
		Assert.Empty(updates.completed);
		Assert.Equal(10f, updates.values[updates.values.Count - 1]);
		for (int i = 1; i < updates.values.Count; i++) Assert.True(updates.values[i] >= updates.values[i - 1]);
	}
}
