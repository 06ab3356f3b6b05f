/*
 * Shop carousel that shows one item at a time. The previous and next buttons cycle through the
 * items with wraparound. Depending on whether the shop already owns the item, the view shows
 * either a buy button with a price or an equip button. Buying picks a payment path by price type
 * and, on success, tells the shop and refreshes the view. Init must run first, since it sets the
 * shop, the items and the button handlers and shows the first item.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Battle_Royale.Scripts.UI.Shop
{
    public class UISwitchShop : MonoBehaviour
    {
        [SerializeField] private ButtonAdvanced btnPrev;
        [SerializeField] private ButtonAdvanced btnNext;
        [SerializeField] private ButtonAdvanced btnBuy;
        [SerializeField] private ButtonAdvanced btnEquip;
        [SerializeField] private Text itemName;
        [SerializeField] private Text price;

        private IShop _shop;
        private IShopItem[] _items;
        private int _current;

        public void Init(IShop shop, IShopItem[] items)
        {
            _shop = shop;
            _items = items;
            btnPrev.OnClick += _ => Switch(-1);
            btnNext.OnClick += _ => Switch(1);
            btnBuy.OnClick += _ => Buy(GetCurrentItem());
            btnEquip.OnClick += _ => _shop.OnEquip(GetCurrentItem());
            SetCurrentItem(0);
        }

        public IShopItem GetCurrentItem()
        {
            return _items[_current];
        }

        public void SetCurrentItem(int index)
        {
            // Wraps both ways, including negatives: with 5 items, -1 becomes (-1 % 5 + 5) % 5 = 4,
            // and 5 becomes 0.
            _current = (index % _items.Length + _items.Length) % _items.Length;
            UpdateView();
        }

        private void Switch(int step)
        {
            SetCurrentItem(_current + step);
            // OnView is sent only for button switching, not for the first item that Init shows.
            _shop.OnView(GetCurrentItem());
        }

        private void UpdateView()
        {
            var item = GetCurrentItem();
            bool have = _shop.HaveItem(item);
            itemName.text = item.GetItemName();
            btnBuy.gameObject.SetActive(!have);
            btnEquip.gameObject.SetActive(have);

            switch (item.GetPriceType())
            {
                case PurchaseType.InGameCurrency:
                    price.text = item.GetPrice().ToString();
                    break;
                case PurchaseType.IAP:
                    // IAP prices come from the purchaser as ready text rather than a number.
                    price.text = Boot.Purchaser.GetPrice(item.GetInappId());
                    break;
                case PurchaseType.ADS:
                    price.text = Boot.Localization.Get("watch_video");
                    break;
                default:
                    price.text = string.Empty;
                    break;
            }
            price.gameObject.SetActive(!have);
        }

        private void Buy(IShopItem item)
        {
            switch (item.GetPriceType())
            {
                case PurchaseType.InGameCurrency:
                    Boot.Game.TryBuy(item.GetPrice(), item.GetItemName(), item.GetIdentifier().category, () => Bought(item));
                    break;
                case PurchaseType.ADS:
                    // There is no failure callback, so a skipped or failed video leaves the item
                    // unbought.
                    Boot.AdsManager.ShowRewarded("shop_" + _shop.GetShopName(), () => Bought(item), null);
                    break;
                case PurchaseType.IAP:
                    Boot.Purchaser.BuyProduct(item.GetInappId(), () => Bought(item));
                    break;
                case PurchaseType.None:
                    Bought(item);
                    break;
            }
        }

        /// <summary>
        /// Receives the item captured when the purchase began, so a callback that arrives after the
        /// player switched still records that item; the view then refreshes for whichever item is
        /// current.
        /// </summary>
        private void Bought(IShopItem item)
        {
            _shop.Bought(item);
            UpdateView();
        }
    }
}
