/*
 * One weapon slot: its name, type, weapon, lock flag and reserve ammo, plus a loaded clip count.
 * AddAmmo fills the reserve up to the weapon's maxAmmo, counting the clip, and returns what did
 * not fit.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class PlayerSlot
    {
        public string name;
        public SlotType type;
        public string weapon;
        public bool locked;
        public int ammo;

        private int clip;

        public bool Locked => locked;
        public bool Unlocked => !locked;
        public bool HasWeapon => !string.IsNullOrEmpty(weapon);
        public bool LackWeapon => !HasWeapon;
        public int Ammo => ammo;
        public int Clip => clip;

        public void SetAmmo(int value)
        {
            ammo = value;
        }

        public void SetClip(int value)
        {
            clip = value;
        }

        public void SetActive(bool value)
        {
        }

        public int AddAmmo(int value)
        {
            // For example, maxAmmo 90, ammo 50, clip 30 and value 20 adds 10 and returns 10. A
            // full or overfull slot adds 0.
            var added = Mathf.Clamp(Boot.Data.Weapons.GetWeapon(weapon).maxAmmo - ammo - clip, 0, value);
            ammo += added;
            return value - added;
        }
    }
}
