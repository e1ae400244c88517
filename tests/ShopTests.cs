/*
 * Each test seeds the fish count in save_data before launch, so the title opens with that balance.
 * It then taps through the shop, the hero screen, the share button or the ad reward. The checks
 * cover both the in-memory UserData and what Util.ES2Load reads back from disk. Paid purchases go
 * through BuyPaid, which sets the billing answer to paid only for its own taps and always turns it
 * back off, so a failing assertion cannot leave it on for later tests. Most tests end by checking
 * that the input lock is released and no error was logged.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The shop's purchases through the billing and server stand-ins, heroes bought with fish, the share and ad rewards.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	const string Bars = "Canvas/ButtonInfo(Clone)/";
	const string Shop = "Panel_Shop(Clone)/";

	/// <summary>
	/// Read through the property each time, so it always gives the current DataManager's user data.
	/// </summary>
	static UserData User { get { return DataManager.instance.userData; } }

	static void StartToTitle(int fish)
	{
		string dir = Path.Combine(Path.GetTempPath(), "shop_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		// The balance is saved before Start so that the game loads it at launch.
		Util.ES2Save<int>("save_data", "fish", fish);
		TestSetup.NewProcess();
		Host.Start(dir);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTitle", 10f));
		EngineHost.RunSeconds(1f);
	}

	static void OpenShop()
	{
		Assert.True(Host.Tap(Bars + "BottomArea/Bottom/TitleGroup/BtnShop"));
		EngineHost.RunSeconds(0.5f);
	}

	// Taps a store button with the billing stand-in answering paid, until the purchase is verified and granted.
	static void BuyPaid(string path, Func<bool> granted)
	{
		AndroidInAppPurchaseManager.StandInAnswerPaidForTests(true);
		try
		{
			Assert.True(Host.Tap(path));
			// granted decides when the purchase counts as done, checked for up to 10 s of game
			// time.
			Assert.True(EngineHost.RunUntil(granted, 10f));
		}
		finally
		{
			AndroidInAppPurchaseManager.StandInAnswerPaidForTests(false);
		}
		// One more second lets the steps after the grant run before the caller asserts.
		EngineHost.RunSeconds(1f);
	}

	static string PopupText()
	{
		CommonPopup popup = UnityEngine.Object.FindObjectOfType<CommonPopup>();
		// Returns null when no popup is open; the failure test polls for the popup this way.
		return popup == null ? null : popup.m_contentsText.text;
	}

	[Fact]
	public void PaidFishPackAddsItsFishAndSaves()
	{
		StartToTitle(5);
		OpenShop();
		// Fish1 is labelled X100, so buying it from 5 fish gives 105.
		Assert.Equal("X100", Host.Find(Shop + "Fish1/Number").GetComponent<UnityEngine.UI.Text>().text);

		BuyPaid(Shop + "Fish1", () => User.fish.GetAmount() == 105);

		Assert.Equal(105, Util.ES2Load<int>("save_data", "fish", 0));
		Assert.False(Host.IsLocked());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void UnpaidFishPackGrantsNothingAndShowsTheFailure()
	{
		StartToTitle(5);
		OpenShop();
		Assert.Null(ButtonInfo.instance.OpenShop());   // one shop at a time

		// Without BuyPaid the billing answer stays unpaid, so this purchase fails.
		Assert.True(Host.Tap(Shop + "Fish3"));
		Assert.True(EngineHost.RunUntil(() => PopupText() != null, 10f));

		Assert.Equal("Failed to purchase", PopupText());
		Assert.Equal(5, User.fish.GetAmount());
		Assert.False(User.unlock_no_ads);
		Assert.False(Host.IsLocked());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void PackageAppliesOnceThenShowsSoldOut()
	{
		StartToTitle(0);
		OpenShop();
		// Show's output puts the text in quotes, so the part after the first quote is the price.
		Assert.Equal("￦3300", Host.Show(Shop + "Package/Starter/Price").Split('"')[1]);

		// From zero, the package gives 300 fish and hero 2.
		BuyPaid(Shop + "Package/Starter", () => User.is_starter_package_purchased);
		Assert.Equal(300, User.fish.GetAmount());
		Assert.True(User.characterInven.IsAlready(DataType.HeroType.HERO_2));

		// The popup and the shop are closed and the shop reopened, so the Starter price is shown
		// on a fresh shop.
		Host.Tap("Popup_Default(Clone)/BG/Buttons1/Btn0");
		Host.Tap(Shop + "BtnClose");
		EngineHost.RunSeconds(0.5f);
		OpenShop();
		Assert.Equal("Sold Out", Host.Find(Shop + "Package/Starter/Price").GetComponent<UnityEngine.UI.Text>().text);

		// A second tap starts no purchase.
		AndroidInAppPurchaseManager.StandInAnswerPaidForTests(true);
		try
		{
			// The paid answer is on during this tap, so a started purchase would change the fish;
			// the count stays at 300.
			Host.Tap(Shop + "Package/Starter");
			EngineHost.RunSeconds(1f);
		}
		finally
		{
			AndroidInAppPurchaseManager.StandInAnswerPaidForTests(false);
		}
		Assert.Equal(300, User.fish.GetAmount());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void HeroIsBoughtWithFishAndSelectedButNotWithTooFew()
	{
		StartToTitle(150);
		Host.Tap(Bars + "BottomArea/Bottom/TitleGroup/BtnCharacter");
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "SceneCharacter", 5f));
		EngineHost.RunSeconds(0.5f);

		Host.Tap("HeroChoice/Hero2");
		EngineHost.RunSeconds(0.5f);
		// Hero 2 costs 100 fish, and the confirm popup shows that price in its localized text.
		Assert.Equal(string.Format(TextLocalization.GetLocalText("POP_BUY_USE_FISH"), 100), PopupText());
		Host.Tap("Popup_Default(Clone)/BG/Buttons2/Btn0");
		EngineHost.RunSeconds(0.5f);

		// 150 minus the price of 100 leaves 50.
		Assert.Equal(50, User.fish.GetAmount());
		Assert.True(User.characterInven.IsAlready(DataType.HeroType.HERO_2));
		Assert.Equal(DataType.HeroType.HERO_2, Global.instance.characterType);
		Assert.True(Host.Find("HeroChoice/Hero2/Check").activeSelf);
		// The saved hero list records hero 2 as the hero in use.
		Assert.Contains("\"use_character_id\" : 2", Util.ES2Load<string>("save_data", "characters", ""));

		// Hero 3 costs 200: the popup tells so and nothing changes.
		Host.Tap("Popup_Default(Clone)/BG/Buttons1/Btn0");
		// Confirming hero 3 with only 50 fish shows POP_FISH_DESC instead of buying.
		EngineHost.RunSeconds(0.5f);
		Host.Tap("HeroChoice/Hero3");
		EngineHost.RunSeconds(0.5f);
		Host.Tap("Popup_Default(Clone)/BG/Buttons2/Btn0");
		EngineHost.RunSeconds(0.5f);

		Assert.Equal(TextLocalization.GetLocalText("POP_FISH_DESC"), PopupText());
		Assert.Equal(50, User.fish.GetAmount());
		Assert.False(User.characterInven.IsAlready(DataType.HeroType.HERO_3));
		Assert.Equal(DataType.HeroType.HERO_2, Global.instance.characterType);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ShareRewardPaysOnce()
	{
		StartToTitle(0);

		Host.Tap(Bars + "SocialSharing");
		EngineHost.RunSeconds(0.5f);
		Host.Tap("Popup_Default(Clone)/BG/Buttons2/Btn0");
		EngineHost.RunSeconds(5f);
		// Five seconds of game time are not enough: the share is still pending, input is locked
		// and no fish are paid.
		Assert.True(Host.IsLocked());
		Assert.Equal(0, User.fish.GetAmount());
		// The share is timed with the device's clock, not game time.
		System.Threading.Thread.Sleep(10000);
		EngineHost.RunSeconds(0.5f);

		// After ten real seconds, the reward of 100 fish is paid and saved.
		Assert.Equal(100, User.fish.GetAmount());
		Assert.Equal(100, Util.ES2Load<int>("save_data", "fish", 0));
		Assert.False(Host.IsLocked());

		// Back on the title the button stays hidden.
		GameSceneManager.LoadScene(GameSceneManager.TYPE.TITLE);
		EngineHost.RunSeconds(1f);
		// Tap returns false because the button is not shown.
		Assert.False(Host.Tap(Bars + "SocialSharing"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void WatchAdButtonLeadsToTheRewardPaidAndSaved()
	{
		StartToTitle(0);

		Assert.True(Host.Tap(Bars + "SideR/BtnAD"));
		// The info panel shows the reward of 10 before watching.
		Assert.Equal("x 10", Host.Find(Bars + "AdsRewardInfo/Info").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Host.Tap(Bars + "AdsRewardInfo/BtnWatch"));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("x 10", Host.Find(Bars + "AdReward/Box/Num").GetComponent<UnityEngine.UI.Text>().text);
		// Watching alone pays nothing; the fish wait for the OK tap.
		Assert.Equal(0, User.fish.GetAmount());

		Assert.True(Host.Tap(Bars + "AdReward/Box/BtnOK"));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(10, User.fish.GetAmount());
		Assert.Equal(10, Util.ES2Load<int>("save_data", "fish"));
		// After OK, the reward panel is hidden.
		Assert.False(Host.Find(Bars + "AdReward").activeSelf);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
