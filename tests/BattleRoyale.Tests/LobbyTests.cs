/*
 * Checks the lobby's money, profile and purchase flows from the start scene. Tests read state
 * three ways: the profile object through Boot.Data, on-screen texts found by path, and the
 * playfab.json file in the test's data folder, which some tests also edit and then reload with
 * Boot as a fresh run. Sent counts an event only when both Unity Analytics and AppsFlyer recorded
 * it. Money sums in the asserts start from the 100 a fresh profile holds, as
 * NotEnoughMoneySpendsNothingAndOffersTheCashShop shows.
 */
using System.IO;
using System.Linq;
using Battle_Royale;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

namespace BattleRoyale.Tests
{
	// The lobby's services: profile, money, daily reward, ads, in-app purchases, upgrades, achievements, analytics.
	public class LobbyTests : GameTest
	{
		static Data Data => Battle_Royale.Boot.Data;
		static Profile Profile => Data.Profile;
		static string TextOf(string name) => Find(name).GetComponent<Text>().text;
		static bool Sent(string name) => UnityAnalytics.Events.Any(e => e.name == name) && AppsFlyer.Events.Any(e => e.name == name);

		string StorePath => Path.Combine(DataPath, "playfab.json");
		/// <summary>
		/// Parses the file afresh on each call, so it sees what the game last wrote.
		/// </summary>
		JObject Store() => JObject.Parse(File.ReadAllText(StorePath));

		void Buy(string button)
		{
			Click(button);
			// Every purchase goes through the confirm box; the title check fails the test if some
			// other message appeared instead.
			Assert.Equal("Buy?", TextOf("UIMessageConfirmBuy/title"));
			Click("UIMessageConfirmBuy/btnYes");
		}

		[Fact]
		public void StartShowsMainMenuWithStartMoney()
		{
			Assert.Equal(UIRoot.MenuState.Main, Battle_Royale.Boot.UIRoot.GetMenuState);
			Assert.True(Shown("UIMain/btnPlay"));
			Assert.Equal(Data.Game.startProfile.money.ToString(), TextOf("UIMenuMoney/textMoney"));
		}

		[Fact]
		public void ProfileIsKeptAcrossRuns()
		{
			Click("UIDaily/_btnCollect");
			Click("UIMain/btnBuyRadio");
			Click("UIRadio/btnYes");
			// Boot restarts on the same data folder: 100 + 50 daily - 100 for the radio leaves 50,
			// and the one radio bought makes 2.
			Boot();
			Assert.Equal("50", TextOf("UIMenuMoney/textMoney"));
			Assert.Equal(2, Profile.radios);
			Assert.Equal(1, Profile.daily.day);
		}

		[Fact]
		public void ProfileOfTheOldPerKeyStructureIsLoaded()
		{
			var store = Store();
			// Writes the profile as separate UserData keys; after loading, the money is expected
			// back inside one JSON string, hence the escaped quotes in the last assert.
			store["Accounts"][0]["UserData"] = new JObject { ["Nick"] = "Old", ["Money"] = "700", ["Emodjis"] = "[0,2]" };
			File.WriteAllText(StorePath, store.ToString());
			Boot();
			Assert.Equal("Old", Find("UIMain/nick").GetComponent<InputField>().text);
			Assert.Equal("700", TextOf("UIMenuMoney/textMoney"));
			Assert.True(Profile.HasEmodji(2));
			Assert.Contains("\\\"money\\\":700", File.ReadAllText(StorePath));
		}

		[Fact]
		public void NickIsSetAndATakenNameIsRefused()
		{
			EngineHost.SetText(Find("UIMain/nick"), "Ace");
			Wait(0.5f);
			var store = Store();
			Assert.Equal("Ace", (string)store["Accounts"][0]["DisplayName"]);
			((JArray)store["Accounts"]).Add(new JObject { ["PlayFabId"] = "OTHER", ["DisplayName"] = "Taken" });
			File.WriteAllText(StorePath, store.ToString());

			EngineHost.SetText(Find("UIMain/nick"), "Taken");
			Wait(0.5f);
			Assert.Equal("This name is not available", TextOf("UIMessageBox/title"));
			Assert.Equal("Ace", Find("UIMain/nick").GetComponent<InputField>().text);
			Assert.Equal("Ace", Profile.nick);
		}

		[Fact]
		public void EmodjiBoughtWithMoneyAndEquipped()
		{
			// 100 + 900 = 1000, less 300 for the second emodji, leaves 700.
			Data.AddMoney(900);
			Click("UIMain/btnShop");
			Click("UIShop/btnEmodjis");
			Click("UIEmodji/_shop/btnNext");
			Buy("UIEmodji/_shop/btnBuy");
			Assert.Equal(1, Profile.emodji);
			Assert.True(Profile.HasEmodji(1));
			Assert.Equal("700", TextOf("UIMenuMoney/textMoney"));
		}

		[Fact]
		public void NotEnoughMoneySpendsNothingAndOffersTheCashShop()
		{
			Click("UIMain/btnShop");
			Click("UIShop/btnEmodjis");
			Click("UIEmodji/_shop/btnNext");
			Buy("UIEmodji/_shop/btnBuy");
			Assert.Equal("Not enough money", TextOf("UIMessageBox/title"));
			Assert.False(Profile.HasEmodji(1));
			// With 100 against a price of 300, nothing is spent or granted.
			Assert.Equal(100, Profile.money);
			Click("UIMessageBox/btnYes");
			Assert.True(Shown("_panel/cash_small"));
		}

		[Fact]
		public void RadioBoughtWithMoneyThenWithAnAd()
		{
			Click("UIDaily/_bgClose");
			Click("UIMain/btnBuyRadio");
			Click("UIRadio/btnYes");
			// 100 - 100 = 0 pays the first radio; the second, with no money left, is paid by an
			// ad, so the radios go from 1 to 3.
			Assert.Equal(0, Profile.money);
			Click("UIMain/btnBuyRadio");
			Click("UIRadio/btnYes");
			Assert.Equal(3, Profile.radios);
			Assert.Equal(0, Profile.money);
			Assert.True(Sent("hard_currency") && Sent("item_movements") && Sent("video_ads_watch"));
			// The last AppsFlyer event carries the client id as profile_id.
			Assert.Equal(Battle_Royale.Boot.PlayFabClient.PlayFabClientId, AppsFlyer.Events.Last().parameters["profile_id"]);
		}

		[Fact]
		public void WeaponAndVehicleUpgradesSpendMoney()
		{
			Data.AddMoney(800);
			Click("UIMain/btnUpgrade");
			Click("UIUpgradeWeapons/weaponsTab/Pistols");
			Assert.Equal("+1%", TextOf("UIUpgradeWeapons/weaponsTab/Pistols/stats"));
			Assert.Equal("200", TextOf("UIUpgradeWeapons/weaponsTab/Pistols/price"));
			Click("UIUpgradeWeapons/vehiclesTabBtn");
			Click("UIUpgradeWeapons/vehiclesTab/Baggy");
			// The first pistol upgrade and the first Baggy upgrade each reach level 1 and together
			// use up the 900.
			Assert.Equal(new[] { 1, 1 }, new[] { Profile.slotsUpgrade[0], Profile.slotsVehiclesUpgrade[0] });
			Assert.Equal("0", TextOf("UIMenuMoney/textMoney"));
			Assert.True(Sent("upgrade_equip"));
		}

		[Fact]
		public void DailyRewardIsCollectedOnceADay()
		{
			Click("UIDaily/_btnCollect");
			Assert.Equal(150, Profile.money);
			Click("UIMain/btnDaily");
			Click("UIDaily/_btnCollect");
			Assert.Equal(150, Profile.money);
			Boot();
			Assert.False(Shown("UIDaily"));
		}

		[Fact]
		public void FreeCashForAnAd()
		{
			Click("UIDaily/_bgClose");
			// Waits 15 s before the ad button; the first ad makes 100 + 50 = 150, and the second
			// 50 is checked only after a match has been entered.
			Wait(15f);
			Click("UIMenuMoney/adsButton");
			Assert.Equal("50", TextOf("UIFreeCashMessage/moneyText"));
			Click("UIFreeCashMessage/btnClose", 5f);
			Assert.Equal("150", TextOf("UIMenuMoney/textMoney"));
			Click("UIMenuMoney/adsButton");
			Click("UIFreeCashMessage/btnClose");
			Click("UIMain/btnPlay");
			Click("_btnBattleGround", 5f);
			Assert.Equal(200, Profile.money);
		}

		[Fact]
		public void InAppPurchaseAnsweredUnpaidGrantsNothing()
		{
			Click("UIMenuMoney/_buttonOpenShop");
			Click("_panel/cash_small");
			Assert.Equal(100, Profile.money);
			Wait(15f);
			// The sale panel replaces the cash pack list; its special offer, also unpaid, grants
			// nothing and leaves payer and adsOff false.
			Click("_adsPanel/_saleBtn", 1f);
			Assert.False(Shown("_panel/cash_small"));
			Click("_panelAfterSale/special_offer");
			Assert.Equal(100, Profile.money);
			Assert.False(Profile.payer || Profile.adsOff);
		}

		[Fact]
		public void ApprovedInAppPurchaseGrantsRewardsAndSwitchesAdsOff()
		{
			// After this call the next purchase is approved: the small cash pack brings 100 to
			// 1100, marks the player as payer and switches ads off, so no forced ad is ready even
			// after 15 s.
			UnityPurchasing.ApproveNextPurchaseForTest();
			Click("UIMenuMoney/_buttonOpenShop");
			Click("_panel/cash_small");
			Assert.Equal("1100", TextOf("UIMenuMoney/textMoney"));
			Assert.True(Profile.payer && Profile.adsOff);
			Assert.False(Shown("UIMenuMoney/adsOff"));
			Wait(15f);
			Assert.False(Battle_Royale.Boot.AdsManager.IsForceReady());
			Assert.True(Sent("transaction"));
			Assert.Contains("AppsFlyer: user payer = True\n", File.ReadAllText(Path.Combine(DataPath, "analytics.log")));
		}
	}
}
