/*
 * Records how a battle ended and what it paid out. It stores the BattleFinishParams passed with
 * the End event and turns their reason and reward into two analytics entries. An End event must
 * arrive before GetStatsForAnalytics is called, or the stats come back empty with an error logged.
 */
using System.Collections.Generic;
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class BattleFinishListener : IBattleEventListener
    {
        /// <summary>
        /// The dispatcher reads this list once, in AddListener, so items added to it later do not
        /// subscribe the listener to more events.
        /// </summary>
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.End
        };

        BattleFinishParams _finishParams;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.End:
                {
                    if (param is BattleFinishParams)
                    {
                        // A later End event replaces the stored params, so only the last one
                        // counts.
                        _finishParams = (BattleFinishParams) param;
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
            // Stays null until an End event carrying BattleFinishParams has been handled.
            if (_finishParams == null)
            {
                Debug.LogError(string.Format("no finish params for {0}!", GetType()));
                // Returns an empty dictionary rather than null, so the dispatcher's merge still
                // works.
                return new Dictionary<string, object>();
            }
            
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("end_type", _finishParams.finishReason);
            dictionary.Add("battle_reward", _finishParams.battleReward);
            return dictionary;
        }
    }

    public class BattleFinishParams
    {
        /// <summary>
        /// String values offered for finishReason, which is reported under the end_type key.
        /// </summary>
        public static class BattleFinishReason
        {
            public static string Normal = "normal";
            public static string Leave = "leave";
            public static string Disconnect = "disconnect";
        }
        
        public string finishReason;

        public int battleReward;
    }
}
