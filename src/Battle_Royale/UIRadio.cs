/*
 * Shows a yes/no radio prompt whose buttons are exposed for other code to wire; the panel itself
 * only sets localized texts. OnSpawn subscribes to language changes but does not call
 * InitLocalization, so the texts are set on a language change or when InitLocalization is called
 * from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIRadio : BaseUI
    {
        [SerializeField] ButtonAdvanced btnYes;
        [SerializeField] ButtonAdvanced btnNo;

        #region Localization

        [Header("Localization"), SerializeField]
        private Text headerText;

        [SerializeField]
        private Text btnYesText;

        [SerializeField]
        private Text btnNoText;

        [SerializeField]
        private Text watchVideoLabel;

        private Localization localization;

        #endregion Localization

        public ButtonAdvanced BtnYes { get { return btnYes; } }

        public ButtonAdvanced BtnNo { get { return btnNo; } }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        public void InitLocalization()
        {
            headerText.text = localization.Get("radioHeaderEnough");
            btnYesText.text = localization.Get("yes");
            btnNoText.text = localization.Get("no");
            watchVideoLabel.text = localization.Get("watch_video_radio_label");
        }
    }
}
