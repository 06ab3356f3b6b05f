/*
 * Damage target: network view id, aim point, a check whether an attacker may hit it, and the
 * damage call.
 */
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Weapon
{
    public interface IDamageable
    {
        int ViewId { get; }
        Vector3 AimPoint { get; }
        bool CanBeDamaged(IAttacker attacker);
        void TakeDamage(IAttacker attacker, int damage);
    }
}
