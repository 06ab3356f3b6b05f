/*
 * Shop config asset for SkinData items that adds a defaultSkin int to what ShopItemConfig
 * provides.
 */
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.GameData
{
    [CreateAssetMenu(fileName = "SkinsConfig", menuName = "Battle Royale Settings/Skins Config", order = 3)]
    public class SkinsConfig : ShopItemConfig<SkinData>
    {
        public int defaultSkin;
    }
}
