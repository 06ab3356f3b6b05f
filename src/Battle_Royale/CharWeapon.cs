/*
 * Runs one character's held weapon: choosing and switching slots, reloading, and firing guns,
 * melee and vehicle weapons, plus the HUD equipment slots for non-bot characters. Init must run
 * before UpdateWeapon, which uses Time.deltaTime and advances one timed state per call, in the
 * order switch, reload, shot. Input and ammo checks run only when all of those are idle. The
 * timers hold -1 when idle and are armed by StartSelectSlot, StartReload and StartFire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Battle_Royale.Scripts.Core;
using Assets.Battle_Royale.Scripts.Weapon;

namespace Battle_Royale {
	public class CharWeapon : BaseObj {

		[SerializeField] private Character _character;

		private WeaponsData weapons;
		private WeaponData data;
		private WeaponData _lastData;
		private PlayerSlot slot;
		private GameObject view;

		/// <summary>
		/// Slot whose weapon is held; it is Unknown until the first selection.
		/// </summary>
		private SlotType selectedSlot;
		/// <summary>
		/// Slot stored by HideWeapon so that ShowWeapon can return to it.
		/// </summary>
		private SlotType hiddenSlot;

		/// <summary>
		/// Countdown timers in seconds; -1 means idle, and UpdateWeapon subtracts Time.deltaTime
		/// from the active one.
		/// </summary>
		private float switching;
		private float switchDelay;
		private float shooting;
		private float shootDelay;
		private float reloading;

		private UIEquipment uiEquipment;
		private UISlot uiSlot;

		private bool autoFire;
		private SettingVar controllerVar;
		/// <summary>
		/// Cached integer of the controller setting; a non-zero value enables firing at an aimed
		/// target and melee auto-fire.
		/// </summary>
		private int controllerVal;
		private bool inited;

		private CharAudio charAudio;
		private GunFlash gunFlash;
		private bool noAmmo;
		private bool IsBot;
		private bool _sniperModeAvailable;

		private const float camMaxDist = 10000f;
		/// <summary>
		/// Passed to PyramidPlanesOverlap as the thickness of each box along the facing.
		/// </summary>
		private const float camSlotBias = .1f;
		private Transform camSlot;
		private Vector3 camVector;
		private Vector3 camPoint;
		private RaycastHit[] hits = new RaycastHit[8];
		private Collider[] meleeColliders = new Collider[8];
		/// <summary>
		/// Filled by PyramidPlanesOverlap and read by UpdateMeleeAutoFire and MeleeHit.
		/// </summary>
		private List<IDamageable> meleeTargets = new List<IDamageable>();
		private int collHits;
		private int collIndex;

		public override int PreSpawn { get { return 8; } }
		public WeaponData CurrentWeapon { get { return data; } }
		public GameObject WeaponView { get { return view; } }
		public PlayerSlot Slot { get { return slot; } }
		public GunFlash GunFlash { get { return gunFlash; } }

		protected override void OnDespawn ()
		{
			if (view != null) {
				Boot.Despawn (view);
			}
			view = null;
			camSlot = null;
			slot = null;
			data = null;
			uiSlot = null;
			uiEquipment = null;
			weapons = null;
			_character = null;
			// Unsubscribing keeps the shared settings variable from calling into this pooled
			// instance after it is despawned.
			controllerVar.OnChanged -= UpdateControllerVal;
			controllerVar = null;
			inited = false;
		}

		public void Init (Character character)
		{
			_character = character;
			IsBot = _character.IsBot;
			weapons = Boot.Data.Weapons;
			uiEquipment = Boot.UIRoot.Equipment;

			// Unknown differs from every real slot, so the first StartSelectSlot is not skipped as
			// a reselect.
			selectedSlot = SlotType.Unknown;
			switching = -1;
			switchDelay = -1;
			shooting = -1;
			shootDelay = -1;
			reloading = -1;

			// Only the local player or the master bot binds the main camera and loads magazines.
			if (_character.IsMine || _character.IsMasterBot) {
				camSlot = Boot.CamMain.transform;

				// The list index is cast to SlotType, so the slots are stored in SlotType order.
				for (int i = 0; i < _character.Data.slots.Count; i++) {
					PlayerSlot s = _character.Data.slots [i];
					s.SetActive (false);

					if (s.LackWeapon) {
						if (uiEquipment.ContainsUISlot ((SlotType)i)) {
							uiEquipment.GetPlayerSlot ((SlotType)i).SetEmpty ();
						}
						continue;
					}

					WeaponData d = weapons.GetWeapon (s.weapon);
					// Fills the clip from the reserve: a clip size of 30 with 45 rounds gives clip
					// 30 and ammo 15, while 12 rounds give clip 12 and ammo 0.
					int clip = Mathf.Min (d.clip, s.Ammo);
					s.SetAmmo (s.Ammo - clip);
					s.SetClip (clip);

					if (_character.NotBot) {
						if (uiEquipment.ContainsUISlot (d.slot)) {
							UISlot us = uiEquipment.GetPlayerSlot (d.slot);
							us.SetSelected (false);
							us.SetWeaponIcon (d.View.icon);
							us.SetAmmo (s.Clip, s.Ammo);
						}
					}
				}

				if (_character.NotBot) {
					// Listeners are cleared first, so repeated Init calls leave only one zoom
					// handler.
					Boot.UIRoot.Battle.BtnZoom.onValueChanged.RemoveAllListeners ();
					Boot.UIRoot.Battle.BtnZoom.onValueChanged.AddListener (delegate(bool val) {
						if (val == true) {
							Boot.NetGame.SelfPlayer.SetFirstPerson ();
						}
						else {
							Boot.NetGame.SelfPlayer.SetThirdPerson ();
						}
					});
				}
							
			} 
			controllerVar = Settings.Inst.Controller;
			UpdateControllerVal ();
			controllerVar.OnChanged += UpdateControllerVal;

			inited = true;

			charAudio = _character.Skin.charAudio;
			gunFlash = new GunFlash ();
			gunFlash.Init ();

			// Goes through PickupWeapon, which stores the Empty weapon with 999 reserve rounds in
			// its slot and force-selects that slot.
			SetWeapon("Empty");

		}
		private void UpdateControllerVal ()
		{
			controllerVal = controllerVar.Int;
		}

		public void SetNoWeapon ()
		{
			// Resets the body and head aim offsets to zero and the pose to NoWeapon, before a new
			// weapon's pose is applied.
			float b = 0;
			float v = 0;
			AnimWeapon anim = AnimWeapon.NoWeapon;
			_character.Skin.SetBodyHorizontal (b);
			_character.Skin.SetBodyVertical (v);
			_character.Skin.SetHeadHorizontal (-b);
			_character.Skin.SetHeadVertical (-v);
			_character.Skin.SetWeapon (anim);
		}

		private void SetWeaponAnim ()
		{
			// Pistols use the Pistol pose upright, and other firearms lean the body by 0.6 with
			// the head turned back by -0.6. Melee weapons show their pose only while a swing is
			// running. The method also loads the weapon's sounds and plays the switch sound.
			float b = 0;
			float v = 0;
			AnimWeapon anim = AnimWeapon.NoWeapon;

			if (data != null) {
				
				if (data.mode != WeaponMode.Melee) {
					if (data.slot == SlotType.Pistols) {
						v = 0f;
						anim = AnimWeapon.Pistol;
					} else {
						b = 0.6f;
						anim = data.View.animation;
					}
				} else {
					if (shooting > 0) {
						anim = data.View.animation;
					}
				}
			}
			_character.Skin.SetBodyHorizontal (b);
			_character.Skin.SetBodyVertical (v);
			_character.Skin.SetHeadHorizontal (-b);
			_character.Skin.SetHeadVertical (-v);
			_character.Skin.SetWeapon (anim);

			_character.Skin.SetMelee (data.View.meleeAnimation);

			charAudio.InitWeapon (data.View.shotSound, data.View.reloadSound, data.View.switchSound, data.View.noAmmoSound);
			charAudio.PlaySwitchWeaponAudio ();
		}

		public void HideWeapon ()
		{
			if (selectedSlot == SlotType.Empty) {
				return;
			}
			// A second call while already on Empty returns early, so the stored slot is not
			// overwritten with Empty.
			hiddenSlot = selectedSlot;
			StartSelectSlot (SlotType.Empty);
		}

		public void ShowWeapon ()
		{
			if (selectedSlot == SlotType.Empty) {
				StartSelectSlot (hiddenSlot);
			}
			// If another slot was chosen in the meantime, it is kept; hiddenSlot is cleared in
			// both cases.
			hiddenSlot = SlotType.Empty;
		}

		public void ReselectSlot ()
		{
			StartSelectSlot (selectedSlot, true);
		}

		public void StartSelectSlot (SlotType newSlot, bool force = false)
		{
			// A change is rejected while a switch is running (unless forced), for locked slots,
			// for slots without a weapon other than Empty, and for the current slot (unless
			// forced). An accepted change updates slot, data and the network at once, but the new
			// model appears only when UpdateWeapon runs DoSelectSlot after switchDelay.
			if (switching > 0 && !force) {
				return;
			}
				
			if (_character.Data.slots [(int)newSlot].locked) {
				return;
			}

			if (_character.Data.slots [(int)newSlot].LackWeapon && newSlot != SlotType.Empty) {
				return;
			}

			if (selectedSlot == newSlot && !force) {
				return;
			}
			if (slot != null) {
				slot.SetActive (false);
			}

			selectedSlot = newSlot;
			slot = _character.Data.slots [(int)selectedSlot];
			slot.SetActive (true);
			data = weapons.GetWeapon (slot.weapon);
			// switching only marks the switch as active; UpdateWeapon ends it when switchDelay
			// runs out, and it is never counted down itself.
			switching = weapons.switchTime;
			switchDelay = weapons.switchDelay;

			SetNoWeapon ();

			if (data == null) {
				_character.NetSetWeapon (null);
			} else {
				_character.NetSetWeapon (data.name);
				SetWeaponAnim ();
			}

			if (_character.IsMine) {
				Boot.UIRoot.Battle.ShowReticle ();
			}
		}

		public void SetWeapon (string name)
		{
			// The previous weapon is kept so that RemoveWeaponFromSlot can return to its slot.
			_lastData = data;
			data = weapons.GetWeapon (name);
			PickupWeapon (data, 999);
		}

		public void SetWeaponName (string weaponName)
		{
			// Changes the model and pose at once, without touching slots, timers or the network.
			data = weapons.GetWeapon (weaponName);
			SpawnNewView (data);
			SetWeaponAnim ();
		}

		private void SpawnNewView (WeaponData data)
		{
			if (view != null) {
				Boot.Despawn (view);
			}

			// The new model is parented to the right hand with the weapon's offset and rotation,
			// and it copies the prefab's active state.
			view = Boot.Spawn (_character.Skin.RightHand, data.View.prefab);
			view.transform.localPosition = data.View.offset;
			view.transform.localRotation = Quaternion.Euler (data.View.rotation.x, data.View.rotation.y, data.View.rotation.z);
			view.gameObject.SetActive (data.View.prefab.activeSelf);

			if (data.hasFlush) {
				Transform flush = view.transform.Find ("GunFlash");
				if (flush != null) {
					gunFlash.SetFlash (flush.GetComponent<ParticleSystem> ());
				}
			}
		}

		public int AddAmmo (SlotType slot, int ammo)
		{
			PlayerSlot s = _character.Data.slots [(int)slot];
			int val = s.AddAmmo (ammo);

			if (_character.NotBot) {
				if (uiEquipment.ContainsUISlot (slot)) {
					// The held slot's ammo goes through UpdateCurrentWeaponAmmo; other slots only
					// set the ammo on their own UI slot.
					if (this.Slot.type == slot) {
						uiEquipment.UpdateCurrentWeaponAmmo (uiEquipment.GetPlayerSlot (slot), s.Clip, s.Ammo);
						return val;
					}
					uiEquipment.GetPlayerSlot (slot).SetAmmo (s.Clip, s.Ammo);
				}
			} 
			return val;
		}

		public void PickupWeapon (WeaponData weaponData, int ammo)
		{
			if (weaponData == null) {
				return;
			}

			if (_character == null) {
				return;
			}

			if (_character.Data == null || _character.Data.slots == null) {
				return;
			}

			PlayerSlot s = _character.Data.slots [(int)weaponData.slot];

			if (s == null) {
				return;
			}

			s.weapon = weaponData.name;
			// The new weapon starts with an empty clip and all rounds in reserve, so UpdateWeapon
			// starts a reload once it is idle with this slot held.
			s.SetClip (0);
			s.SetAmmo (ammo);

			if (_character.NotBot) {
				if (uiEquipment.ContainsUISlot (weaponData.slot)) {
					UISlot us = uiEquipment.GetPlayerSlot (weaponData.slot);
					if (us == null) {
						return;
					}

					if (weaponData.View != null) {
						us.SetWeaponIcon (weaponData.View.icon);
					}
					us.SetAmmo (s.Clip, s.Ammo);
				}
			} 

			// Forced, so the pickup is selected even during a switch or when it replaces the held
			// weapon in the same slot.
			StartSelectSlot (weaponData.slot, true);
		}

		public void RemoveWeaponFromSlot()
		{
			if (data == null || _character == null  || _character.Data == null || _character.Data.slots == null) {
				return;
			}

			PlayerSlot s = _character.Data.slots [(int)data.slot];

			if (s == null) {
				return;
			}

			s.weapon = string.Empty;
			s.SetClip (0);
			s.SetAmmo (0);

			if (_character.NotBot && uiEquipment.ContainsUISlot (data.slot)) {
				uiEquipment.GetPlayerSlot (data.slot).SetEmpty ();
			}

			// Returns to the slot of the weapon held before the last SetWeapon call, if there was
			// one.
			if(_lastData != null)
				StartSelectSlot (_lastData.slot, true);

		}

		private void DoSelectSlot ()
		{
			// Runs when a switch's delay runs out and moves the model, pose, melee animation,
			// selected HUD slot and sounds over to the new data.
			SpawnNewView (data);
			SetWeaponAnim ();

			AnimMelee am = AnimMelee.Unknown;
			if (data.mode == WeaponMode.Melee) {
				am = data.View.meleeAnimation;
			}

			_character.Skin.SetMelee (am);

			if (_character.NotBot && uiEquipment.ContainsUISlot (data.slot)) {
				
				if (uiSlot != null) {
					uiSlot.SetSelected (false);
				}
				uiSlot = uiEquipment.GetPlayerSlot (data.slot);
				if (uiSlot != null && slot != null) {
					uiSlot.SetSelected (true);
					uiSlot.SetWeaponIcon (data.View.icon);
					uiSlot.SetAmmo (slot.Clip, slot.Ammo);
				}
			}

			_character.Skin.ChangeWeapon ();

			charAudio.InitWeapon (data.View.shotSound, data.View.reloadSound, data.View.switchSound, data.View.noAmmoSound);
			charAudio.PlaySwitchWeaponAudio ();

			if (_character.IsMine) {
				
				if (data.View.hasSniperAim) {
					_sniperModeAvailable = true;
					if(_character.IsFP)
						Boot.UIRoot.ShowSniperAim ();
				} else {
					_sniperModeAvailable = false;
					// The flag passed here is true only for the vehicle weapons named in the
					// condition.
					Boot.UIRoot.HideSniperAim (data.name == "APC" || data.name == "Tank" || data.name == "JeepMachineGun", false);
				}
			}
		}

		public void UpdateWeapon ()
		{
			if (_character == null || uiEquipment == null) {
				return;
			}
			// Follows the selection made in the HUD for players, or by the bot's logic for bots,
			// and forces past any running switch.
			SlotType slotType = _character.NotBot ? uiEquipment.SelectedPlayerSlot : _character.PlayerBot.SelectedSlot;
			if (slotType != SlotType.Unknown && slotType != selectedSlot) {
				StartSelectSlot (slotType, true);
			}

			if (CurrentWeapon != null || _character.ActiveVehicle != null) {
				if (!IsBot && data != null) {
					// The no-ammo banner never shows for melee and tank weapons. It shows for an
					// empty firearm when the character is not in a vehicle, and it hides again
					// once ammo returns.
					if (data.mode == WeaponMode.Melee || data.mode == WeaponMode.Tank) {
						if (noAmmo) {
							noAmmo = false;
							Boot.UIRoot.Battle.NoAmmo (false);
						}
					} else if (slot != null && slot.ammo == 0 && slot.Clip < 1) {
						if (!noAmmo && _character.ActiveVehicle == null) {
							noAmmo = true;
							Boot.UIRoot.Battle.NoAmmo (true);
						}
					} else if (noAmmo) {
						noAmmo = false;
						Boot.UIRoot.Battle.NoAmmo (false);
					}
				}
			}

			if (!IsBot) {
				if (noAmmo) {
					if (CurrentWeapon == null || data == null) {
						Boot.UIRoot.Battle.NoAmmo (false);
					} else {
						if (selectedSlot == SlotType.Unknown ||
							selectedSlot == SlotType.JeepMachineGun ||
							selectedSlot == SlotType.APC ||
							selectedSlot == SlotType.Tank ||
							selectedSlot == SlotType.Empty) {
							Boot.UIRoot.Battle.NoAmmo (false);
						}
					}
				}
			}

			// Reset on every call; UpdateMeleeAutoFire sets it again while a target is in reach.
			autoFire = false;

			UpdateMeleeAutoFire ();



			if (data == null) {
				return;
			}

			if (switching >= 0) { // reslot weapon
				
				if (switchDelay >= 0) {
					// With a switchDelay of 0.25 and frames of 0.1 s, the delay reads 0.15, then
					// 0.05, then -0.05, so DoSelectSlot runs on the third call.
					switchDelay -= Time.deltaTime;

					if (switchDelay < 0) {
						DoSelectSlot ();
						switching = -1;
					}
				}
			} else if (reloading >= 0) {
				
				reloading -= Time.deltaTime;
				if (reloading < 0) {
					_character.Skin.SetReload (false);
					if (slot != null) {
						// Refills from the clip plus the reserve: with a clip size of 30, 5 rounds
						// left and 40 in reserve, the clip becomes 30 and the reserve 15.
						int clip = Mathf.Min (data.clip, slot.Ammo + slot.Clip);
						slot.SetAmmo (slot.Ammo + slot.Clip - clip);
						slot.SetClip (clip);

						if (_character.NotBot && uiSlot != null) {
							uiEquipment.UpdateCurrentWeaponAmmo (uiSlot, slot.Clip, slot.Ammo);
						}
					}
				}
			} else if (shooting >= 0) {

				// The shot or hit happens once shootDelay passes, while shooting keeps counting
				// down to end the attack window; a melee pose is dropped when that window ends.
				if (shootDelay >= 0) {
					shootDelay -= Time.deltaTime;
					if (shootDelay < 0) {
						DoFire ();
					}
				}

				shooting -= Time.deltaTime;
				if (shooting < 0 && data.mode == WeaponMode.Melee) {
					_character.Skin.SetWeapon (AnimWeapon.NoWeapon);
				}

			} else {
				
				if (slot == null && _character.IsBot) {
					return;
				}

				if (slot == null) {
					// Without a slot, a player in a vehicle uses reloading as a cooldown. A shot
					// sets reloading to -1, the next idle call starts a reload of data.reloadTime,
					// and firing is allowed again once that timer has gone below zero. An expired
					// reload stays negative but is never exactly -1, so it does not restart on its
					// own.
					if (!_character.IsBot && _character.ActiveVehicle != null && _character.ActiveVehicle.CanShot) {
						if(reloading == -1)
							StartReload ();
					
						if (IsFireTriggeredByPlayer && reloading < 0) {
							StartFire ();
							reloading = -1;
						}
					}
					
					// Once one call accepts a slot, switching is set and the remaining unforced
					// calls return early.
					for (int i = 0; i < _character.Data.slots.Count; i++) {
						PlayerSlot slo = _character.Data.slots [i];
						if (!slo.locked && !slo.LackWeapon) {
							StartSelectSlot ((SlotType)i);
						}
					}
					return;
				}
					
				slotType = _character.NotBot ? uiEquipment.SelectedPlayerSlot : _character.PlayerBot.SelectedSlot;
				if (slotType != SlotType.Unknown && slotType != selectedSlot) {
					StartSelectSlot (slotType);
					return;
				}

				if (data.mode == WeaponMode.Melee) {
					if (IsFireTriggeredByPlayer) {
						StartFire ();
					} else {
						_character.Skin.SetFire (false, false);
					}
					return;
				}

				if (slot.Clip < 1) {
					if (slot.Ammo > 0) {
						StartReload ();
					} else {
						_character.Skin.SetFire (false, false);
					}
					return;
				}

				if (slot.Clip < data.clip && slot.Ammo > 0 && IsReloadTriggeredByPlayer) {
					StartReload ();
					return;
				}

				if (IsFireTriggeredByPlayer) {
					StartFire ();
					return;
				}

				if (_character.NotBot) {
					if (_character.ActiveVehicle == null) {
						_character.Skin.SetFire (false, false);
					}
				} else {
					_character.Skin.SetFire (false, false);
				}
			}
		}

		internal void ResetWeapon ()
		{
			if (view != null) {
				if (Boot.CanDespawn (view) == true) {
					Boot.Despawn (view);
				} else {
					Debug.Log (" DESPAWN == " + IsBot);
					UnityEngine.Object.Destroy (view);
				}
				view = null;
			}
		}

		/// <summary>
		/// Bots use their own trigger. Players fire on the fire button, on melee auto-fire, or, for
		/// other weapons, while the rotate control has a target and controllerVal is non-zero.
		/// </summary>
		private bool IsFireTriggeredByPlayer {
			get {
				if (_character.IsBot) {
					return _character.PlayerBot.FireTriggered;
				}
				if (Boot.UIRoot.Battle.FireDown) {
					return true;
				}
				if (data != null && data.mode == WeaponMode.Melee) {
					return autoFire;
				}
				bool hasTarget = Boot.UIRoot.Rotate.HaveATarget;
				return hasTarget && controllerVal != 0;
			}
		}

		private bool IsReloadTriggeredByPlayer {
			get {
				if (_character.IsBot) {
					return false;
				}
				return Boot.UIRoot.Battle.ReloadPressed;
			}
		}

		private void StartReload ()
		{
			if (data == null) {
				return;
			}

			// The timer runs for every weapon mode, but only firearms play the reload pose and
			// send the reload over the network.
			reloading = data.reloadTime;
			if (data.mode == WeaponMode.Firearm) {
				_character.Skin.SetReload (true);
				_character.NetReload ();
			}
		}

		private void StartFire ()
		{
			if (_character.IsMine) {
				Boot.UIRoot.Battle.Fire ();
			}

			// The fire is sent over the network, and shown in the HUD for the local player, even
			// when no weapon data is set.
			_character.NetFire ();

			if (data == null) {
				return;
			}

			shootDelay = data.shotDelay;
			shooting = data.shotTime;
			if (data.mode == WeaponMode.Melee) {
				_character.Skin.SetFire (true, false);
			}
		}

		private void UpdateMeleeAutoFire ()
		{
			if (data == null) {
				return;
			}
			if (data.mode != WeaponMode.Melee) {
				return;
			}
			if (selectedSlot == SlotType.Empty) {
				return;
			}
			if (_character.IsBot) {
				return;
			}
			if (_character.IsMine == false) {
				return;
			}

			// Refreshes meleeTargets on each update for the local player's melee weapon; autoFire
			// ends true when at least one target is found and controllerVal is non-zero.
			PyramidPlanesOverlap(this.transform.position, this.transform.forward, this.transform.up, data.meleeAngle, _character.Capsule.height, data.maxRange, _character.Capsule.radius, camSlotBias);
			for (int i = 0; i < meleeTargets.Count; i++) {
				autoFire = autoFire || controllerVal != 0;
			}
		}


		private void DoFire ()
		{
			if (data == null)
				return;
			
			if( data.mode == WeaponMode.Melee ) {
				
				MeleeHit ();
			}
			else if (data.mode == WeaponMode.Firearm) {
				if (slot == null)
					return;
				
				// One round is used per trigger, even when shotNum fires several rays.
				slot.SetClip (slot.Clip - 1);
				_character.Skin.SetFire (true, slot.type == SlotType.Automatics);

				if (_character.NotBot) {
					
					uiEquipment.UpdateCurrentWeaponAmmo (uiSlot, slot.Clip, slot.Ammo);

					Bullet bullet = new Bullet (_character, data);

					for (int i = 0; i < data.shotNum; i++) {
						// Players shoot every ray through the screen centre, so all shotNum shots
						// share one origin and direction. Bots shoot only when the bot reports a
						// hit, from just in front of the right hand toward their target.
						Ray ray = Boot.CamMain.Cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
						Vector3 dir = ray.direction;
						bullet.Shoot (ray.origin, dir);
					}

				} else if (_character.PlayerBot.HittingTarget ()) {
					Bullet bullet = new Bullet (_character, data);

					for (int i = 0; i < data.shotNum; i++) {
						bullet.Shoot (_character.Skin.RightHand.position + _character.transform.forward, _character.PlayerBot.TargetDir ());
					}
				}

				if (slot.Clip < 1 && slot.Ammo == 0) {
					slot.weapon = string.Empty;
				}
			} else if (data.mode == WeaponMode.Tank || data.mode == WeaponMode.APC
				|| data.mode == WeaponMode.JeepMachineGun) {
				
				if (_character.NotBot)
				{
					if (_character.ActiveVehicle == null)
						return;
					
					_character.ActiveVehicle.DoFire ();
					VehicleFire ();
				}
			}
		}

		private void MeleeHit ()
		{
			// Players' targets were already collected this update by UpdateMeleeAutoFire; bots and
			// the Empty slot are skipped there, so they scan here instead.
			if (IsBot || selectedSlot == SlotType.Empty) {
				PyramidPlanesOverlap (this.transform.position, this.transform.forward, this.transform.up, data.meleeAngle, _character.Capsule.height, data.maxRange, _character.Capsule.radius, camSlotBias);
			}

			for(int i = 0; i < meleeTargets.Count; i++) {
				IDamageable target = meleeTargets[i];
				if (target != null && target.CanBeDamaged(this._character))
				{
					// Damage is rounded down, so a damage of 12.7 deals 12.
					target.TakeDamage(this._character, Mathf.FloorToInt(data.damage));
				}
			}
		}

		private void VehicleFire ()
		{
			for (int i = 0; i < data.shotNum; i++) {
				Ray ray = Boot.CamMain.Cam.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));
				Vector3 dir = ray.direction;
				VehicleBullet bullet = new VehicleBullet (_character, data);
				bullet.Shoot (ray.origin, dir);
			}
		}

		// CONSTRUIR PIRAMYDE CON COLLIDER BOX
		public void PyramidPlanesOverlap (Vector3 basePos, Vector3 dir, Vector3 axis, float angle, float height, float depth, float planeStep, float planeDepth)
		{
			var rotation = Quaternion.LookRotation(dir, axis); //rotation of the pyramid
			float halfOfHeight = height / 2f;
			float halfOfPlaneDepth = planeDepth / 2f;

			// Boxes are centred half the height above basePos along axis, so they span the
			// character's height.
			Vector3 boxCenter = basePos + (axis * height / 2f);

			meleeTargets.Clear();
			dir = dir.normalized;
			var halfAngle = angle / 2f;
			var halfAngleRad = Mathf.Deg2Rad * halfAngle;
			// floor(depth / planeStep) boxes are tested. A depth of 2 with a step of 0.5 gives 4
			// boxes, at distances 0.5, 1, 1.5 and 2. At an angle of 90 each box's half-width
			// equals its distance, so the row widens like a pyramid.
			int planes = Mathf.FloorToInt(depth / planeStep);
			List<int> targetId = new List<int>();

			for (int i = 1; i <= planes; i++)
			{
				float distance = planeStep * i;
				float baseWidth = distance * Mathf.Tan(halfAngleRad);

				int hitCount = Physics.OverlapBoxNonAlloc(boxCenter + dir * distance, new Vector3(baseWidth, halfOfHeight, halfOfPlaneDepth), meleeColliders, rotation, _character.LayersToShoot.value, QueryTriggerInteraction.Collide);

				for(int j = 0; j < hitCount; j++)
				{
					IDamageable target = meleeColliders[j].GetComponent<IDamageable>();

					// ViewId filters out duplicates when one target spans several boxes or
					// colliders.
					if(target != null && target.CanBeDamaged(this._character) && !targetId.Contains(target.ViewId))
					{
						meleeTargets.Add(target);
						targetId.Add(target.ViewId);
					}
				}
			}
		}
	}
}
