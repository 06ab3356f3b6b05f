/*
 * Sums damage dealt and damage received over a battle from DoneDamage and TakeDamage events, each
 * carrying an int amount. The two totals are reported as damage_done and damage_taken. Nothing
 * resets them, so they keep growing for as long as the instance receives events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class DamageListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.DoneDamage,
            BattleEvent.TakeDamage
        };

        int _doneDamageAmount;
        int _takenDamageAmount;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.DoneDamage:
                {
                    if (param is int)
                    {
                        // Amounts accumulate, so hits of 30 and 45 give 75. The addition is plain
                        // int arithmetic in the default unchecked context.
                        _doneDamageAmount += (int)param;
                    }
                    else
                    {
                        Debug.LogError(string.Format("wrong param {0} for event {1}", param.GetType(), type));
                    }

                    break;
                }
                case BattleEvent.TakeDamage:
                {
                    if (param is int)
                    {
                        // Received damage is summed into its own total in the same way, and is
                        // never mixed with damage dealt.
                        _takenDamageAmount += (int)param;
                    }
                    else
                    {
                        Debug.LogError(string.Format("wrong param {0} for event {1}", param.GetType(), type));
                    }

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
            // Both totals are reported even when zero.
            dictionary.Add("damage_done", _doneDamageAmount);
            dictionary.Add("damage_taken", _takenDamageAmount);
            return dictionary;            
        }
    }
}
