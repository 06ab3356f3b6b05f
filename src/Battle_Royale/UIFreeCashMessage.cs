/*
 * Popup that announces a free cash amount. ShowMessage sets the amount, keeps an optional callback
 * and shows the popup. The close button hides the popup and runs that callback once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIFreeCashMessage : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text moneyText;
        [SerializeField] private ButtonAdvanced btnClose;
        
        [Header("Localization")]
        [SerializeField] private Text TextTitle;
        [SerializeField] private Text TextTakeIt;
        private Localization localization;
        
        private Action closeCB;

        /// <summary>
        /// The popup starts hidden after subscribing. Its labels are filled only when
        /// OnLanguageChanged fires.
        /// </summary>
        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            
            btnClose.OnClick += BtnClose_OnClick;
            Deactivate();
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("gotFreeCahs");
            TextTakeIt.text = localization.Get("takeIt");
        }

        public void ShowMessage(int money, Action closeCallback = null)
        {
            moneyText.text = money.ToString();
            closeCB = closeCallback;

            Activate();
        }

        /// <summary>
        /// The callback is cleared before it runs. If the callback calls ShowMessage again, the new
        /// callback is kept instead of being wiped.
        /// </summary>
        private void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            var backup = closeCB;
            closeCB = null;

            backup?.Invoke();
        }
    }
}
