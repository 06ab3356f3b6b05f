/*
 * Item kinds, with None as the zero default.
 */
namespace Assets.Battle_Royale.Scripts.Common.Item
{
    public enum ItemCategory
    {
        None,
        Skin,
        Money,
        Emodji,
        Radio,
        Weapon,
        Vehicle
    }
}
