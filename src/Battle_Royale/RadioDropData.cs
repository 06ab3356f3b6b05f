/*
 * Serializable pairing of an icon sprite with item data, editable in the Inspector.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class RadioDropData
    {
        public Sprite icon;
        public ItemData itemData;
    }
}
