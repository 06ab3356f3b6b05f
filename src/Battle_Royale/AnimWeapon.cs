/*
 * Weapon animation kinds, numbered 0 to 5 in declaration order.
 */
namespace Battle_Royale
{
    public enum AnimWeapon
    {
        NoWeapon,
        Pistol,
        Rifle,
        Shotgun,
        Sniper,
        Melee
    }
}
