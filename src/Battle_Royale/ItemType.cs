/*
 * Categories an item can belong to: weapon, medkit or jacket.
 */
namespace Battle_Royale
{
    public enum ItemType
    {
        Weapon,
        Medkit,
        Jacket
    }
}
