/*
 * Median of an int list. It sorts a copy and uses integer division for even counts, so 1, 2, 3, 4
 * gives (2 + 3) / 2 = 2. An empty list throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Battle_Royale.Scripts.Tools
{
    public static class MedianEx
    {
        public static int Median(this List<int> values)
        {
            var sorted = values.OrderBy(v => v).ToList();
            var mid = sorted.Count / 2;
            return sorted.Count % 2 == 1 ? sorted[mid] : (sorted[mid - 1] + sorted[mid]) / 2;
        }
    }
}
