/*
 * Counts UseVehicle battle events and reports the total to analytics under vehicle_use. Other
 * event types that reach OnEvent are logged as errors and are not counted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class VehicleUseListener : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.UseVehicle
        };

        /// <summary>
        /// Grows by one for each UseVehicle event and is never reset, so it totals every entry this
        /// instance has seen.
        /// </summary>
        int _vehicleUsesCount;

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.UseVehicle:
                {
                    _vehicleUsesCount++;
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
            dictionary.Add("vehicle_use", _vehicleUsesCount);
            return dictionary;
        }
    }
}
