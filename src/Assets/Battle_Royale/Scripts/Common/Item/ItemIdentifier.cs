/*
 * Serializable item key made of a numeric id and its category.
 */
using System;

namespace Assets.Battle_Royale.Scripts.Common.Item
{
    [Serializable]
    public class ItemIdentifier
    {
        public int id;
        public ItemCategory category;
    }
}
