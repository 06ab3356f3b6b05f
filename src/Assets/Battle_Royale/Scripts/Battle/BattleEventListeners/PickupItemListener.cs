/*
 * Counts armor, weapon and medkit pickups, adding one per matching event, and reports the three
 * counts under pickup_ keys. The event param is never read, so a pickup always counts as one
 * whatever it carries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class PickupItemListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.PickupArmor,
            BattleEvent.PickupWeapon,
            BattleEvent.PickupMedkit
        };

        int _armorPickupsCount;
        int _weaponPickupsCount;
        int _medkitPickupsCount;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                // Each pickup event type has its own counter and touches no other.
                case BattleEvent.PickupArmor:
                {
                    _armorPickupsCount++;
                    break;
                }
                case BattleEvent.PickupWeapon:
                {
                    _weaponPickupsCount++;
                    break;
                }
                case BattleEvent.PickupMedkit:
                {
                    _medkitPickupsCount++;
                    break;
                }
                default:
                {
                    Debug.LogError(string.Format("unsuported event type {0} for listener {1}", type, GetType()));
                    break;
                }
            }
        }

        public Dictionary<string, object> GetStatsForAnalytics()
        {
            var dictionary = new Dictionary<string, object>();
            // All three counts are reported, zeros included, so the analytics record always has
            // the same keys.
            dictionary.Add("pickup_weapon", _weaponPickupsCount);
            dictionary.Add("pickup_medkit", _medkitPickupsCount);
            dictionary.Add("pickup_armor", _armorPickupsCount);
            return dictionary;
        }
    }
}
