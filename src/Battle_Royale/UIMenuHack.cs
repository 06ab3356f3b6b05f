/*
 * Timed hack animation. StartHack fills a progress bar over the given seconds while the process
 * animator runs. On failure it then shows a fail indicator for one extra second. Finally it resets
 * to idle and invokes the completion callback. ResetHack stops a running hack early without
 * invoking that callback.
 */
using System.Collections;
using System.Collections.Generic;
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMenuHack : BaseUI
    {
        [SerializeField] private Image _progress;

        [SerializeField] private Transform _animatorFail;
        [SerializeField] private Animator _animatorProcess;
        
        private Coroutine _current;
        
        public void StartHack(bool isSuccess, float time, System.Action animationDone)
        {
            // The coroutine is kept so that ResetHack can stop it.
            _current = StartCoroutine(ProcessHack(isSuccess, time, animationDone));
        }

        protected override void OnSpawn()
        {
            Reset();
        }
        
        public void InitLocalization()
        {
        }

        private IEnumerator ProcessHack(bool isSuccess, float _time, System.Action animationDone)
        {
            if (_animatorFail != null)
            {
                _animatorFail.gameObject.SetActive(false);
            }

            if (_animatorProcess != null)
            {
                _animatorProcess.enabled = true;
            }
            
            float time = Time.time;
            float dt = 0;
            // The fill is linear in elapsed time: with _time 2, one second in gives dt 0.5. The
            // loop ends on the first frame where dt reaches 1, and Image.fillAmount clamps any
            // overshoot to 1.
            while (dt < 1)
            {
                dt = (Time.time - time) / _time;
                if (_progress != null)
                {
                    _progress.fillAmount = dt;
                }
                yield return null;
            }

            // Only a failed hack adds the one-second fail display before completion.
            if (!isSuccess)
            {
                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(true);
                }
                
                yield return new WaitForSeconds(1);

                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(false);
                }
            }
            
            Reset();

            animationDone?.Invoke();
            
            // Clearing the handle turns any later ResetHack into a no-op.
            _current = null;
        }

        /// <summary>
        /// Idle state: empty bar, fail indicator hidden, process animator stopped.
        /// </summary>
        private void Reset()
        {
            _progress.fillAmount = 0;
            _animatorFail.gameObject.SetActive(false);
            _animatorProcess.enabled = false;
        }

        public void ResetHack()
        {
            // Stopping here skips the completion callback entirely.
            if (_current != null)
            {
                StopCoroutine(_current);

                Reset();
            }
        }
    }
}
