/*
 * Bullet fired from a vehicle: it treats the shooter's active vehicle as its own, so shots pass
 * through that vehicle instead of stopping on it.
 */
using Assets.Battle_Royale.Scripts.Weapon;
using Battle_Royale;

namespace Assets.Battle_Royale.Scripts.Core
{
    public class VehicleBullet : Bullet
    {
        public VehicleBullet(Character attacker, WeaponData data) : base(attacker, data)
        {
        }

        protected override bool IsOwn(IDamageable target)
        {
            var vehicle = _attacker.ActiveVehicle;
            return vehicle != null && target.ViewId == vehicle.ViewId;
        }
    }
}
