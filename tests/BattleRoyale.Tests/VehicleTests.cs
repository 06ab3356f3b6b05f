/*
 * End-to-end tests that drive the running game through its UI and check how it handles vehicles.
 * Each test boards the helicopter, parachutes so as to land near a named vehicle and walks to its
 * get-out point. It then checks the get-in button, the hack that seats the player, driving, turret
 * aiming, getting out and the camera framing. Land chains Board, Jump and a wait for landing;
 * WalkTo chains Door, Walk and Face; all read the shared local character, camera and UI root
 * through the static properties. NextRoll must come directly before the get-in press, so that the
 * seeded draw is the hack's own roll.
 */
using System;
using Battle_Royale;
using UnityEngine;
using Xunit;

namespace BattleRoyale.Tests
{
	public class VehicleTests : GameTest
	{
		static Character Self => Battle_Royale.Boot.NetGame.SelfPlayer.Character;
		static CameraOrbit Cam => Battle_Royale.Boot.CommonCamera;
		static UIRoot UI => Battle_Royale.Boot.UIRoot;
		/// <summary>
		/// Matches the exact object name among active vehicles and yields null when none matches.
		/// </summary>
		static BaseVehicle Car(string name) => Array.Find(UnityEngine.Object.FindObjectsOfType<BaseVehicle>(), v => v.name == name);
		const string GetInButton = "UIGetIn/btnGetIn";

		[Fact]
		public void WalkingUpToVehicleShowsItsGetInButton()
		{
			// Landing 12 units out keeps the button hidden, and walking 10 units back out of the
			// door hides it again.
			Land("APC", 12f);
			Assert.False(Shown(GetInButton));
			WalkTo("APC");
			Assert.True(Shown(GetInButton));
			Walk(Door("APC", 10f), 1f);
			Assert.False(Shown(GetInButton));
		}

		[Fact]
		public void HijackTakesUpgradedTimeThenSeatsPlayer()
		{
			for (int i = 0; i < 3; i++)
				Battle_Royale.Boot.Data.UpgradeVehiclesSlot(2); // Jeep at level 3: 60 % in 3 s
			Land("TrooperCar");
			var car = Car("TrooperCar");
			WalkTo("TrooperCar");
			// At 60 % a roll of 50 is expected to succeed, so at 2.7 of 3 s the bar reads about
			// 2.7 / 3 = 0.9, and by 3.1 s the player is seated.
			NextRoll(50);
			EngineHost.Press(Find(GetInButton));
			Wait(2.7f);
			Assert.InRange(Find("UIMenuHack/_progress").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.85f, 0.95f);
			Assert.False(Self.InCar);
			Wait(0.4f);
			Assert.False(Shown("UIMenuHack"));
			Assert.True(Self.InCar);
			Assert.Same(car, Self.ActiveVehicle);
			Assert.Same(Self, car.Character);
			Assert.Equal(UIRoot.GameState.Car, UI.GetGameState);
			Assert.True(Shown("UIBattle/btnGetOut") && !Shown(GetInButton));
		}

		[Fact]
		public void FailedHackLeavesPlayerOutside()
		{
			Land("TrooperCar");
			var car = Car("TrooperCar");
			WalkTo("TrooperCar");
			// Under the 30 % chance a roll of 50 fails, so the fail animation is still hidden at
			// 4.4 s and shown at 5.0 s.
			NextRoll(50); // level 0: 30 % in 4.5 s
			EngineHost.Press(Find(GetInButton));
			Wait(4.4f);
			Assert.False(Shown("UIMenuHack/_animatorFail"));
			Wait(0.6f);
			Assert.True(Shown("UIMenuHack/_animatorFail"));
			Wait(0.7f);
			Assert.False(Shown("UIMenuHack"));
			Assert.False(Self.InCar);
			Assert.True(car.LackChar);
			Assert.Equal(UIRoot.GameState.Battle, UI.GetGameState);
			// A failed hack does not block a new attempt, because pressing again reopens the hack
			// menu.
			EngineHost.Press(Find(GetInButton));
			Wait(0.1f);
			Assert.True(Shown("UIMenuHack"));
		}

		[Fact]
		public void StickDrivesVehicleWithPlayerInside()
		{
			Land("APC");
			var car = Car("APC").transform;
			WalkTo("APC");
			GetIn();
			var start = car.position;
			var forward = car.forward;
			float heading = car.rotation.eulerAngles.y;
			// Holding the stick up for 2 s must move the car more than 5 units along its starting
			// forward, with the player carried inside it.
			EngineHost.Drag(Find("UIStick"), Vector2.up, 2f);
			Wait(2.2f);
			Assert.True(Vector3.Dot(car.position - start, forward) > 5f, car.position.ToString());
			Assert.True(Vector3.Distance(car.position, Self.transform.position) < 0.5f);
			EngineHost.Drag(Find("UIStick"), new Vector2(1f, 1f), 1f);
			Wait(1.2f);
			// Turn gives the signed heading change, so a positive value above 10 degrees means the
			// up-right stick steered to the right.
			Assert.True(Turn(heading, car.rotation.eulerAngles.y) > 10f, car.rotation.eulerAngles.ToString());
			// After the input ends the car must have stopped, moving under 0.1 units in half a
			// second.
			Wait(2f);
			var stop = car.position;
			Wait(0.5f);
			Assert.True(Vector3.Distance(stop, car.position) < 0.1f);
			Self.TakeDamage(null, 1000); // killed inside: the stick no longer drives
			EngineHost.Drag(Find("UIStick"), Vector2.up, 1f);
			Wait(1.2f);
			Assert.True(Vector3.Distance(stop, car.position) < 0.1f, car.position.ToString());
		}

		[Fact]
		public void FireButtonShootsTankGun()
		{
			// The fire button is checked under the classic control scheme, chosen in settings
			// before the match.
			Click("UIDaily/_bgClose");
			Click("UIMain/btnSettings");
			Click("UISettings/btnClassic");
			Click("UIMenuBack/btnBack");
			Land("Tank");
			var tank = Car("Tank");
			WalkTo("Tank");
			GetIn();
			Assert.True(Shown("UIBattle/btnFire"));
			// A 300-pixel drag to the right must turn the turret to face the tank's right side.
			EngineHost.Drag(Find("UIRotate"), new Vector2(300f, 0f));
			Wait(0.5f);
			var turret = tank.transform.Find("Turret");
			Assert.True(Vector3.Dot(turret.forward, tank.transform.right) > 0.9f, turret.forward.ToString());
			var fire = tank.GetComponentInChildren<ParticleSystem>(true);
			EngineHost.Press(Find("UIBattle/btnFire"));
			// Polls for at most 30 × 0.2 = 6 s for the gun's particles to start.
			for (int i = 0; i < 30 && !fire.isPlaying; i++)
				Wait(0.2f);
			EngineHost.Release(Find("UIBattle/btnFire"));
			Assert.True(fire.isPlaying);
			// The spawned effect must lie more than 5 units ahead along the turret, showing the
			// shot went where it aimed.
			var hit = UnityEngine.Object.FindObjectOfType<BaseEffect>().transform.position - tank.transform.position;
			Assert.True(Vector3.Dot(hit, turret.forward) > 5f, hit.ToString());
		}

		[Fact]
		public void AnotherPlayersJeepTurretIsNotTurnedByThisCamera()
		{
			Click("UIDaily/_bgClose");
			Click("UIMain/btnPlay");
			Click("_btnBattleGround");
			Click("UIMain/btnSkip");
			// Waits up to 10 s for another player to join while the match is still in its waiting
			// state.
			Until(() => Battle_Royale.Boot.NetGame.OtherPlayers.Count > 0 && UI.GetGameState == UIRoot.GameState.Wait, 10f);
			var car = Car("TrooperCar");
			var turret = car.transform.Find("Turret");
			var aim = turret.forward;
			// the driver's client seats a character that is not this client's own
			car.GetComponent<PhotonView>().RPC("RpcGetIn", PhotonTargets.All, Battle_Royale.Boot.NetGame.OtherPlayers[0].Character.GetComponent<PhotonView>().viewID);
			EngineHost.Drag(Find("UIRotate"), new Vector2(300f, 0f));
			Wait(0.5f);
			Assert.False(car.LackChar);
			// With another client's character seated, this client's camera drag must leave the
			// turret's aim unchanged.
			Assert.True(Vector3.Dot(aim, turret.forward) > 0.99f, turret.forward.ToString());
		}

		[Fact]
		public void GetOutPutsPlayerAtGetOutPos()
		{
			Land("TrooperCar");
			var car = Car("TrooperCar");
			WalkTo("TrooperCar");
			GetIn();
			EngineHost.Drag(Find("UIStick"), Vector2.up, 1f);
			Wait(3f);
			// The door point is read after driving, because it moves with the car.
			var door = car.GetOutPos.position;
			Click("UIBattle/btnGetOut");
			Assert.False(Self.InCar);
			Assert.True(car.LackChar);
			Assert.True(Vector3.Distance(door, Self.transform.position) < 0.3f, Self.transform.position + " " + door);
			Assert.Equal(UIRoot.GameState.Battle, UI.GetGameState);
			Assert.True(Shown(GetInButton) && !Shown("UIBattle/btnGetOut"));
			// Leaving the jeep clears its machine gun's slot text.
			Assert.Equal("", Find("UIEquipment/JeepMachineGun/textSlot").GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void CameraFollowsHeliPlayerAndVehicleWithTheirConfigs()
		{
			Board();
			Follows(Battle_Royale.Boot.Stager.Heli.transform, Battle_Royale.Boot.CameraHeliConfig);
			Jump("Tank");
			Until(() => Self.Dropped, 3f);
			Wait(0.2f);
			Follows(Self.transform, Battle_Royale.Boot.CameraCharConfig);
			Until(() => Self.Landed, 30f);
			Wait(0.5f);
			Follows(Self.transform, Battle_Royale.Boot.CameraFPConfig);
			WalkTo("Tank");
			GetIn();
			var tank = Car("Tank").transform;
			Follows(tank, Battle_Royale.Boot.CameraTankConfig);
			EngineHost.Drag(Find("UIStick"), Vector2.up, 1f);
			Wait(1.2f);
			Follows(tank, Battle_Royale.Boot.CameraTankConfig);
			Click("UIBattle/btnGetOut");
			Follows(Self.transform, Battle_Royale.Boot.CameraFPConfig);
		}

		static void Follows(Transform target, ICameraConfig config)
		{
			// The camera root must sit on the target, the pivot height must match to 2 decimals,
			// and the slot must sit back by the config's offset along z.
			Assert.True(Vector3.Distance(target.position, Cam.transform.position) < 0.1f, target.name + " " + target.position + " camera at " + Cam.transform.position);
			Assert.Equal(config.PivotHeight, Cam.CamSlot.parent.localPosition.y, 2);
			Assert.Equal(-config.SlotOffset, Cam.CamSlot.localPosition.z, 1);
			Assert.Same(Cam.CamSlot, Battle_Royale.Boot.CamMain.transform.parent);
		}

		static void Until(Func<bool> done, float seconds)
		{
			// Checks every 0.25 s, so 10 s allows at most 40 waits, then asserts once more with
			// the screen and log as the failure message.
			for (float t = 0; t < seconds && !done(); t += 0.25f)
				Wait(0.25f);
			Assert.True(done(), EngineHost.Screen() + Log);
		}

		// Solo match without bots, the same each run, up to the helicopter ride.
		static void Board()
		{
			// A fixed seed, no bots and one required player make each run's match the same.
			UnityEngine.Random.InitState(7);
			(Battle_Royale.Boot.Starter.addBots, Battle_Royale.Boot.Starter.minPlayers) = (false, 1);
			if (Shown("UIDaily/_bgClose"))
				Click("UIDaily/_bgClose");
			Click("UIMain/btnPlay");
			Click("_btnBattleGround");
			Until(() => Shown("UIBattle/btnParachute"), 60f);
		}

		// Jumps as the helicopter is about to pass a point out of the vehicle's door (its drop animation takes about a second).
		static void Jump(string vehicle, float away = 4f)
		{
			var aim = Door(vehicle, away);
			var heli = Battle_Royale.Boot.Stager.Heli.transform;
			float last = float.MaxValue;
			while (!Self.Dropped)
			{
				var p = heli.position;
				Wait(1f / 30);
				// Multiplying one frame's movement by 30 predicts where the helicopter will be in
				// a second, matching the drop delay.
				var d = heli.position + (heli.position - p) * 30f - aim;
				float miss = new Vector2(d.x, d.z).magnitude;
				// Once the horizontal miss starts growing, the predicted point has passed its
				// closest approach, so the jump is made now.
				if (miss > last)
				{
					Click("UIBattle/btnParachute", 0f);
					return;
				}
				last = miss;
			}
		}

		static void Land(string vehicle, float away = 4f)
		{
			Board();
			Jump(vehicle, away);
			Until(() => Self.Landed, 30f);
			Wait(0.5f);
		}

		// Signed turn from one heading to another, in (-180, 180].
		internal static float Turn(float from, float to) { float d = ((to - from) % 360f + 360f) % 360f; return d > 180f ? d - 360f : d; }

		static Vector3 Door(string vehicle, float away)
		{
			var car = Car(vehicle).transform;
			// Shifts the get-out position `away` units along the vehicle's local -x axis and
			// returns it in world space.
			return car.TransformPoint(car.InverseTransformPoint(Car(vehicle).GetOutPos.position) + new Vector3(-1f, 0f, 0f) * away);
		}

		// Walks round the vehicle (the stand-in does not stop a walker at its sides) up to its get-out point, where its get-in button shows.
		static void WalkTo(string vehicle)
		{
			var car = Car(vehicle).transform;
			var local = car.InverseTransformPoint(Self.transform.position);
			// A player on the local +x side first walks to 6 units ahead of or behind the vehicle,
			// whichever end is nearer, to round it.
			if (local.x > 0f)
				Walk(car.TransformPoint(new Vector3(0f, 0f, local.z < 0f ? -6f : 6f)), 1f);
			Walk(Door(vehicle, 4f), 1f);
			// The final approach stops within 0.4 units of the get-out point.
			Walk(Car(vehicle).GetOutPos.position, 0.4f);
		}

		static void Walk(Vector3 p, float near)
		{
			// Gives up after 200 steps and ignores height, measuring distance on the ground plane
			// only.
			for (int i = 0; i < 200; i++)
			{
				var d = p - Self.transform.position;
				d.y = 0f;
				if (d.magnitude < near)
					break;
				Face(p);
				// The stick hold scales with distance: 10 units give 0.3 s, 1 unit gives 0.2 s,
				// and anything nearer than 0.2 units gets 0.04 s.
				float hold = Mathf.Clamp(d.magnitude / 5f, 0.04f, 0.3f);
				EngineHost.Drag(Find("UIStick"), Vector2.up, hold);
				Wait(hold + 0.1f);
			}
			Wait(0.5f);
		}

		static void Face(Vector3 point)
		{
			for (int i = 0; i < 10; i++)
			{
				var d = point - Self.transform.position;
				// Atan2(x, z) gives the yaw measured from +z toward +x, the same convention as the
				// camera heading.
				float turn = Turn(Cam.Horizontal, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg);
				// Stops once within 3 degrees, or when the point is under a unit away and its
				// bearing becomes unstable.
				if (Mathf.Abs(turn) < 3f || d.magnitude < 1f)
					return;
				// Drags 3 pixels per degree of remaining turn, for at most 10 corrections.
				EngineHost.Drag(Find("UIRotate"), new Vector2(turn * 3f, 0f));
				Wait(0.05f);
			}
		}

		// Seeds the engine's random numbers so that the hack's roll, Random.Range(1, 101), comes out as `roll`.
		static void NextRoll(int roll)
		{
			for (int seed = 0; ; seed++)
			{
				UnityEngine.Random.InitState(seed);
				// Range(1, 101) excludes its maximum, so rolls run from 1 to 100.
				if (UnityEngine.Random.Range(1, 101) == roll)
				{
					// Reseeding rewinds the generator so that the matching draw is the next one
					// the hack makes.
					UnityEngine.Random.InitState(seed);
					return;
				}
			}
		}

		// A hack that succeeds at the start level: 4.5 s.
		static void GetIn()
		{
			// A roll of 1 is expected to pass at any level, and the 6 s limit covers the 4.5 s
			// hack.
			NextRoll(1);
			EngineHost.Press(Find(GetInButton));
			Until(() => Self.InCar, 6f);
			Wait(0.2f);
		}
	}
}
