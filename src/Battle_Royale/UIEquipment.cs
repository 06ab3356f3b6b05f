/*
 * Drives two parallel rows of inventory slots, one for the player and one for a nearby pickup,
 * each indexed by SlotType. Slot clicks are only buffered. UpdateInput publishes them as
 * SelectedPlayerSlot and SelectedPickupSlot, raises UpdateInputEvent and then clears the buffer,
 * so a click is visible for a single UpdateInput pass. Player slots are shown locked when the
 * profile lacks them.
 */
using System;
using System.Collections.Generic;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIEquipment : BaseUI
    {
        [SerializeField] private List<UISlot> playerSlots;
        [SerializeField] private List<UISlot> pickupSlots;

        private CharPickup pickup;

        public SlotType SelectedPlayerSlot { get; private set; }
        public SlotType SelectedPickupSlot { get; private set; }

        SlotType clickedPlayerSlot = SlotType.Unknown;
        SlotType clickedPickupSlot = SlotType.Unknown;

        Dictionary<SlotType, UISlot> playerSlotsDictionary = new Dictionary<SlotType, UISlot>();

        public event EventHandler UpdateInputEvent;

        /// <summary>
        /// Both lists must hold at least MaxType entries in SlotType order, because the enum value
        /// is used directly as the index.
        /// </summary>
        public UISlot GetPlayerSlot(SlotType type)
        {
            return playerSlots[(int)type];
        }

        public UISlot GetPickupSlot(SlotType type)
        {
            return pickupSlots[(int)type];
        }

        public bool ContainsUISlot(SlotType uiSlotType)
        {
            return playerSlotsDictionary.ContainsKey(uiSlotType);
        }

        public void Init()
        {
            // Cleared first because Dictionary.Add throws on a key that is already present.
            playerSlotsDictionary.Clear();

            for (int i = 0; i < (int)SlotType.MaxType; i++)
            {
                playerSlots[i].Init((SlotType)(i));
                playerSlots[i].OnClick += (type) =>
                {
                    clickedPlayerSlot = type;
                };
                playerSlotsDictionary.Add((SlotType)(i), playerSlots[i]);

                pickupSlots[i].Init((SlotType)(i));
                pickupSlots[i].OnClick += (type) =>
                {
                    clickedPickupSlot = type;
                };
            }


            UpdateLockedSlots();
            HideAllPickupSlots();
        }

        public void UpdateLockedSlots()
        {
            for (int i = 0; i < (int)SlotType.MaxType; i++)
            {
                // LackSlot is queried by slot index, and a true result shows that slot as locked.
                playerSlots[i].SetLocked(Boot.Data.Profile.LackSlot(i));
            }
        }

        public void UpdateInput()
        {
            SelectedPlayerSlot = clickedPlayerSlot;
            SelectedPickupSlot = clickedPickupSlot;

            // Listeners read the Selected properties during this raise. The reset below means a
            // pass with no click reports Unknown for both.
            UpdateInputEvent.SafeRaise(this, EventArgs.Empty);

            clickedPlayerSlot = SlotType.Unknown;
            clickedPickupSlot = SlotType.Unknown;
        }

        public void HideAllPickupSlots()
        {
            for (int i = 0; i < (int)SlotType.MaxType; i++)
            {
                pickupSlots[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Makes one pickup slot visible with the weapon icon; HideAllPickupSlots hides them again.
        /// </summary>
        public void ShowPickup(SlotType type, Sprite weapon)
        {
            pickupSlots[(int)type].gameObject.SetActive(true);
            pickupSlots[(int)type].SetWeaponIcon(weapon);
        }

        public void UpdateCurrentWeaponAmmo(UISlot slot, int clip, int ammo)
        {
            if (slot != null)
            {
                slot.SetAmmo(clip, ammo);
            }
        }
    }
}
