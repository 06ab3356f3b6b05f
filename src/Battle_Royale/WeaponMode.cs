/*
 * Five weapon modes, numbered from Melee as 0 to JeepMachineGun as 4.
 */
namespace Battle_Royale
{
    public enum WeaponMode
    {
        Melee,
        Firearm,
        Tank,
        APC,
        JeepMachineGun
    }
}
