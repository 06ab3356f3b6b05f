/*
 * Shows a loader panel that checks a condition at a fixed interval until the condition passes.
 * StartTrier shows the panel, sets the given message or the localized default, and schedules a
 * check through Boot.WaitTime. Each check either runs succesAction and hides the panel, or
 * schedules itself again. Cancel stops the pending wait on Boot.Instance and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIOperationLoader : BaseUI
    {
        [System.Serializable]
        public class UIOperationLoaderSettings
        {
            public float nextTryTime;
            public NextTryCondition nextTryActionCondition;
            public Action succesAction;
            public string message;
        }

        /// <summary>
        /// Returns true once the awaited operation can be treated as finished.
        /// </summary>
        public delegate bool NextTryCondition();

        private UIOperationLoaderSettings _settings;

        private Coroutine nextTryCoroutine;

        [SerializeField]
        private ButtonAdvanced cancelButton;

        [SerializeField]
        private Text messageText;
        private string defaultMessage;

        #region Localization

        [SerializeField]
        private Text cancelButtonText;
        private Localization localization;

        #endregion Localization

        protected override void OnSpawn()
        {
            Deactivate();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            InitLocalization();

            cancelButton.OnClick += (b) =>
            {
                // The wait runs as a coroutine on Boot.Instance, so it is stopped there rather
                // than on this component.
                Boot.Instance.StopCoroutine(nextTryCoroutine);
                nextTryCoroutine = null;
                Deactivate();
            };
        }

        private void InitLocalization()
        {
            cancelButtonText.text = localization.Get("cancel_button");
            defaultMessage = localization.Get("operation_loader_default_message");
        }

        public void StartTrier(UIOperationLoaderSettings settings)
        {
            Activate();

            _settings = settings;
            // An empty or null message falls back to the localized default set in
            // InitLocalization.
            if (string.IsNullOrEmpty(_settings.message))
            {
                messageText.text = defaultMessage;
            }
            else
            {
                messageText.text = _settings.message;
            }
            SetNextTry(_settings.nextTryTime);
        }

        private void SetNextTry(float time)
        {
            // Every round waits _settings.nextTryTime; the time parameter is only passed along to
            // the next round.
            nextTryCoroutine = Boot.WaitTime(_settings.nextTryTime, () =>
            {
                if (_settings.nextTryActionCondition() == true)
                {
                    nextTryCoroutine = null;

                    _settings.succesAction();

                    Deactivate();
                }
                else
                {
                    // Rescheduling overwrites nextTryCoroutine, so cancel always stops the newest
                    // pending wait.
                    SetNextTry(time);
                }
            });
        }
    }
}
