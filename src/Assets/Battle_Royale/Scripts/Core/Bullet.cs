/*
 * Fires one hitscan shot. The direction is scattered by the weapon's dispersion, then raycasts
 * step through up to 16 hits. They skip the shooter, dead characters, character colliders that are
 * not body parts, triggers with no target, and anything IsOwn claims. The first hit that is not
 * skipped ends the shot: it applies damage if the target allows it, and it reports a miss effect
 * when nothing damageable was hit or the weapon explodes.
 */
using Assets.Battle_Royale.Scripts.Player;
using Assets.Battle_Royale.Scripts.Weapon;
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Core
{
    public class Bullet
    {
        private const float Step = 0.01f;

        protected readonly Character _attacker;
        protected readonly WeaponData _data;

        public Bullet(Character attacker, WeaponData data)
        {
            _attacker = attacker;
            _data = data;
        }

        public void Shoot(Vector3 origin, Vector3 direction)
        {
            // Adds a random offset inside a sphere of radius tan(dispersion), so a 5 degree
            // dispersion tilts the shot by up to about 5 degrees.
            var dir = (direction.normalized + Random.insideUnitSphere * Mathf.Tan(_data.dispersion * Mathf.Deg2Rad)).normalized;
            float travelled = 0f;
            RaycastHit hit;

            for (int i = 0; i < 16; i++)
            {
                if (!Physics.Raycast(origin, dir, out hit, _data.maxRange - travelled, _attacker.LayersToShoot, QueryTriggerInteraction.Collide))
                    return;

                // Stepping a hundredth past each hit keeps the next raycast off the same surface,
                // and the remaining range shrinks by the distance covered.
                travelled += hit.distance + Step;
                origin = hit.point + dir * Step;

                var part = hit.collider.GetComponent<BodyPart>();
                var owner = part != null ? part.Character : hit.collider.GetComponentInParent<Character>();
                if (owner != null && (owner == _attacker || owner.IsDead || part == null))
                    continue;

                var target = part != null ? part : hit.collider.GetComponent<IDamageable>() ?? Utils.FindTarget(-1, hit.collider) as IDamageable;
                if ((target == null && hit.collider.isTrigger) || (target != null && IsOwn(target)))
                    continue;

                if (target != null && target.CanBeDamaged(_attacker))
                    target.TakeDamage(_attacker, Mathf.RoundToInt(travelled > _data.effectiveRange ? _data.damage * 0.5f : _data.damage));

                if (target == null || _data.isExplosion)
                    _attacker.NetMiss(hit.point, hit.normal, _data.isExplosion);
                return;
            }
        }

        protected virtual bool IsOwn(IDamageable target)
        {
            return false;
        }
    }
}
