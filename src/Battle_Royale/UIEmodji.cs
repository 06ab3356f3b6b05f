/*
 * Connects the emoji catalogue from the game config to a generic switchable shop panel, acting as
 * that shop's IShop owner. On spawn it hands every configured emoji to the shop as an item, and
 * the shop then calls back to view, check ownership, buy or equip items. Buying and equipping
 * record the choice in Data and raise OnEmodjiSelected. Viewing raises OnEmodjiChanged with the
 * viewed emoji's id.
 */
using Assets.Battle_Royale.Scripts.GameData;
using Assets.Battle_Royale.Scripts.UI.Shop;
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class UIEmodji : BaseUI, IShop
    {
        [SerializeField] private GameObject PopUpAd;

        [SerializeField] private UISwitchShop _shop;

        private Localization localization;
        private Data data;
        private Profile profile;
        private EmodjiData[] emodjis;

        /// <summary>
        /// Both callbacks start as empty delegates, so they can be invoked without a null check.
        /// </summary>
        public Action<int> OnEmodjiChanged = i => { };
        public Action OnEmodjiSelected = () => { };

        protected override void OnSpawn()
        {
            data = Boot.Data;
            profile = data.Profile;

            emodjis = data.Game.EmodjiConfig.items;
            
            var shopItems = new IShopItem[emodjis.Length];
            for (int i = 0; i < emodjis.Length; i++)
                shopItems[i] = emodjis[i];
           
            _shop.Init(this, shopItems);

            // Previews the first entry, so the config needs at least one emoji or the index
            // throws.
            UpdateSkin(emodjis[0]);
        }

        protected override void OnShow()
        {
            if (_shop != null)
            {
                // Each time the panel is shown, the shop is reset to index 0 and that item is
                // previewed again.
                _shop.SetCurrentItem(0);
                UpdateSkin(_shop.GetCurrentItem() as EmodjiData);
            }
        } 

        private void UpdateSkin(EmodjiData emodjiData)
        {
            OnEmodjiChanged(emodjiData.identifier.id);

            // The popup is turned on only for an in-app-purchase item whose inapp id the purchaser
            // reports as held. Every other case hides it.
            if (emodjiData.purchaseType == PurchaseType.IAP && Boot.Purchaser.HaveInapp(emodjiData.inappId))
            {
                PopUpAd.SetActive(true);
                return;
            }

            PopUpAd.SetActive(false);
        }

        public string GetShopName() => "emodji";

        public bool HaveItem(IShopItem item) => profile.HasEmodji(item.GetIdentifier().id);

        public void OnView(IShopItem item) => UpdateSkin(item as EmodjiData);

        public void Bought(IShopItem item)
        {
            // Ownership is recorded before equipping. One unit of income at the item's price is
            // logged, and then the item is equipped the same way OnEquip does it.
            profile.AddEmodji(item.GetIdentifier().id);
            Boot.Analytics.ItemMovement(Analytics.ItemChangeType.Buy, item.GetIdentifier().category, item.GetItemName(), item.GetPriceType(), (int)item.GetPrice(), Analytics.ItemMovementType.Income, 1);
            data.SetEmodji(item.GetIdentifier().id);
            OnEmodjiSelected();
        }

        public void OnEquip(IShopItem item)
        {
            data.SetEmodji(item.GetIdentifier().id);
            OnEmodjiSelected();
        }

        public void PurchaseCallBack()
        {
            OnEmodjiSelected();
        }
    }
}
