/*
 * Serialized list of map item spawn entries. GetMapItemCounts sums amountToSpawn per prefab name,
 * so two entries for the same prefab with amounts 3 and 2 give 5. A missing key starts from the
 * zero that TryGetValue leaves.
 */
using System;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.MapItemSpawn;

namespace Battle_Royale
{
    [Serializable]
    public class MapItemSpawnerSettings
    {
        public List<MapItemSpawnData> mapItems;

        public Dictionary<string, int> GetMapItemCounts()
        {
            var counts = new Dictionary<string, int>();
            foreach (var item in mapItems)
            {
                int count;
                counts.TryGetValue(item.prefab.name, out count);
                counts[item.prefab.name] = count + item.amountToSpawn;
            }
            return counts;
        }
    }
}
