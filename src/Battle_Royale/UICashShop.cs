/*
 * Cash shop screen with a sale button that plays a rewarded ad and, when the ad is rewarded,
 * replaces the offer panel with the after-sale panel. The button locks on click to block repeat
 * taps, and it unlocks after three seconds or when the screen is enabled again. The ad's second
 * callback does nothing, so the offer panel stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UICashShop : BaseUI
    {
        [Header("Localization")]
        [SerializeField] private Text adsAlert;
        
        [SerializeField] private GameObject _adsPanel;
        [SerializeField] private ButtonAdvanced _saleBtn;
        [SerializeField] private Text _saleBtnText;
        [SerializeField] private GameObject _panel;
        [SerializeField] private GameObject _panelAfterSale;

        private Localization localization;

        private void OnEnable()
        {
            // Unity stops coroutines when their object is deactivated. Without this reset, closing
            // the shop during the three-second wait would leave the button disabled on the next
            // opening.
            _saleBtn.interactable = true;
        }
        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            _saleBtn.OnClick += (ButtonAdvanced) =>
            {
                _saleBtn.interactable = false;
                StartCoroutine(waitAndEnableButton());
                Boot.AdsManager.ShowRewarded("cash_shop", ()=>
                {
                    _panel.SetActive(false);
                    _panelAfterSale.SetActive(true);
                },()=>{});
            };
        }

        IEnumerator waitAndEnableButton()
        {
            yield return new WaitForSeconds(3);
            _saleBtn.interactable = true;
        }
        
        public void InitLocalization()
        {
            
            adsAlert.text = localization.Get("adsOffAlert");
            _saleBtnText.text = localization.Get("shop_sale_get");
        }
    }
}
