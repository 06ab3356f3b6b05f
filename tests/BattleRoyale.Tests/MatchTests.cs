/*
 * Plays whole matches against bots from the lobby: starting a mode, the helicopter drop, the
 * shrinking zone, airdrops, victory, defeat, quitting, squads and zombies. StartMatch only clicks
 * through the menus; Land then waits up to 60 s for the player's character to touch down, and
 * Leave returns from a result screen and waits for the lobby to be back. Until is the shared poll:
 * it checks a condition every 0.25 s and on timeout fails with the screen dump and the captured
 * error log. Some tests set Starter fields before Land to control how many players and bots join.
 */
using System;
using System.Linq;
using Assets.Battle_Royale.Scripts.Player;
using Battle_Royale;
using UnityEngine;
using Xunit;

namespace BattleRoyale.Tests
{
	public class MatchTests : GameTest
	{
		static NetGame Net => Battle_Royale.Boot.NetGame;
		static Character Self => Net.SelfPlayer.Character;
		static UIRoot UI => Battle_Royale.Boot.UIRoot;
		static Profile Profile => Battle_Royale.Boot.Data.Profile;
		/// <summary>
		/// An array taken at call time, so the solo test can still count the bots it killed after
		/// leaving empties the player list.
		/// </summary>
		static Character[] Bots => Net.OtherPlayers.Select(p => p.Character).ToArray();

		static void Until(Func<bool> done, float seconds)
		{
			// Checks before each wait, so a condition already true costs no time; the final assert
			// evaluates it once more.
			for (float t = 0; t < seconds && !done(); t += 0.25f)
				Wait(0.25f);
			Assert.True(done(), EngineHost.Screen() + Log);
		}

		static void StartMatch(string mode = "_btnBattleGround")
		{
			Click("UIDaily/_bgClose");
			Click("UIMain/btnPlay");
			Click(mode);
			Click("UIMain/btnSkip");
		}

		static void Land(string mode = "_btnBattleGround")
		{
			StartMatch(mode);
			Until(() => Self != null && Self.Landed, 60);
		}

		static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

		static void Leave(string screen)
		{
			Click(screen + "/btnLeave", 1);
			// The lobby counts as back once the menu state is Main and the lobby map exists again.
			Until(() => UI.GetMenuState == UIRoot.MenuState.Main && Battle_Royale.Boot.MapMenu != null, 5);
			Assert.True(Shown("UIMain/btnPlay"));
		}

		[Fact]
		public void SoloMatchWonAgainstBotsPaysRewardAndReturnsToLobby()
		{
			int money = Profile.money, battles = Profile.battles;
			Land();
			var bots = Bots;
			// A solo battleground is expected to hold 3 to 5 bots.
			Assert.InRange(bots.Length, 3, 5);
			Assert.Equal(bots.Length.ToString(), Text("UIMatch/textTargets"));
			foreach (var bot in bots)
				bot.TakeDamage(Self, 1000);
			Wait(3);
			Assert.Equal(bots.Length.ToString(), Text("UIMatch/textVictims"));
			// 100 plus 10 per kill: with 4 bots the victory screen must show 140.
			int reward = 100 + 10 * bots.Length;
			Assert.Equal(reward.ToString(), Text("UIVictory/textReward"));
			Leave("UIVictory");
			Assert.Equal(money + reward, Profile.money);
			Assert.Equal(battles + 1, Profile.battles);
			Assert.Empty(Net.Players);
			Assert.Equal("wins_1", UnityEngine.Analytics.Analytics.Events.Single(e => e.name == "achievement").parameters["name"]);
			Click("UIMain/btnAchievements");
			// Each kill counts toward the kills goal of 10; the first win and the first round each
			// show 1/5.
			Assert.Equal(bots.Length + "/10", Text("UIAchievementMenu/Kills/_progressText"));
			Assert.Equal("1/5", Text("UIAchievementMenu/Wins/_progressText"));
			Assert.Equal("1/5", Text("UIAchievementMenu/Rounds/_progressText"));
			Click("UIMenuBack/btnBack");
			Click("UIMain/btnLeaderBoard", 1);
			Assert.Equal(bots.Length.ToString(), Text("UILeaderboard/killsSelf/playerRate"));
		}

		[Fact]
		public void HelicopterRideParachuteAndLanding()
		{
			StartMatch();
			// The player boards the helicopter first and is not yet dropped.
			Until(() => Self != null && Self.Boarded, 20);
			Assert.False(Self.Dropped);
			var p = Self.transform.position;
			Until(() => Shown("UIBattle/btnParachute"), 2);
			Wait(0.5f);
			// The helicopter carries the player more than 10 m while the parachute button is up.
			Assert.True(Vector3.Distance(p, Self.transform.position) > 10);
			Click("UIBattle/btnParachute", 1);
			Assert.True(Self.Dropped);
			Assert.Equal(UIRoot.GameState.Drop, UI.GetGameState);
			Assert.True(Self.Skin.parachute.activeSelf);
			float y = Self.transform.position.y;
			Wait(1);
			// After a second of falling the player is over 1 m lower and not yet landed; 1.5 s
			// after landing the state must be Battle, the parachute hidden and the height near 0.
			Assert.True(Self.transform.position.y < y - 1 && !Self.Landed);
			Until(() => Self.Landed, 20);
			Wait(1.5f);
			Assert.Equal(UIRoot.GameState.Battle, UI.GetGameState);
			Assert.False(Self.Skin.parachute.activeSelf);
			Assert.InRange(Self.transform.position.y, -0.5f, 0.5f);
			Assert.True(Shown("UIEquipment"));
		}

		[Fact]
		public void ZoneShrinksHurtsOutsideAndAnAirdropFallsInside()
		{
			// No bots and a minimum of one player make a lone match, so no bot damage mixes into
			// the zone's.
			Battle_Royale.Boot.Starter.addBots = false;
			Battle_Royale.Boot.Starter.minPlayers = 1;
			Land();
			var stage = Battle_Royale.Boot.Stager;
			float radius = stage.ZRadius;
			Assert.Equal("Zone shrinks in", Text("UIMatch/textMatch"));
			Until(() => stage.ZRadius < radius - 10, 30);
			// Exactly one zone airdrop must be active, and it must fall inside the shrinking zone.
			var drop = UnityEngine.Object.FindObjectsOfType<RandomRadioDrop>().Single(d => d.gameObject.activeInHierarchy);
			Assert.True(stage.IsInZone(drop.transform.position));
			Assert.True(stage.IsInZone(Self.transform.position) && Self.Health == 100);
			Until(() => !stage.IsInZone(Self.transform.position), 60);
			int health = Self.Health;
			Wait(3);
			// Three seconds outside must cost at least twice ZHealth: from 100 with a ZHealth of
			// 5, health must reach 90 or below.
			Assert.True(Self.Health <= health - 2 * stage.ZHealth, Self.Health.ToString());
			Until(() => drop.transform.position.y < 1, 10);
			// Once the drop is on the ground, standing on it collects its contents, and the medkit
			// count must then show 2.
			Self.transform.position = drop.transform.position;
			Wait(1);
			Assert.Equal("2", Text("UIPlayer/textMedkits"));
		}

		[Fact]
		public void RadioCalledDropLands()
		{
			Land();
			int radios = Profile.radios;
			Assert.True(radios > 0);
			var at = Self.transform.position;
			// Two jackets at the player's feet fill the jacket bar to 1, so the drop's jacket
			// later meets full armour.
			MapItemSpawner.Instance.SpawnMapItem("ItemJacket", at);
			MapItemSpawner.Instance.SpawnMapItem("ItemJacket", at);
			Wait(0.5f);
			Assert.Equal(1f, Find("UIPlayer/_imageJacketHealth").GetComponent<UnityEngine.UI.Image>().fillAmount);
			Click("UIBattle/btnRadio", 0.1f);
			Assert.Equal(radios - 1, Profile.radios);
			// The called drop is told apart from zone airdrops by excluding RandomRadioDrop;
			// exactly one must be active.
			var drop = UnityEngine.Object.FindObjectsOfType<RadioDrop>().Single(d => d.gameObject.activeInHierarchy && !(d is RandomRadioDrop));
			var chute = drop.transform.Find("Parachute").gameObject;
			// It starts over 30 m above the player with its parachute out, and after 9 s lies
			// within 1 m of the player's height with the parachute hidden.
			Assert.True(drop.transform.position.y > Self.transform.position.y + 30 && chute.activeSelf);
			Wait(9);
			Assert.False(chute.activeSelf);
			Assert.InRange(drop.transform.position.y, Self.transform.position.y - 1, Self.transform.position.y + 1);
			Assert.Equal("2", Text("UIPlayer/textMedkits")); // the drop's jacket stays: the armour is full
		}

		[Fact]
		public void EmojiInTheNextMatchCountsOnce()
		{
			Click("UIDaily/_bgClose");
			for (int match = 0; match < 2; match++)
			{
				Click("UIMain/btnPlay");
				Click("_btnBattleGround");
				Click("UIMain/btnSkip");
				Until(() => Self != null && Self.Landed, 60);
				// The emodji is used only in the second of two quit matches; the last
				// player_battle_finish must report use_emodji as 1.
				if (match == 1)
					Click("UIBattle/btnEmodji");
				Click("UIPause/btnPause");
				Click("UIPause/btnQuit");
				Click("UIMessageBox/btnYes", 1);
				Until(() => UI.GetMenuState == UIRoot.MenuState.Main && Battle_Royale.Boot.MapMenu != null, 5);
			}
			Assert.Equal(1, UnityEngine.Analytics.Analytics.Events.Last(e => e.name == "player_battle_finish").parameters["use_emodji"]);
		}

		[Fact]
		public void BotsMoveSeeAndShootTillDefeat()
		{
			int money = Profile.money;
			// Two players with exactly one bot make a one-on-one.
			Battle_Royale.Boot.Starter.minPlayers = 2;
			Battle_Royale.Boot.Starter.minBots = Battle_Royale.Boot.Starter.maxBots = 1;
			Land();
			var bot = Net.OtherPlayers.Single();
			Until(() => bot.Character.Landed, 15);
			var p0 = bot.Character.transform.position;
			Wait(1);
			// The bot must move within a second of landing, then reach Attack and hurt the player.
			Assert.NotEqual(p0, bot.Character.transform.position);
			Until(() => bot.BotState == BotState.Attack, 40);
			Until(() => Self.Health < 100, 20);
			// The player is still inside the zone, so the lost health comes from the bot.
			Assert.True(Battle_Royale.Boot.Stager.IsInZone(Self.transform.position));
			Until(() => Shown("UIDefeat"), 60);
			// Lost as the second of two players, the defeat screen shows place #2 and a reward of
			// 60, which Leave then adds to the money.
			Assert.Equal("#2", Text("UIDefeat/textPlace"));
			Assert.Equal("60", Text("UIDefeat/textReward"));
			Leave("UIDefeat");
			Assert.Equal(money + 60, Profile.money);
		}

		[Fact]
		public void PauseShowsMenuSettingsSetsQualityAndQuitsToLobby()
		{
			int battles = Profile.battles;
			Click("UIMain/btnSettings");
			EngineHost.SetSlider(Find("UISettings/sliderSens"), 0.9f);
			// Settings chosen in the lobby must show in the pause menu: the slider at 0.9 and the
			// classic button disabled as the current choice.
			Click("UISettings/btnClassic");
			Click("UISettings/btnLQ");
			Click("UIMenuBack/btnBack");
			StartMatch();
			Until(() => UI.GetGameState == UIRoot.GameState.Wait, 10);
			Click("UIPause/btnPause");
			Assert.True(Shown("UIPause/btnUnpause"));
			Assert.Equal(0.9f, Find("UIPause/sliderSens").GetComponent<UnityEngine.UI.Slider>().value, 3);
			Assert.False(Find("UIPause/btnClassic").GetComponent<UnityEngine.UI.Button>().interactable);
			float low = Battle_Royale.Boot.CamMain.Cam.farClipPlane;
			Click("UIPause/btnMQ");
			float medium = Battle_Royale.Boot.CamMain.Cam.farClipPlane;
			Click("UIPause/btnHQ");
			// Each quality step lengthens the camera's far clip plane: low < medium < high.
			Assert.True(low < medium && medium < Battle_Royale.Boot.CamMain.Cam.farClipPlane, low + " " + medium);
			Click("UIPause/btnQuit");
			Click("UIMessageBox/btnYes", 1);
			Until(() => UI.GetMenuState == UIRoot.MenuState.Main && Battle_Royale.Boot.MapMenu != null, 5);
			Assert.True(Shown("UIMain/btnPlay"));
			Assert.False(Shown("UIPause/btnPause"));
			Assert.Empty(Net.Players);
			// Quitting empties the player list and does not count as a battle.
			Assert.Equal(battles, Profile.battles);
		}

		[Fact]
		public void SquadHasTwoTeamsAndRefusesFriendlyDamage()
		{
			Land("_btnSquad");
			var groups = Net.Players.GroupBy(p => p.Character.GroupID).ToArray();
			Assert.Equal(2, groups.Length);
			// The players split into two groups whose sizes differ by at most one; the targets
			// text shows the size of the player's own group.
			Assert.InRange(Math.Abs(groups[0].Count() - groups[1].Count()), 0, 1);
			Assert.Equal(groups.Single(g => g.Key == Self.GroupID).Count().ToString(), Text("UIMatch/textTargets"));
			var ally = Bots.First(b => b.GroupID == Self.GroupID);
			var enemy = Bots.First(b => b.GroupID != Self.GroupID);
			Assert.False(Self.GetComponentInChildren<BodyPart>().CanBeDamaged(ally));
			// Damage from an ally leaves 100; the same 30 from an enemy leaves 70.
			Self.TakeDamage(ally, 30);
			Assert.Equal(100, Self.Health);
			Self.TakeDamage(enemy, 30);
			Assert.Equal(70, Self.Health);
		}

		[Fact]
		public void ZombiesKilledHumanRisesAsZombie()
		{
			Land("_btnZombies");
			// The zombie may be a bot or the player; the human is the player unless the player is
			// the zombie, and then the first human bot.
			var zombie = Bots.FirstOrDefault(b => b.IsZombi) ?? (Self.IsZombi ? Self : null);
			Assert.NotNull(zombie);
			var human = zombie == Self ? Bots.First(b => !b.IsZombi) : Self;
			human.TakeDamage(zombie, 1000);
			Wait(1);
			Assert.True(human.IsZombi && human.NotDead);
			// A second after dying, the human must stand again as a zombie in the zombie's group.
			Assert.Equal(zombie.GroupID, human.GroupID);
		}

		[Fact]
		public void RewardsByPlaceAndKillsPerMode()
		{
			// The mode handlers are made directly and asked for rewards with no match running.
			var squad = new GameModeHandlerGroup();
			Assert.Equal(85, squad.GetReward(0, 2, 1));
			Assert.Equal(41, squad.GetReward(2, 2, 0));
			Assert.Equal(10, squad.GetReward(30, 2, 1));
			var zombies = new GameModeHandlerZombies();
			Assert.Equal(110, zombies.GetReward(0, 1, 1));
			Assert.Equal(10, zombies.GetReward(20, 1, 0));
		}
	}
}
