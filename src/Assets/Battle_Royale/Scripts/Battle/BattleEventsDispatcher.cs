/*
 * Routes battle events to listeners by event type and merges their analytics output. AddListener
 * records each listener in a flat list and also indexes it under every event in its EventsFilter.
 * HandleEvent calls only the listeners indexed under the incoming event, in the order they were
 * added. GetStatsForAnalytics asks every registered listener for its stats and combines them into
 * one dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle
{
    public class BattleEventsDispatcher
    {
        /// <summary>
        /// Kept alongside the index so GetStatsForAnalytics visits listeners in the order they were
        /// added, including any whose filter is empty.
        /// </summary>
        private readonly List<IBattleEventListener> _allListeners;
        private readonly Dictionary<BattleEvent, List<IBattleEventListener>> _listeners;

        public BattleEventsDispatcher()
        {
            _listeners = new Dictionary<BattleEvent, List<IBattleEventListener>>();
            _allListeners = new List<IBattleEventListener>();
        }

        /// <summary>
        /// Protected, so listeners are registered only by subclasses, as their constructors do.
        /// </summary>
        protected void AddListener(IBattleEventListener listener)
        {
            _allListeners.Add(listener);
            
            foreach (var eventType in listener.EventsFilter)
            {
                if (_listeners.ContainsKey(eventType))
                {
                    // Guards against a filter that lists the same event twice, which would
                    // otherwise deliver that event to the listener twice.
                    if (!_listeners[eventType].Contains(listener))
                    {
                        _listeners[eventType].Add(listener);
                    }
                }
                else
                {
                    _listeners.Add(eventType, new List<IBattleEventListener>() {listener});
                }
            }
        }

        public virtual void HandleEvent(BattleEvent eventType, object param)
        {
            // Logs only when some listener is registered, so a dispatcher with none handles events
            // silently.
            if (_listeners.Count != 0)
            {
                Debug.Log("<color=yellow>BATTLE EVENT</color> " + string.Format("HandleEvent {0}", eventType));
            }
            
            // Events that no listener asked for are dropped.
            if (_listeners.ContainsKey(eventType))
            {
                _listeners[eventType].ForEach(a => a.OnEvent(eventType, param));
            }
        }

        public virtual Dictionary<string, object> GetStatsForAnalytics()
        {
            var stats = new Dictionary<string, object>();
            foreach (var listener in _allListeners)
            {
                listener.GetStatsForAnalytics().ForEach(a =>
                {
                    // Dictionary.Add throws on a repeated key, so stat keys must be unique across
                    // all listeners and must not clash with keys a subclass adds.
                    stats.Add(a.Key, a.Value);
                });
            }
            
            return stats;
        }
    }
}
