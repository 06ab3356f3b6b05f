/*
 * Shop item describing a skin: its prefab, a speed multiplier, its perks and special and hidden
 * flags. GameData pre-spawns every skin prefab during Init.
 */
using System;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.GameData;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class SkinData : ShopItem
    {
        public enum SkinGroupType
        {
            Simple,
            Special,
            Exotic
        }

        /// <summary>
        /// Defaults to 1, which leaves the speed as it is.
        /// </summary>
        public float speedBonus = 1f;
        public GameObject prefab;
        public List<PerksStats> perks;
        public bool special;
        public bool hidden;
    }
}
