/*
 * Shop item with an active flag, looked up by id through GameData.
 */
using System;
using Assets.Battle_Royale.Scripts.GameData;

namespace Battle_Royale
{
    [Serializable]
    public class EmodjiData : ShopItem
    {
        public bool active;
    }
}
