/*
 * Shop config asset for EmodjiData items. It adds a defaultEmodji int on top of the category, item
 * arrays and lookups inherited from ShopItemConfig.
 */
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.GameData
{
    [CreateAssetMenu(fileName = "EmodjiConfig", menuName = "Battle Royale Settings/Emodji Config", order = 4)]
    public class EmodjiConfig : ShopItemConfig<EmodjiData>
    {
        public int defaultEmodji;
    }
}
