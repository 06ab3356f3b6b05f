/*
 * Counts kills in two separate tallies, enemies and zombies, adding one per KilledEnemy or
 * KilledZombie event. The tallies are reported as kills_enemies and kills_zombie.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class KillsListeners : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.KilledEnemy,
            BattleEvent.KilledZombie
        };

        int _enemiesKillsCount;
        int _zombiesKillsCount;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                // The event param is not read, so each event counts as exactly one kill.
                case BattleEvent.KilledEnemy:
                {
                    _enemiesKillsCount++;
                    break;
                }
                case BattleEvent.KilledZombie:
                {
                    _zombiesKillsCount++;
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
            // Both counts are reported even when zero.
            dictionary.Add("kills_enemies", _enemiesKillsCount);
            dictionary.Add("kills_zombie", _zombiesKillsCount);
            return dictionary;
        }
    }
}
