/*
 * Asset listing the in-app products, with two lookups. One finds a product's rewards by its Google
 * Play id, the other finds the product itself by its numeric item id. Both scan the array in order
 * and take the first match.
 */
using System.Linq;
using Assets.Battle_Royale.Scripts.Common;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.InApp
{
    [CreateAssetMenu(fileName = "InAppsConfig", menuName = "Battle Royale Settings/InApps Config", order = 2)]
    public class InAppsConfig : ScriptableObject
    {
        public InApp[] inApps;
        
        /// <summary>
        /// По Google Play идентификатору покупки отдаем список получаемых за эту покупку наград
        /// </summary>
        public Reward[] GetRewards(string itemStoreId)
        {
            // Matching is exact, case-sensitive string equality on googleplayId, and itunesId is
            // not consulted.
            var inApp = inApps.FirstOrDefault(a => { return a.storeInfo.googleplayId.Equals(itemStoreId); });

            if (inApp == null)
            {
                // An unknown store id gives an empty array, so callers can loop over the result
                // without a null check.
                return new Reward[0];
            }

            return inApp.rewards;
        }

        public InApp GetInApp(int id)
        {
            // Compares only the numeric id, not the category, and returns null when no product
            // matches.
            return inApps.FirstOrDefault(a => { return a.id.id == id; });
        }
    }
}
