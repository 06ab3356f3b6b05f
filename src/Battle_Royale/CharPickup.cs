/*
 * Tracks the world items the local character stands on, takes what it can on contact and offers
 * weapon swaps through the equipment UI pickup slots. Init subscribes UpdatePickup to
 * UIEquipment.UpdateInputEvent, and OnDespawn unsubscribes. StepOnWorldItem and StepOutWorldItem
 * maintain the items list and the itemsChanged flag, and UpdatePickup reads both. Changed item
 * contents are sent with character.NetUpdateWorldItem. Both loops reverse item.Data before walking
 * it and reverse it back afterwards, so entries are handled last to first while the stored order
 * is kept.
 */
using System;
using System.Collections.Generic;
using Battle_Royale;
using UnityEngine;
using UnityEngine.Serialization;

namespace Battle_Royale
{
	public class CharPickup : BaseObj
	{
        public override int PreSpawn {
            get {
                return 8;
            }
        }

		/// <summary>
		/// World items in contact that may still hold something to offer; an item leaves the list
		/// when an automatic pickup changed it, when the character steps out, or when UpdatePickup
		/// finds it done.
		/// </summary>
		List<IWorldItem> items = new List<IWorldItem>();
		private bool inited;
		private Character character;
		/// <summary>
		/// Set whenever the list changes, so UpdatePickup rebuilds the slots only then or while a
		/// pickup slot is selected.
		/// </summary>
		private bool itemsChanged;
		private WeaponsData weapons;
		private UIEquipment uiEquipment;

		/// <summary>
		/// Clears the references and the subscription, so Init must run again before any other
		/// method does anything.
		/// </summary>
		protected override void OnDespawn()
		{
			uiEquipment = null;
			weapons = null;
			character = null;
			itemsChanged = false;
			inited = false;
			Boot.Get<UIEquipment>().UpdateInputEvent -= OnUpdatePickup;
		}

		public void Init(Character _character)
		{
			items.Clear();
			character = _character;
			weapons = Boot.Data.Weapons;
			uiEquipment = Boot.UIRoot.Equipment;

			itemsChanged = false;
			inited = true;
			Boot.Get<UIEquipment>().UpdateInputEvent += OnUpdatePickup;
		}

		public void StepOnWorldItem(IWorldItem item)
		{
			// Calls before Init, for characters that are not local, while the character cannot
			// pick up, or for an item already tracked do nothing, so repeated step-on calls are
			// ignored.
			if (!inited) return;
			if (!character.IsMine) return;
			if (!character.CanPickUp()) return;
			if (items.Contains(item)) return;

			items.Add(item);
			itemsChanged = true;

			bool changed = false;
			int i = 0;
			// Caps the loop at 999 passes.
			int cnt = 1000;
			item.Data.Reverse();
			// i moves on only when an entry is kept, because RemoveAt shifts the next entry into
			// slot i.
			while (i < item.Data.Count && --cnt > 0)
			{
				var data = item.Data[i];
				switch(data.type)
				{
					case ItemType.Jacket:
						// A jacket is taken whole only while armor is below the maximum; otherwise
						// the entry stays.
						if (data.amount > 0 && character.Jacket < character.MaxJacket)
						{
							character.AddJacket(data.amount);
							changed = true;
							item.Data.RemoveAt(i);
							character.Player.HandleEvent(Assets.Battle_Royale.Scripts.Battle.BattleEvent.PickupArmor);
						}
						else
						{
							i++;
						}
						break;
					case ItemType.Medkit:
						// Medkit entries are always removed, but only a positive amount is added
						// and counted as a change.
						if (data.amount > 0)
						{
							character.AddMedKits(data.amount);
							changed = true;
							character.Player.HandleEvent(Assets.Battle_Royale.Scripts.Battle.BattleEvent.PickupMedkit);
						}
						item.Data.RemoveAt(i);
						break;

					case ItemType.Weapon:
						var wd = weapons.GetWeapon(data.weapon);

						var slot = character.Data.slots[(int) wd.slot];

						// A locked slot is skipped. An empty slot takes the weapon with its
						// amount. The same weapon only merges ammo. A different weapon is left for
						// UpdatePickup to offer as a swap.
						if (slot.Locked)
						{
							i++;
						}
						else if (slot.LackWeapon)
						{
							changed = true;
							character.Weapon.PickupWeapon(wd, data.amount);
							item.Data.RemoveAt(i);
							character.Player.HandleEvent(Assets.Battle_Royale.Scripts.Battle.BattleEvent.PickupWeapon);
						}
						else if(slot.weapon == data.weapon && data.amount > 0)
						{
							changed = true;
							var left = character.Weapon.AddAmmo(wd.slot, data.amount);
							if (left > 0)
							{
								// AddAmmo returns what did not fit. For example, 90 offered with
								// room for 60 returns 30; that value is written to data.amount and
								// the entry stays.
								data.amount = left;
								i++;
							}
							else
							{
								item.Data.RemoveAt(i);
							}
							character.Player.HandleEvent(Assets.Battle_Royale.Scripts.Battle.BattleEvent.PickupWeapon);
						}
						else
						{
							i++;
						}
						break;

					default:
						throw new Exception("Unsupported Item Type " + data.type);
				}
			}
			item.Data.Reverse();

			// When anything was taken, the item stops being tracked and its new contents are sent
			// over the network.
			if (changed)
			{
				items.Remove(item);
				character.NetUpdateWorldItem(item.ViewId, item.Data);
			}
		}

		public void StepOutWorldItem(IWorldItem item)
		{
			if(!inited) return;
			if (!character.IsMine) return;
			if (items.Contains(item))
			{
				items.Remove(item);
				itemsChanged = true;
			}
		}

		private void OnUpdatePickup(object sender, EventArgs e)
		{
			UpdatePickup();
		}

		/// <summary>
		/// Runs on each UpdateInputEvent. It hides all pickup slots and shows one for each weapon
		/// entry whose slot is unlocked and holds a different weapon. When the selected pickup slot
		/// matches such an entry's slot, it swaps instead.
		/// </summary>
		public void UpdatePickup()
		{
			if(!inited) return;
			if(!character.IsMine) return;
			if (!itemsChanged && uiEquipment.SelectedPickupSlot == SlotType.Unknown) return;

			itemsChanged = false;

			uiEquipment.HideAllPickupSlots();
			if (items.Count == 0) return;

			int n = 0;
			int cnt = 1000;
			while (n < items.Count && --cnt > 0)
			{
				var item = items[n];

				int i = 0;
				int icnt = 1000;

				item.Data.Reverse();
				while (i < item.Data.Count && --icnt > 0)
				{
					var data = item.Data[i];
					switch (data.type)
					{
						case ItemType.Weapon:
							if (data.weapon == null) return;
							var wd = weapons.GetWeapon(data.weapon);

							// Read before the entry is removed, for the PickupWeapon call below.
							var amount = data.amount;

							var slot = character.Data.slots[(int) wd.slot];

							if (slot.Locked)
							{
								i++;
							}
							else if (slot.weapon == data.weapon)
							{
								i++;
							}
							else if (uiEquipment.SelectedPickupSlot != wd.slot)
							{
								uiEquipment.ShowPickup(wd.slot, wd.View.icon);
								i++;
							}
							else
							{
								item.Data.RemoveAt(i);

								// The contents are sent in stored order, then reversed again so
								// the loop keeps its order.
								item.Data.Reverse();
								character.NetUpdateWorldItem(item.ViewId, item.Data);
								item.Data.Reverse();
								// The current weapon is dropped with its reserve plus clip, for
								// example 20 + 10 = 30.
								character.NetPlayerDrop(new List<ItemData>
								{
									new ItemData {type = data.type, amount = slot.Ammo + slot.Clip, weapon = slot.weapon, name = slot.weapon}
								});

								// The slot is emptied before PickupWeapon puts the new weapon in
								// it.
								slot.weapon = String.Empty;
								character.Weapon.PickupWeapon(wd, amount);

							}
							break;

						// Medkits and jackets are never offered here; only contact pickup takes
						// them.
						case ItemType.Medkit:
							i++;
							break;

						case ItemType.Jacket:
							i++;
							break;

						default:
							throw new Exception("Unsupported Item Type " + data.type);
					}
				}
				item.Data.Reverse();

				// An empty item is dropped from the list; otherwise NetWorldItemDataBase reports
				// through its out value, and the item is kept (n++) only when it reports false.
				bool layed = true;
				if(item.Data.Count > 0)
				{
					BaseDrop.NetWorldItemDataBase(DataUtils.ItemsDataToRaw(item.Data), out layed);
				}
				if (layed) items.Remove(item);
				else n++;
			}
		}
	}
}
