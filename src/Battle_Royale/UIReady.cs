/*
 * Shows a ready prompt. On spawn the panel is activated with its container hidden. Show stores a
 * callback and reveals the container, and pressing Ready hides it and fires the callback once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIReady : BaseUI
    {
        [SerializeField] private Transform container;
        [SerializeField] private ButtonAdvanced btnReady;

        #region Localization

        [Header("Localization"), SerializeField]
        private Text readyText;

        private Localization localization;

        #endregion Localization

        private Action callback;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnReady.OnClick += BtnReady_OnClick;
            // Only the container is hidden; the panel stays active so Show can reveal the
            // container later.
            container.gameObject.SetActive(false);
            Activate();
        }

        public void InitLocalization()
        {
            readyText.text = localization.Get("readyText");
        }

        public void Show(Action ready)
        {
            callback = ready;
            container.gameObject.SetActive(true);
        }

        private void BtnReady_OnClick(ButtonAdvanced button)
        {
            container.gameObject.SetActive(false);
            // Clearing the callback before invoking it means each Show fires at most once. If the
            // callback calls Show again, its new callback is kept.
            Action temp = callback;
            callback = null;

            temp?.Invoke();
        }
    }
}
