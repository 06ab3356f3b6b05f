/*
 * Slot shop page: each slot button gets its price, 0 if already owned, its index and a purchase
 * callback. OnShow unlocks the buttons for owned slots, and a successful purchase adds the slot to
 * the profile and unlocks its button.
 */
using Battle_Royale;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine;

namespace Battle_Royale
{
	public class UISlots : BaseUI
	{
		[SerializeField]
		private List<UISlotShopButton> Slots;

		private Profile _profile;
		private Data _data;
		private Localization localization;

		protected override void OnSpawn()
		{
			_data = Boot.Data;
			_profile = _data.Profile;
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;

			Slots.ForEachI(
				(sl, i) =>
				{
					// ForEachI supplies the index; price comes from slotPrices at the same
					// position.
					sl.Init(_profile.HasSlot(i) ? 0 : _data.Game.slotPrices[i], i, OnBuySlotClick);
					i++;
				});
		}

		protected override void OnShow()
		{
			Slots.ForEachI((sl, i) => { if (_profile.HasSlot(i)) sl.Unlock(); });
		}

		public void InitLocalization()
		{
		}

		protected void OnBuySlotClick(int i)
		{
			// Clicks on owned slots do nothing.
			if (_profile.HasSlot(i))
			{
				return;
			}

			// The profile and button change only inside the callback passed to TryBuy; this
			// object's name is passed along as the item name.
			Boot.Game.TryBuy(_data.Game.slotPrices[i], name, ItemCategory.None, () =>
			{
				_profile.AddSlot(i);
				Slots[i].Unlock();
			});
		}
	}
}
