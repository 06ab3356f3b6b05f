/*
 * Contract to get BrakerData per vehicle type and level, and to start or reset a hack.
 */
namespace Battle_Royale
{
    public interface IBrakerManager
    {
        BrakerData GetBrakeData(VehicleType type, int lvl);
        bool CanStartHack();
        bool Start(IVehicle vehicle);
        void ResetHack();
    }
}
