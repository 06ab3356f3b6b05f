/*
 * Single-use rate-us dialog with two buttons whose labels come from rate-us localization keys.
 * ShowQuestion stores both callbacks. Either button hides the dialog, clears both callbacks and
 * invokes the one saved for it. It then unsubscribes from language changes and destroys the
 * GameObject. Escape only unsubscribes and hides it, without a callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBoxRateUs : BaseUI
    {
        [SerializeField] Text title;
        [SerializeField] Text message;
        [SerializeField] ButtonAdvanced btnYes;
        [SerializeField] ButtonAdvanced btnNo;
        
        [Header("Localization")]
        [SerializeField] Text btnYesText;
        [SerializeField] Text btnNoText;
        
        Localization localization;
        
        private System.Action yesCB;
        private System.Action noCB;
        
        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            // Labels are set right away as well as on later language changes.
            InitLocalization();
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            Deactivate();
        }

        public void InitLocalization()
        {
            btnYesText.text = localization.Get("rate_us_msg_5_star");
            btnNoText.text = localization.Get("rate_us_msg_1_4_star");
        }
        
        public void ShowQuestion(string caption, string msg, System.Action yesCallback, System.Action noCallback)
        {
            title.text = caption;
            message.text = msg;

            yesCB = yesCallback;
            noCB = noCallback;

            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);

            Activate();
        }
        
        void BtnYes_OnClick(ButtonAdvanced button)
        {
            HandleClick(yesCB);
        }

        void BtnNo_OnClick(ButtonAdvanced button)
        {
            HandleClick(noCB);
        }
        
        /// <summary>
        /// The callback is saved before the fields are cleared, so clearing cannot drop it.
        /// </summary>
        private void HandleClick(System.Action active)
        {
            Deactivate();

            var tempCB = active;
            yesCB = null;
            noCB = null;

            if (tempCB != null)
            {
                tempCB();
            }

            // Unsubscribing before Destroy keeps Localization from calling InitLocalization on a
            // destroyed object.
            localization.OnLanguageChanged -= InitLocalization;
            Destroy(gameObject);
        }
        
        public void Close()
        {
            // Hidden rather than destroyed, and it no longer follows language changes.
            localization.OnLanguageChanged -= InitLocalization;
            gameObject.SetActive(false);
        }
        
        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
