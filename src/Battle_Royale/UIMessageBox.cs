/*
 * Reusable modal dialog with two modes. ShowQuestion shows yes and no buttons, and ShowMessage
 * shows only a close button. Each mode stores its callbacks and clears the others. Any button
 * hides the box, clears all three callbacks, and then invokes the one saved for that button.
 * Escape only deactivates the GameObject. The box starts deactivated after spawn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBox : BaseUI
    {
        //==========
        // FIELDS
        //==========

        [SerializeField] Text title;
        [SerializeField] Text message;
        [SerializeField] ButtonAdvanced btnYes;
        [SerializeField] ButtonAdvanced btnNo;
        [SerializeField] ButtonAdvanced btnClose;

        [Header("Localization")]
        [SerializeField] Text btnYesText;
        [SerializeField] Text btnNoText;

        Localization localization;

        /// <summary>
        /// Only the callbacks of the mode last shown are non-null.
        /// </summary>
        System.Action yesCB;
        System.Action noCB;
        System.Action closeCB;

        //==========
        // INITS
        //==========

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            btnClose.OnClick += BtnClose_OnClick;
            Deactivate();
        }

        public void InitLocalization()
        {
            // Runs on each language change.
            btnYesText.text = localization.Get("yes");
            btnNoText.text = localization.Get("no");
        }

        public void ShowQuestion(string caption, string msg, System.Action yesCallback, System.Action noCallback = null)
        {
            title.text = caption;
            message.text = msg;

            yesCB = yesCallback;
            noCB = noCallback;
            // Clearing closeCB here stops a close callback left from an earlier message from
            // firing on this question.
            closeCB = null;

            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            btnClose.gameObject.SetActive(false);

            Activate();
        }

        public void ShowMessage(string caption, string msg, System.Action closeCallback)
        {
            title.text = caption;
            message.text = msg;

            yesCB = null;
            noCB = null;
            closeCB = closeCallback;

            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);

            Activate();
        }

        void BtnYes_OnClick(ButtonAdvanced button)
        {
            // The callback is copied and all fields are cleared before invoking it. That way the
            // callback can open a new dialog without its fresh callbacks being wiped afterwards.
            Deactivate();

            var tempCB = yesCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (tempCB != null)
                tempCB();
        }

        void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();

            // Same order as the yes handler. A null noCallback just closes the box.
            var tempCB = noCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (tempCB != null)
                tempCB();
        }

        void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();

            var tempCB = closeCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (tempCB != null)
                tempCB();
        }

        /// <summary>
        /// Hides the GameObject directly instead of calling Deactivate, and leaves the stored
        /// callbacks in place.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Update only runs while the box is active, so Escape closes only an open box.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
