/*
 * Hit collider on a character. It scales incoming damage by the game's coefficient for its body
 * part, passes the damage to the owning character, and flags hits on the head as headshots. Init
 * must link the character first; until then ViewId is -1 and CanBeDamaged refuses every hit.
 */
using Assets.Battle_Royale.Scripts.Weapon;
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Player
{
    public class BodyPart : MonoBehaviour, IDamageable
    {
        [SerializeField] private BodyPartType _bodyPart;

        private Character _character;

        public Character Character => _character;
        public int ViewId => _character != null ? _character.ViewId : -1;
        public Vector3 AimPoint => transform.position;

        public void Init(Character character)
        {
            _character = character;
        }

        public void SetBodyPart(BodyPartType bodyPart)
        {
            _bodyPart = bodyPart;
        }

        public bool CanBeDamaged(IAttacker attacker)
        {
            // Rejects hits from the same character, compared by view id, and leaves the final
            // decision to the character.
            return _character != null && attacker != null && attacker.ViewId != _character.ViewId && _character.CanBeAttacked(attacker);
        }

        // Bots run on the master, where their targets' damage is applied directly.
        public void TakeDamage(IAttacker attacker, int damage)
        {
            float value = damage * Boot.Data.Game.GetDamageCoefficient(_bodyPart);
            bool isHeadshot = _bodyPart == BodyPartType.Head;

            if (attacker.IsBot)
                _character.TakeDamage(attacker, Mathf.RoundToInt(value), isHeadshot);
            else
                _character.NetTakeDamage(attacker, value, isHeadshot);
        }
    }
}
