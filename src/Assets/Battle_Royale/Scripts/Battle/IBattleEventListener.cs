/*
 * Receiver of battle events: it lists the events it wants, handles each with its parameter and
 * reports counters for analytics.
 */
using System.Collections.Generic;

namespace Assets.Battle_Royale.Scripts.Battle
{
    public interface IBattleEventListener
    {
        List<BattleEvent> EventsFilter { get; }
        void OnEvent(BattleEvent type, object param);
        Dictionary<string, object> GetStatsForAnalytics();
    }
}
