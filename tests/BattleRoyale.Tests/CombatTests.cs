/*
 * Drives a solo match through the screen's buttons and checks combat against the game's own state
 * and HUD texts. Land is the entry every test uses: it picks classic controls, starts a
 * battleground match, waits for the landing and freezes every bot. The other helpers act on that
 * landed player: Loot spawns an item, Dummy moves the first living landed bot in front, Fire
 * presses and releases a button, Shoot fires a bot's sniper bullet and Walk drags the stick
 * forward. Asserts read health, clip/reserve texts and HUD objects found by path.
 */
using System;
using Assets.Battle_Royale.Scripts.Core;
using Assets.Battle_Royale.Scripts.Player;
using Battle_Royale;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace BattleRoyale.Tests
{
	// Combat in a solo match entered from Play: the player landed, the bots held where they stand.
	public class CombatTests : GameTest
	{
		/// <summary>
		/// Read afresh on each use; Land checks it for null because the character may not exist
		/// yet.
		/// </summary>
		static Character Self => Battle_Royale.Boot.NetGame.SelfPlayer.Character;

		// Classic controls (with a Fire button), Play, battleground, Skip; the helicopter drops the player over the middle.
		static void Land(string language = "btnEn")
		{
			Click("UIDaily/_bgClose");
			Click("UIMain/btnSettings");
			Click("btnClassic");
			Click(language);
			Click("UIMenuBack/btnBack");
			Click("UIMain/btnPlay");
			Click("_btnBattleGround");
			Click("UIMain/btnSkip");
			// Polls once a second for up to 80 s; the assert after it fails with the screen dump
			// if the player never lands.
			for (int i = 0; i < 80 && !(Self != null && Self.Landed); i++)
				Wait(1);
			Assert.True(Self != null && Self.Landed, EngineHost.Screen());
			foreach (var p in Battle_Royale.Boot.NetGame.OtherPlayers)
			{
				// Switching each bot's component off and zeroing its agent speed keeps the bots
				// where they landed, so Dummy can place them and they stay put.
				p.enabled = false;
				p.Character.GetComponent<NavMeshAgent>().speed = 0f;
			}
		}

		// A map item laid by the map's item spawner `ahead` metres in front of the player.
		static MapItem Loot(string item, float ahead = 0f, float wait = 0.2f)
		{
			// The spot is kept so the spawned item can be found again by exact position;
			// Array.Find gives null if no MapItem sits exactly there.
			var at = Self.transform.position + Self.transform.forward * ahead;
			MapItemSpawner.Instance.SpawnMapItem(item, at);
			Wait(wait);
			return Array.Find(UnityEngine.Object.FindObjectsOfType<MapItem>(), m => m.transform.position == at);
		}

		// A living bot set `dist` metres in front of the player.
		static Character Dummy(float dist)
		{
			// Takes the first bot that is alive and landed, so calling again after a bot was hurt
			// but not killed moves that same bot, which MeleeAndSwitchWeapon relies on.
			var dummy = Battle_Royale.Boot.NetGame.OtherPlayers.Find(p => p.Character.NotDead && p.Character.Landed).Character;
			dummy.transform.position = Self.transform.position + Self.transform.forward * dist;
			Wait(0.1f);
			return dummy;
		}

		static Text Text(string name) => Find(name).GetComponent<Text>();

		static void Fire(string button = "UIBattle/btnFire")
		{
			// The button is held 0.05 s before release, then 0.5 s lets the shot and its HUD
			// updates happen before the asserts.
			EngineHost.Press(Find(button));
			Wait(0.05f);
			EngineHost.Release(Find(button));
			Wait(0.5f);
		}

		// A bot's sniper shot at the player's body, as a bot's weapon fires it.
		static void Shoot(Character bot)
		{
			// The bullet leaves 1.2 m above the bot's position and is aimed at a point 1.05 m
			// above the player's; the direction passed is the unnormalised difference.
			var from = bot.transform.position + Vector3.up * 1.2f;
			new Bullet(bot, Battle_Royale.Boot.Data.Weapons.GetWeapon("Sniper")).Shoot(from, Self.transform.position + Vector3.up * 1.05f - from);
		}

		static void Walk(float seconds)
		{
			// The stick is dragged 100 units up for the given time, and 0.5 s more lets the
			// movement settle.
			EngineHost.Drag(Find("UIStick"), new Vector2(0f, 100f), seconds);
			Wait(seconds + 0.5f);
		}

		[Fact]
		public void MoveLookAndJump()
		{
			Land();
			var start = Self.transform.position;
			var forward = Self.transform.forward;
			EngineHost.Drag(Find("UIStick"), new Vector2(0f, 100f), 1f);
			Wait(0.5f);
			Walk(1f); // takes the stick over: the first drag's end does not stop it
			// Progress is measured along the starting forward, so sideways drift does not count;
			// more than 4.5 m is expected.
			Assert.True(Vector3.Dot(Self.transform.position - start, forward) > 4.5f, "walked " + (Self.transform.position - start));

			float yaw = Self.transform.rotation.eulerAngles.y;
			EngineHost.Drag(Find("UIRotate"), new Vector2(100f, 0f));
			Wait(0.2f);
			// A 100-unit drag on UIRotate must turn the yaw by 20 to 40 degrees.
			Assert.InRange(VehicleTests.Turn(yaw, Self.transform.rotation.eulerAngles.y), 20f, 40f);

			float top = 0f;
			Click("UIBattle/btnJump", 0f);
			// Samples the height 30 times over one second: the peak must lie between 0.4 and 2 m,
			// and the player must end within 0.05 m of the start height.
			for (int i = 0; i < 30; i++)
			{
				Wait(1f / 30);
				top = Mathf.Max(top, Self.transform.position.y - start.y);
			}
			Assert.InRange(top, 0.4f, 2f);
			Assert.True(Self.transform.position.y - start.y < 0.05f);
		}

		[Fact]
		public void FireReloadAndHeadshot()
		{
			Land();
			Loot("ItemAK", 0f, 3f);
			Assert.Equal("30/30", Text("UIEquipment/Automatics/textSlot").text);
			var dummy = Dummy(3f);
			int health = dummy.Data.Health;

			Fire();
			// The expected loss is 2 * 25 = 50, the same figure the damage number shows, in red.
			Assert.Equal(health - 2 * 25, dummy.Data.Health);
			Assert.Equal("29/30", Text("UIEquipment/Automatics/textSlot").text);
			Assert.Equal("50", Text("UIDamageNumber/text").text);
			Assert.Equal(Color.red, Text("UIDamageNumber/text").color);

			// Reload moves one round from reserve to clip: 29/30 becomes 30/29.
			Click("UIBattle/btnReload", 2.5f);
			Assert.Equal("30/29", Text("UIEquipment/Automatics/textSlot").text);
		}

		[Fact]
		public void NewControlsFireAtABotInTheCrosshair()
		{
			Land();
			// Switches to the new controls from the pause menu; no Fire is pressed here, yet the
			// bot in the crosshair must lose health within a second.
			Click("UIPause/btnPause");
			Click("UIPause/btnNew");
			Click("UIPause/btnUnpause");
			Loot("ItemPistol", 0f, 1f);
			var dummy = Dummy(1.5f);
			int health = dummy.Data.Health;
			Wait(1f);
			Assert.True(dummy.Data.Health < health, EngineHost.Screen());

			// Turning 190 units aside takes the bot out of the crosshair; the clip text is read
			// after 0.5 s, so shots still under way are counted, and must not change over the next
			// 1.5 s.
			EngineHost.Drag(Find("UIRotate"), new Vector2(190f, 0f));
			Wait(0.5f);
			string clip = Text("UIEquipment/Pistols/textSlot").text;
			Wait(1.5f);
			Assert.Equal(clip, Text("UIEquipment/Pistols/textSlot").text);
			Assert.False(Find("UIRotate").GetComponent<UIRotate>().HaveATarget);
		}

		[Fact]
		public void MeleeAndSwitchWeapon()
		{
			Land();
			var dummy = Dummy(1.5f);
			int health = dummy.Data.Health;
			Fire();
			// With no weapon picked up, Fire takes 10.
			Assert.Equal(health - 10, dummy.Data.Health);

			Loot("ItemKnife", 0f, 1f);
			Loot("ItemPistol", 0f, 1f);
			// The pistol, picked up last, is the one in hand, so the melee slot button must switch
			// to the knife.
			Assert.Equal("Pistol", Self.Weapon.CurrentWeapon.name);
			Click("UIEquipment/Melees/btnSlot", 1f);
			Assert.Equal("Knife", Self.Weapon.CurrentWeapon.name);
			Assert.True(Shown("UIEquipment/Melees/iconSelected"));
			Fire();
			Assert.Equal(health - 10 - 35, dummy.Data.Health);
			Dummy(3f); // within the knife's 3.5 m
			Fire();
			Assert.Equal(health - 10 - 35 - 35, dummy.Data.Health);
		}

		[Fact]
		public void SniperZoomHeadshotKill()
		{
			Battle_Royale.Boot.Data.Profile.AddSlot((int)SlotType.Snipers); // bought before
			Land("btnRu");
			Loot("ItemSniper", 0f, 4f);
			Assert.True(Shown("UISniperAim"));
			Assert.False(Shown("UIBattle/btnFire"));
			// With the sniper picked up, UISniperAim replaces the Fire button; zoom off must swap
			// them back and zoom on again restore the aim screen.
			EngineHost.SetToggle(Find("btnZoom"), true);
			EngineHost.SetToggle(Find("btnZoom"), false);
			Wait(0.2f);
			Assert.False(Shown("UISniperAim"));
			Assert.True(Shown("UIBattle/btnFire"));
			EngineHost.SetToggle(Find("btnZoom"), true);
			Wait(0.2f);
			Assert.True(Shown("UISniperAim"));

			var dummy = Dummy(20f);
			Fire("UISniperAim/_btnFire");
			Assert.True(dummy.IsDead);
			// The kill message, in Russian because Land chose btnRu, names the bot and marks a
			// headshot; the kill also shows in the victims count.
			Assert.Equal("Вы > " + dummy.Player.PlayerName + " (в голову)", Text("_killsPanel/content/FadeMessage/text").text);
			Assert.Equal("1", Text("UIMatch/textVictims").text);
		}

		[Fact]
		public void LootArmourMedkitAndHeal()
		{
			Land();
			Loot("ItemJacket", 2f, 0f);
			Loot("ItemMedkit", 4f, 0f);
			// The jacket 2 m ahead and the medkit 4 m ahead are picked up during the 1.5 s walk;
			// the jacket bar then shows half.
			Walk(1.5f);
			Assert.Equal("1", Text("UIPlayer/textMedkits").text);
			Assert.Equal(0.5f, Find("UIPlayer/_imageJacketHealth").GetComponent<Image>().fillAmount);

			// 540 damage with that jacket on must leave 60 health; the medkit then brings it to
			// 100, uses the only one held and starts a cooldown shown as 10.
			Self.TakeDamage(null, 540);
			Assert.Equal(60, Self.Health);
			Click("UIPlayer/btnMedkit");
			Assert.Equal(100, Self.Health);
			Assert.Equal("0", Text("UIPlayer/textMedkits").text);
			Assert.Equal("10", Text("UIPlayer/textTimeCDMedkits").text);
		}

		[Fact]
		public void DamageDirectionFromAShotOnTheRight()
		{
			Land();
			var bot = Dummy(5f);
			// Dummy only supplies a living bot; its position is then overwritten to 5 m on the
			// player's right, where the damage arrow is expected at 90 degrees, within 1.
			bot.transform.position = Self.transform.position + Self.transform.right * 5f;
			int health = Self.Health;
			Shoot(bot);
			Wait(0.1f);
			Assert.True(Self.Health < health);
			Assert.Equal(90f, Find("UIDamageDirection/arrow").transform.localRotation.eulerAngles.z, 1f);
		}

		[Fact]
		public void MiniMapShowsPlayerAndZone()
		{
			Land();
			Click("UIMatch/btnMap");
			var icon = (RectTransform)Find("UIMiniMap/personIcon").transform;
			Walk(1f);
			var position = Self.transform.position;
			// Minimap coordinates are world x and z halved, so a player at x 10, z -4 sits at (5,
			// -2); the ring's size is the zone radius on both axes.
			Assert.Equal(new Vector2(position.x, position.z) * 0.5f, icon.anchoredPosition);
			Assert.Equal(new Vector2(1f, 1f) * Battle_Royale.Boot.Stager.ZRadius, ((RectTransform)Find("UIMiniMap/battleRingIcon").transform).sizeDelta);
			Click("UIMatch/btnMap");
			Assert.False(Shown("UIMiniMap"));
		}

		[Fact]
		public void AmmoBeyondTheMaximumStaysOnTheGround()
		{
			Land();
			Loot("ItemAK", 0f, 3f);
			Assert.Equal("30/30", Text("UIEquipment/Automatics/textSlot").text);
			// The second pickup adds 60 to the reserve: 30 becomes 90.
			Loot("ItemAK");
			Assert.Equal("30/90", Text("UIEquipment/Automatics/textSlot").text);
			// The third can add only 30 before the reserve reaches 120, so the item stays active
			// holding 60 - 30 = 30.
			var item = Loot("ItemAK");
			Assert.Equal("30/120", Text("UIEquipment/Automatics/textSlot").text);
			Assert.True(item.gameObject.activeSelf);
			Assert.Equal(60 - 30, item.Data[0].amount);
		}

		[Fact]
		public void BodyPartsScaleDamage()
		{
			Land();
			var dummy = Dummy(5f);
			// A hit of 10 on the hips takes all 10; on an arm or a leg only 7.
			foreach (var (part, damage) in new[] { ("Hips", 10), ("Arm_L", 7), ("Leg_R", 7) })
			{
				int health = dummy.Data.Health;
				dummy.Skin.View.transform.Find(part).GetComponent<BodyPart>().TakeDamage(Self, 10);
				Assert.Equal(health - damage, dummy.Data.Health);
			}
		}
	}
}
