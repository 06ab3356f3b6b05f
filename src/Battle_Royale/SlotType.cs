/*
 * Weapon slot kinds with fixed values: Unknown is -1, and MaxType at 9 follows the last kind.
 */
namespace Battle_Royale
{
    public enum SlotType
    {
        Unknown = -1,
        Empty = 0,
        Melees = 1,
        Pistols = 2,
        Automatics = 3,
        Shotguns = 4,
        Snipers = 5,
        JeepMachineGun = 6,
        APC = 7,
        Tank = 8,
        MaxType = 9
    }
}
