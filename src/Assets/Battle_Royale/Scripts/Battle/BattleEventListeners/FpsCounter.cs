/*
 * Samples the frame rate on a timer for the length of a battle and summarises it for analytics.
 * Start creates a fresh sample list and launches a coroutine through the injected
 * ICoroutineController. The coroutine waits one interval, then records one reading per interval
 * while _count is true. End stops the coroutine, and GetStatsForAnalytics sorts the samples to
 * report minimum, mean and median. Start must run before the stats are read, because the list is
 * created there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Battle_Royale.Scripts.Tools;

namespace Assets.Battle_Royale.Scripts.Battle.BattleEventListeners
{
    public class FpsCounter : IBattleEventListener
    {
        public List<BattleEvent> EventsFilter { get; } = new List<BattleEvent>()
        {
            BattleEvent.Start,
            BattleEvent.End
        };

        /// <summary>
        /// Null until the first Start event.
        /// </summary>
        List<int> _fpses;
        /// <summary>
        /// Built once in the constructor and reused by every yield, so sampling allocates no new
        /// wait objects.
        /// </summary>
        WaitForSeconds _measurementFrequency;
        ICoroutineController _coroutineController;
        Coroutine _fpsCoroutine;
        bool _count;

        public FpsCounter(ICoroutineController coroutineController, float frequency)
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
                    // A capacity of 300 holds 150 seconds of samples at the 0.5 s interval
                    // BattleStatistic passes before the list has to grow.
                    _fpses = new List<int>(300);
                    _count = true;
                    // A repeated Start stops the running coroutine, so only one sampler ever
                    // writes to the new list.
                    if (_fpsCoroutine != null)
                    {
                        _coroutineController.StopCoroutine(_fpsCoroutine);
                    }

                    _fpsCoroutine = _coroutineController.StartCoroutine(FpsCounterCoroutine());
                    break;
                }
                case BattleEvent.End:
                {
                    // End with no running coroutine does nothing. The samples already collected
                    // stay in place for GetStatsForAnalytics.
                    if (_fpsCoroutine != null)
                    {
                        _coroutineController.StopCoroutine(_fpsCoroutine);
                        _fpsCoroutine = null;
                        _count = false;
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
            Debug.Log(string.Format("fpses count={0}", _fpses.Count));
            
            if (_fpses.Count == 0)
            {
                return new Dictionary<string, object>();
            }
            
            // The in-place sort puts the lowest sample at index 0 for min_fps. The list stays
            // sorted afterwards.
            _fpses.Sort();

            var dictionary = new Dictionary<string, object>();
            dictionary.Add("min_fps", _fpses[0]);          
            // Integer division truncates the mean, so samples of 30, 31 and 31 sum to 92 and give
            // 30.
            dictionary.Add("avg_fps", _fpses.Sum() / _fpses.Count);
            dictionary.Add("median_fps", _fpses.Median());
            return dictionary;
        }

        IEnumerator FpsCounterCoroutine()
        {
            // This first wait means the first sample is taken one full interval after Start.
            yield return _measurementFrequency;
            
            while (_count)
            {
                // Uses the last frame's unscaled duration, so time-scale changes do not affect the
                // reading; a 0.02 s frame gives 50.
                int fps = (int)(1f / Time.unscaledDeltaTime);
                
                _fpses.Add(fps);

                yield return _measurementFrequency;
            }
        }
    }
}
