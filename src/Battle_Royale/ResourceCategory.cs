/*
 * Resource categories, with weapon skin material as the only member.
 */
namespace Battle_Royale
{
    public enum ResourceCategory
    {
        WeaponSkinMaterial
    }
}
