/*
 * Tracks the group id carried by the latest ChangeGroupId event and reports it under the team key.
 * Because each event overwrites the last, analytics see only the final group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class ChangeGroupIdListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.ChangeGroupId
        };

        int _groupId;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.ChangeGroupId:
                {
                    // A param that is not an int is logged and ignored, so the previous id is
                    // kept.
                    if (param is int)
                    {
                        _groupId = (int)param;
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
            // Defaults to 0 when no ChangeGroupId event arrived, and that cannot be told apart
            // from a real group 0.
            dictionary.Add("team", _groupId);
            return dictionary;
        }
    }
}
