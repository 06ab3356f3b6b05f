/*
 * Serializable per-player state. Maximum health and weapon slots are public fields. Health, med
 * kits and jacket are private and change only through their setters, which apply no clamping.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    [Serializable]
    public class PlayerData
    {
        public int maxHealth;
        public List<PlayerSlot> slots;

        private int health;
        private int medKits;
        private int jacket;

        public int Health => health;
        public int MedKits => medKits;
        public int Jacket => jacket;

        public void SetHealth(int value)
        {
            health = value;
        }

        public void SetMedKits(int value)
        {
            medKits = value;
        }

        public void SetJaket(int value)
        {
            jacket = value;
        }
    }
}
