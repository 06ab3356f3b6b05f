/*
 * Measures how long a battle lasts in whole seconds. It notes the local wall-clock time at Start,
 * subtracts it at End and reports the result as time_in_battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class BattleTimeListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.Start,
            BattleEvent.End
        };

        DateTime _battleStartTime;
        /// <summary>
        /// Stays 0 until an End event arrives, so stats read mid-battle report 0.
        /// </summary>
        int _timeInBattle;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.Start:
                {
                    _battleStartTime = DateTime.Now;
                    break;
                }
                case BattleEvent.End:
                {
                    // The cast truncates toward zero, so 125.9 seconds becomes 125. DateTime.Now
                    // is local time, so a clock change during the battle shifts the result.
                    _timeInBattle = (int)DateTime.Now.Subtract(_battleStartTime).TotalSeconds;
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
            dictionary.Add("time_in_battle", _timeInBattle);
            return dictionary;
        }
    }
}
