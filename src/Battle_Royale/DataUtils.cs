/*
 * Converts between item lists and the flat int arrays of triples (type, id, count) used for
 * network transfer.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public static class DataUtils
    {
        public static int[] ItemsDataToRaw(this List<ItemData> data)
        {
            var raw = new int[data.Count * 3];
            for (var i = 0; i < data.Count; i++)
            {
                var item = data[i];
                raw[i * 3 + 0] = (int)item.type;
                // Weapons put their weapon id in the second slot; other items repeat their amount
                // there, so a non-weapon with amount 0 is skipped when parsed.
                raw[i * 3 + 1] = item.type == ItemType.Weapon ? WeaponId(item.weapon) : item.amount;
                raw[i * 3 + 2] = item.amount;
            }
            return raw;
        }

        public static void ParseRawItemsData(int[] raw, List<ItemData> data)
        {
            data.Clear();
            // The condition keeps only complete triples; for example, 7 values give two items and
            // the last value is ignored. The list is cleared first, so it holds only this array's
            // items.
            for (var i = 0; i + 2 < raw.Length; i += 3)
            {
                var type = (ItemType)raw[i];
                var isWeapon = type == ItemType.Weapon;
                if (isWeapon ? raw[i + 2] < 0 : raw[i + 1] <= 0)
                    continue;
                var weapon = isWeapon ? Boot.Data.Weapons.GetWeapon(raw[i + 1]).name : string.Empty;
                data.Add(new ItemData { type = type, amount = raw[i + 2], weapon = weapon, name = isWeapon ? weapon : type.ToString() });
            }
        }

        private static int WeaponId(string weapon)
        {
            return Boot.Data.Weapons.GetWeapon(weapon).weaponID;
        }
    }
}
