/*
 * Shop contract used by UISwitchShop: ownership check, view, purchase and equip callbacks, and a
 * name used in ad placements.
 */
using Battle_Royale;

namespace Assets.Battle_Royale.Scripts.UI.Shop
{
    public interface IShop
    {
        string GetShopName();
        bool HaveItem(IShopItem item);
        void OnView(IShopItem item);
        void Bought(IShopItem item);
        void OnEquip(IShopItem item);
        void PurchaseCallBack();
    }
}
