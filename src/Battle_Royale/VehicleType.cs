/*
 * The four vehicle kinds, numbered from Baggy as 0 to Tank as 3.
 */
namespace Battle_Royale
{
    public enum VehicleType
    {
        Baggy,
        Apc,
        Jeep,
        Tank
    }
}
