/*
 * Counts emoji, medkit and radio uses reported as battle events and hands the three totals to
 * analytics as a dictionary. EventsFilter names the events this listener accepts; any other type
 * that reaches OnEvent is only logged as an error. The counters start at zero for each instance
 * and only grow, so the stats cover everything this instance has seen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class UseItemListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.UseEmodji,
            BattleEvent.UseMedkit,
            BattleEvent.UseRadio
        };

        int _emodjiUsesCount;
        int _medkitUsesCount;
        int _radioUsesCount;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.UseEmodji:
                {
                    _emodjiUsesCount++;
                    break;
                }
                case BattleEvent.UseMedkit:
                {
                    _medkitUsesCount++;
                    break;
                }
                case BattleEvent.UseRadio:
                {
                    _radioUsesCount++;
                    break;
                }
                default:
                {
                    Debug.LogError(string.Format("unsuported event type {0} for listener {1}", type, GetType()));
                    break;
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call; for example, two medkits and no other uses give
        /// use_emodji 0, use_medkit 2, use_radio 0.
        /// </summary>
        public Dictionary<string, object> GetStatsForAnalytics()
        {
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("use_emodji", _emodjiUsesCount);
            dictionary.Add("use_medkit", _medkitUsesCount);
            dictionary.Add("use_radio", _radioUsesCount);
            return dictionary;
        }
    }
}
