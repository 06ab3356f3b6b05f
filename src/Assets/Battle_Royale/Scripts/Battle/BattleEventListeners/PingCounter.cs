/*
 * Samples network round-trip time from PhotonNetwork.GetPing on a fixed interval during a battle
 * and summarises it for analytics. Start makes a new sample list, stops any earlier sampling
 * coroutine and runs a new one through the injected ICoroutineController. End clears _measure and
 * stops the coroutine. GetStatsForAnalytics sorts the samples and reports maximum, mean and
 * median, and needs Start to have created the list first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Battle_Royale.Scripts.Tools;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class PingCounter : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.Start,
            BattleEvent.End
        };

        /// <summary>
        /// Null until the first Start event.
        /// </summary>
        List<int> _pings;
        /// <summary>
        /// Created once in the constructor and shared by every yield of the sampling loop.
        /// </summary>
        WaitForSeconds _measurementFrequency;
        ICoroutineController _coroutineController;
        Coroutine _pingCoroutine;
        bool _measure;

        public PingCounter(ICoroutineController coroutineController, float frequency)
        {
            _coroutineController = coroutineController;
            _measurementFrequency = new WaitForSeconds(frequency);
        }

        public void OnEvent(BattleEvent type, object param)
        {
            switch (type)
            {
                case BattleEvent.Start:
                {
                    // A capacity of 200 holds 200 seconds of samples at the 1 s interval
                    // BattleStatistic passes before the list grows.
                    _pings = new List<int>(200);
                    if (_pingCoroutine != null)
                    {
                        _coroutineController.StopCoroutine(_pingCoroutine);
                    }

                    _measure = true;
                    _pingCoroutine = _coroutineController.StartCoroutine(PingMeasureCoroutine());
                    break;
                }
                case BattleEvent.End:
                {
                    // The flag is cleared before the null check, so the loop condition is false
                    // even when no coroutine handle is held.
                    _measure = false;
                    if (_pingCoroutine != null)
                    {
                        _coroutineController.StopCoroutine(_pingCoroutine);
                        _pingCoroutine = null;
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
            Debug.Log(string.Format("pings count={0}", _pings.Count));

            if (_pings.Count == 0)
            {
                return new Dictionary<string, object>();
            }

            // The ascending sort is needed for the max and median that follow, and it leaves the
            // list sorted.
            _pings.Sort();

            var dictionary = new Dictionary<string, object>();
            // After the ascending sort, the last element is the highest ping.
            dictionary.Add("max_ping", _pings[_pings.Count - 1]);
            // Integer division truncates the mean, so pings of 40, 45 and 60 sum to 145 and give
            // 48.
            dictionary.Add("avg_ping", _pings.Sum() / _pings.Count);
            dictionary.Add("median_ping", _pings.Median());
            return dictionary;
        }

        IEnumerator PingMeasureCoroutine()
        {
            // The first sample comes one interval after Start, not at once.
            yield return _measurementFrequency;

            while (_measure)
            {
                // One reading per interval, stored as it is, with no averaging inside the loop.
                int ping = PhotonNetwork.GetPing();

                _pings.Add(ping);

                yield return _measurementFrequency;
            }
        }
    }
}
