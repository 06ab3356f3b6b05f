/*
 * Describes a shop entry: name, identifier, in-app id, price as ObscuredInt, price type and ads
 * data.
 */
using Assets.Battle_Royale.Scripts.Common.Item;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Battle_Royale
{
    public interface IShopItem
    {
        string GetItemName();
        ItemIdentifier GetIdentifier();
        int GetInappId();
        ObscuredInt GetPrice();
        PurchaseType GetPriceType();
        AdsData GetAdsData();
    }
}
