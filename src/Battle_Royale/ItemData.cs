/*
 * Serializable item record holding a name, a type, an amount and a weapon name.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class ItemData
    {
        public string name;
        public ItemType type;
        public int amount;
        public string weapon;

        /// <summary>
        /// Returns a new ItemData with the same four field values, typed as object.
        /// </summary>
        public object Clone()
        {
            return new ItemData
            {
                name = this.name,
                type = this.type,
                amount = this.amount,
                weapon = this.weapon
            };
        }
    }
}
