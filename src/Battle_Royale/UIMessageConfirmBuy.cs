/*
 * Yes/no confirmation dialog that shows a caption and a price. ShowQuestion stores both callbacks
 * and opens the dialog. Either button hides it, clears both callbacks and then runs the chosen
 * one, so a callback can open a new question without losing its own. Escape hides it through Close
 * and runs neither callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageConfirmBuy : BaseUI
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text priceText;
        
        [SerializeField]
        private ButtonAdvanced btnYes;
        [SerializeField]
        private ButtonAdvanced btnNo;

        private Action yesCB;
        private Action noCB;

        [Header("Localization")]
        [SerializeField] private Text yes;
        [SerializeField] private Text no;
        private Localization localization;
        
        public void InitLocalization()
        {
            yes.text = localization.Get("yes");
            no.text = localization.Get("no");
        }

        /// <summary>
        /// Subscribes to language changes but does not call InitLocalization itself, so the yes/no
        /// labels are set on the next OnLanguageChanged.
        /// </summary>
        protected override void OnSpawn()
        {
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            Deactivate();
            
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        public void ShowQuestion(string caption, int price, Action yesCallback, Action noCallback)
        {
            title.text = caption;
            priceText.text = price.ToString();
            yesCB = yesCallback;
            noCB = noCallback;
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            var backup = yesCB;
            yesCB = null;
            noCB = null;

            backup?.Invoke();
        }

        private void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            var backup = noCB;
            yesCB = null;
            noCB = null;

            backup?.Invoke();
        }

        /// <summary>
        /// Deactivates the GameObject directly instead of calling Deactivate, and leaves yesCB and
        /// noCB stored.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            if ( Input.GetKeyUp(KeyCode.Escape) )
            {
                Close();
            }
        }
    }
}
