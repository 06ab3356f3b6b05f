/*
 * Walks the lobby's menu screens by clicking objects found by path and checks what they show and
 * what the profile and settings keep. Several tests call Boot partway to run the program again on
 * the same data folder, so anything asserted after it must have been saved. Texts joins every Text
 * under an object with '|', so an empty text leaves two bars in a row, as in the leaderboard rows.
 * Money sums start from a fresh profile's 100 plus any AddMoney.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Battle_Royale;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BattleRoyale.Tests
{
	// The menu screens: main-menu buttons, settings, language, music, leaderboard, achievements, skin/emodji/slot shops.
	public class MenuTests : GameTest
	{
		static Data Data => Battle_Royale.Boot.Data;

		static string Texts(string path) => string.Join("|", Find(path).GetComponentsInChildren<Text>().Select(t => t.text));

		static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();

		/// <summary>
		/// Name of the skin view on the lobby's character slot; tests compare only its start.
		/// </summary>
		static string LobbySkin() => Battle_Royale.Boot.MapMenu.CharSlot.GetComponentInChildren<CharSkin>().View.name;

		[Fact]
		public void MainMenuButtonsOpenTheirScreensAndBackReturns()
		{
			// Each entry is a path of button:screen steps split by '/': for
			// 'btnShop:UIShop/btnSkins:UISkins' it clicks UIMain/btnShop, expects UIShop, then
			// clicks UIShop/btnSkins and expects UISkins.
			var screens = new[] { "btnPlay:UIGameModes", "btnShop:UIShop", "btnSettings:UISettings", "btnUpgrade:UIUpgradeWeapons",
				"btnBuyRadio:UIRadio", "btnLeaderBoard:UILeaderboard", "btnAchievements:UIAchievementMenu",
				"btnShop:UIShop/btnSkins:UISkins", "btnShop:UIShop/btnEmodjis:UIEmodji", "btnShop:UIShop/btnSlots:UISlots", "btnShop:UIShop/btnCashShop:UICashShop" };
			Click("UIDaily/_bgClose");
			Assert.False(Shown("UIDaily"));
			foreach (var s in screens)
			{
				string from = "UIMain", screen = null;
				foreach (var step in s.Split('/').Select(x => x.Split(':')))
				{
					Click(from + "/" + step[0]);
					Assert.True(Shown(screen = from = step[1]), step[0] + " did not open " + step[1]);
				}
				// Back is pressed once per step, one more than the count of '/', so twice for the
				// example above.
				for (int i = s.Count(c => c == '/'); i >= 0; i--)
					Click("UIMenuBack/btnBack");
				Assert.False(Shown(screen), screen);
				// Each round must end on the main menu with no back bar shown.
				Assert.True(Shown("UIMain/btnShop") && !Shown("UIMenuBack"), s);
				Assert.Equal(UIRoot.MenuState.Main, Battle_Royale.Boot.UIRoot.GetMenuState);
			}
			Click("UIMain/btnDaily");
			Assert.True(Shown("UIDaily/_btnCollect"));
		}

		[Fact]
		public void SettingsAreKeptAcrossRestart()
		{
			// Under de-DE the decimal separator is a comma; the saved 0.7 must still read back as
			// 0.7 after the restart.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Click("UIMain/btnSettings");
			Assert.Equal(0.3f, Settings.Inst.Sensitivity.Float, 3);
			Assert.Equal(0.3f, Get<Slider>("UISettings/sliderSens").value, 3);
			EngineHost.SetSlider(Find("UISettings/sliderSens"), 0.7f);
			Click("UISettings/btnClassic");
			Click("UISettings/btnLQ");
			Boot();
			Click("UIMain/btnSettings");
			Assert.Equal(0.7f, Get<Slider>("UISettings/sliderSens").value, 3);
			Assert.Equal(0.7f, Settings.Inst.Sensitivity.Float, 3);
			Assert.False(Get<Button>("UISettings/btnClassic").interactable);
			Assert.True(Get<Button>("UISettings/btnNew").interactable);
			// The chosen low quality shows as its disabled button and as Quality 0.
			Assert.False(Get<Button>("UISettings/btnLQ").interactable);
			Assert.True(Get<Button>("UISettings/btnHQ").interactable);
			Assert.Equal(0, Settings.Inst.Quality.Int);
		}

		[Fact]
		public void LanguageSwitchRelocalisesTheScreens()
		{
			Click("UIMain/btnSettings");
			Click("UISettings/btnRu");
			Assert.Equal("Чувствительность", Get<Text>("UISettings/labelSensitivity").text);
			Click("UIMenuBack/btnBack");
			Assert.Equal("Играть", Get<Text>("UIMain/btnPlayText").text);
			Click("UIMain/btnAchievements");
			Assert.Equal("Убей 10 врагов", Get<Text>("UIAchievementMenu/Kills/_achievementTitle").text);
			// After the restart the language stays Russian, as the shop label shows.
			Boot();
			Click("UIMain/btnShop");
			Assert.Equal("Скины", Get<Text>("UIShop/btnSkinsText").text);
		}

		[Fact]
		public void MusicOffIsKeptAcrossRestart()
		{
			var lobby = (MapLobby)Battle_Royale.Boot.Map;
			Assert.True(lobby.SoundTrack.enabled);
			// The toggle switches the lobby soundtrack at once, and its off state is loaded on the
			// next run.
			EngineHost.SetToggle(Find("UIMain/music"), false);
			Assert.False(lobby.SoundTrack.enabled);
			Boot();
			Assert.False(Get<Toggle>("UIMain/music").isOn);
			Assert.False(((MapLobby)Battle_Royale.Boot.Map).SoundTrack.enabled);
			EngineHost.SetToggle(Find("UIMain/music"), true);
			Assert.True(((MapLobby)Battle_Royale.Boot.Map).SoundTrack.enabled);
		}

		[Fact]
		public void LeaderboardShowsTopsAndOwnRowFromStatistics()
		{
			var file = Path.Combine(DataPath, "playfab.json");
			var store = JObject.Parse(File.ReadAllText(file));
			var accounts = (JArray)store["Accounts"];
			accounts[0]["DisplayName"] = "Me";
			// Edits the local store so the leaderboard has two players; each row reads name, an
			// empty text, the score, then the place.
			accounts[0]["Statistics"] = JObject.FromObject(new { winners = 2, kills = 7 });
			accounts.Add(JObject.FromObject(new { PlayFabId = "B1", DisplayName = "Bob", Statistics = new { winners = 5, kills = 3 } }));
			File.WriteAllText(file, store.ToString());
			Click("UIMain/btnLeaderBoard", 1f);
			// Bob leads wins 5 to 2 and Me leads kills 7 to 3; the own rows show Me's score and
			// place in each.
			Assert.Equal("Bob||5|1|Me||2|2", Texts("UILeaderboard/winsContent"));
			Assert.Equal("Me||7|1|Bob||3|2", Texts("UILeaderboard/killsContent"));
			Assert.Equal("Me||2|2", Texts("UILeaderboard/winsSelf"));
			Assert.Equal("Me||7|1", Texts("UILeaderboard/killsSelf"));
		}

		[Fact]
		public void SkinBrowsedBoughtAndEquippedOnTheLobbyModel()
		{
			Data.AddMoney(900);
			Click("UIMain/btnShop");
			Click("UIShop/btnSkins");
			Click("UISkins/_shop/btnNext");
			Assert.Equal("Ranger|100", Texts("UISkins/_shop"));
			// Browsing alone already shows Ranger on the lobby model, before any purchase.
			Assert.StartsWith("Ranger", LobbySkin());
			Click("UISkins/_shop/btnBuy");
			Click("UIMessageConfirmBuy/btnYes");
			// 1000 less Ranger's 100 leaves 900; leaving the shop keeps it equipped as skin 1.
			Assert.Equal(900, Data.Profile.money);
			Assert.True(Data.Profile.HasSkin(1));
			Click("UIMenuBack/btnBack");
			Assert.Equal(1, Data.Profile.skin);
			Assert.StartsWith("Ranger", LobbySkin());
			Click("UIMain/btnShop");
			Click("UIShop/btnSkins");
			// The owned first skin shows no price, and Equip sets the skin back to 0.
			Assert.Equal("Soldier", Texts("UISkins/_shop"));
			Click("UISkins/_shop/btnEquip");
			Click("UIMenuBack/btnBack");
			Assert.Equal(0, Data.Profile.skin);
			Assert.StartsWith("Soldier", LobbySkin());
		}

		[Fact]
		public void ShopRefusesWhatIsNotPaidFor()
		{
			Click("UIMain/btnShop");
			Click("UIShop/btnSkins");
			Click("UISkins/_shop/btnPrev");
			// Prev from the first skin goes round to the end of the list; a skin not owned has no
			// Equip button.
			Assert.StartsWith("Elite", Texts("UISkins/_shop"));
			Assert.False(Shown("UISkins/_shop/btnEquip"));
			Click("UISkins/_shop/btnPrev");
			Assert.Equal("+10%", Texts("UISkins/perkBG"));
			Click("UISkins/_shop/btnBuy");
			// Refusing the confirm box leaves skins, skin and money unchanged.
			Click("UIMessageConfirmBuy/btnNo");
			Assert.Equal(new[] { 0 }, Data.Profile.skins);
			Assert.Equal(0, Data.Profile.skin);
			Assert.Equal(100, Data.Profile.money);
		}

		[Fact]
		public void EmodjiBrowsedBoughtByAdAndEquipped()
		{
			Click("UIMain/btnShop");
			Click("UIShop/btnEmodjis");
			Click("UIEmodji/_shop/btnNext");
			Assert.Equal("Dance|300", Texts("UIEmodji/_shop"));
			Click("UIMenuBack/btnBack");
			Click("UIShop/btnEmodjis");
			Click("UIEmodji/_shop/btnPrev");
			Click("UIEmodji/_shop/btnPrev");
			// After going back to the shop and reopening the emodjis, two Prev steps must show
			// Laugh, offered for a video.
			Assert.Equal("Laugh|Watch video", Texts("UIEmodji/_shop"));
			Wait(15f);
			// After the 15 s wait the ad purchase adds emodji 2 and equips it.
			Click("UIEmodji/_shop/btnBuy", 1f);
			Assert.Equal(new[] { 0, 2 }, Data.Profile.emodjis);
			Assert.Equal(2, Data.Profile.emodji);
			Click("UIShop/btnEmodjis");
			Click("UIEmodji/_shop/btnEquip");
			Assert.Equal(0, Data.Profile.emodji);
		}

		[Fact]
		public void SlotBoughtStaysUnlockedAfterRestart()
		{
			Data.AddMoney(400);
			Click("UIMain/btnShop");
			Click("UIShop/btnSlots");
			// The bought shotgun slot stays unlocked after the restart, while the sniper slot
			// stays locked.
			Assert.True(Shown("UISlots/Shotguns/LockLayer"));
			Click("UISlots/Shotguns/LockLayer/BuyButton");
			Click("UIMessageConfirmBuy/btnYes");
			Assert.False(Shown("UISlots/Shotguns/LockLayer"));
			Boot();
			Click("UIMain/btnShop");
			Click("UIShop/btnSlots");
			Assert.False(Shown("UISlots/Shotguns/LockLayer"));
			Assert.True(Shown("UISlots/Snipers/LockLayer"));
		}
	}
}
