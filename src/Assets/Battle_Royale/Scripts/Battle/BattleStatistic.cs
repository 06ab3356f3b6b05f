/*
 * Collects technical battle metrics and tags them with a battle id. Ping is sampled every second
 * and frame rate every half second. The battle id is taken from the Start event's string param,
 * events pass through HandleEvent to the two counters, and GetStatsForAnalytics adds battle_id to
 * their merged stats.
 */
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Battle.BattleEventListeners;
using Battle_Royale;

namespace Assets.Battle_Royale.Scripts.Battle
{
    public class BattleStatistic : BattleEventsDispatcher
    {
        string _battleId;

        public BattleStatistic(ICoroutineController coroutineController)
        {
            AddListener(new PingCounter(coroutineController, 1));
            AddListener(new FpsCounter(coroutineController, 0.5f));
        }

        public override void HandleEvent(BattleEvent eventType, object param)
        {
            if (eventType == BattleEvent.Start)
            {
                // A Start param that is not a string leaves the id as it was, null if never set.
                // The event still reaches the counters.
                if (param is string)
                {
                    _battleId = (string)param;
                }
            }
            base.HandleEvent(eventType, param);
        }

        public override Dictionary<string, object> GetStatsForAnalytics()
        {
            var stats = new Dictionary<string, object>();
            // battle_id is added first, so a listener reporting the same key would make the merge
            // below throw.
            stats.Add("battle_id", _battleId);

            base.GetStatsForAnalytics().ForEach(a =>
            {
                stats.Add(a.Key, a.Value);
            });

            return stats;
        }
    }
}
