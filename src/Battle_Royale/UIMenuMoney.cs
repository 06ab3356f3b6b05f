/*
 * Money panel that shows the profile balance and redraws it whenever Boot.Data raises
 * OnMoneyChanged. The ads button shows a rewarded ad. On reward it shows the free-cash message,
 * and once that message's callback runs, it animates the displayed balance counting up. The money
 * is added and the analytics event logged only after the count-up ends. It also exposes the two
 * shop buttons for other UI code.
 */
using Battle_Royale;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Кол-во денег игрока и кнопка добавки денег.
    /// </summary>
    public class UIMenuMoney : BaseUI
    {
        //==========
        
        [SerializeField] Text textMoney;
        [SerializeField] ButtonAdvanced adsButton;
        [SerializeField] ButtonAdvanced adsOff;
        [SerializeField] ButtonAdvanced _buttonOpenShop;
        [SerializeField] ButtonAdvanced _btnShop;
        
        [Header("Localization")]
        [SerializeField] Text FreeCashText;

        Localization localization;
        
        public ButtonAdvanced ButtonOpenShop
        {
            get { return _buttonOpenShop; }
        }
        
        public ButtonAdvanced ButtonShop
        {
            get { return _btnShop; }
        }
        
        //==========

        StringFast str = new StringFast(32);

        protected override void OnSpawn()
        {
            UpdateMoney();
            // The balance is drawn once immediately and then again on every money change.
            Boot.Data.OnMoneyChanged += UpdateMoney;
            adsButton.OnClick += OnRewardedAdButtonClick;

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            bool isOpen = PlayerPrefs.HasKey("OPEN_RACE");
        }

        public void InitLocalization()
        {
            FreeCashText.text = localization.Get("freeCash");
        }
        
        public void DisableAdsOff()
        {
            adsOff.gameObject.SetActive(false);
        }

        private void UpdateMoney()
        {
            // Draws the stored balance, so it overwrites any partial count-up value when it runs.
            textMoney.text = str.S(Boot.Data.Profile.money).ToString();
        }

        private void OnRewardedAdButtonClick(ButtonAdvanced btn)
        {
            // Only the first callback does anything. The second one passed is empty.
            Boot.AdsManager.ShowRewarded("money_for_ad", () =>
            {
                int reward = Boot.Data.Game.adRewardMoney;

                Boot.UIRoot.MessageFreeCash.ShowMessage(reward, () =>
                {
                    // The coroutine runs on Boot.Instance rather than on this panel, so disabling
                    // this panel does not stop the count-up.
                    Boot.Instance.StartCoroutine(RewardRoutine(reward, 1, 0.08f));
                });
            },
            () =>
            {
            });
        }

        /// <summary>
        /// Counts the display up from the current balance without changing it. For example, reward
        /// 50 with step 1 and 0.08 s per tick takes 50 ticks, about 4 s, and only then calls
        /// AddMoney.
        /// </summary>
        private IEnumerator RewardRoutine(int reward, int step, float timeStep)
        {
            int temp = 0;
            int money = Boot.Data.Profile.money;
            while (temp < reward)
            {
                temp += step;
                textMoney.text = str.S(money + temp).ToString();
                yield return new WaitForSeconds(timeStep);
            }

            Boot.Analytics.MoneyChanged("ads", "viewAds", "reward/ads_views", reward, Boot.UIRoot.GetMenuState.ToString());
            Boot.Data.AddMoney(reward);
        }
    }
}
