/*
 * Serializable pairing of an item identifier with an amount, used as the reward entries of an
 * InApp.
 */
using Battle_Royale;
using Assets.Battle_Royale.Scripts.Common.Item;
using System;

namespace Assets.Battle_Royale.Scripts.Common.Item
{
    [Serializable]
    public class Reward
    {
        public ItemIdentifier itemId;
        public int amount;
    }
}
