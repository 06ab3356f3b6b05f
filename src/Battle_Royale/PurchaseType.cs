/*
 * Ways an item can be paid for or granted.
 */
namespace Battle_Royale
{
    public enum PurchaseType
    {
        None,
        ADS,
        IAP,
        InGameCurrency,
        Promo,
        Social
    }
}
