/*
 * Serializable shop entry holding name, identifier, in-app id, purchase type, price and ad data.
 * The IShopItem getters return these fields unchanged. The price is an ObscuredInt from the
 * CodeStage.AntiCheat library rather than a plain int.
 */
using Assets.Battle_Royale.Scripts.Common.Item;
using Battle_Royale;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.GameData
{
    [System.Serializable]
    public class ShopItem : IShopItem
    {
        /// <summary>
        /// Must be non-empty, because ShopItemConfig.ConvertToDictionary throws for an item with an
        /// empty name.
        /// </summary>
        public string name;

        /// <summary>
        /// Its category must match the owning config's category, and its id must be unique in that
        /// array, or the conversion throws.
        /// </summary>
        public ItemIdentifier identifier;

        public int inappId;

        public PurchaseType purchaseType;

        public ObscuredInt price;

        public AdsData adsData;

        public string GetItemName()
        {
            return this.name;
        }

        public ItemIdentifier GetIdentifier()
        {
            return this.identifier;
        }

        public int GetInappId()
        {
            return this.inappId;
        }

        public ObscuredInt GetPrice()
        {
            return this.price;
        }

        public PurchaseType GetPriceType()
        {
            return this.purchaseType;
        }

        public AdsData GetAdsData()
        {
            return this.adsData;
        }
    }
}
