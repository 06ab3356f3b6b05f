/*
 * Serializable description of one purchasable product: its identifier, Unity IAP product type,
 * per-store ids and the rewards it grants.
 */
using System;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine.Purchasing;

namespace Assets.Battle_Royale.Scripts.InApp
{
    [Serializable]
    public class InApp
    {
        public string description;

        public ItemIdentifier id;

        public ProductType productType;

        public InAppStoreInfo storeInfo;

        public Reward[] rewards;
    }
}
