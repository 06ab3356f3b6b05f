/*
 * Defeat panel. Show fills in the reward, place and kill count, and shows the double-reward button
 * only when there is a reward and an ad is ready. A finished rewarded ad adds the extra money and
 * updates the shown reward. Leaving hides the panel and, only in the Game main state, asks the UI
 * root to leave the game. The title texts are refreshed through the localization's language-change
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIDefeat : BaseUI
    {
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Text textReward;
        [SerializeField]
        private Text textMulti;
        [SerializeField]
        private Text textPlace;
        [SerializeField]
        private Text killsCounts;
        [SerializeField]
        private ButtonAdvanced btnDouble;
        [SerializeField]
        private ButtonAdvanced btnLeave;

        [Header("Localization")]
        [SerializeField] private Text TextTitle;
        [SerializeField] private Text TextCollect;
        [SerializeField] private Text placeTxt;
        [SerializeField] private Text killRatingTxt;
        private Localization localization;

        private int currentReward;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            container.gameObject.SetActive(false);
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick += BtnLeave_OnClick;
            // The panel starts hidden; Show reactivates both this object and the container.
            gameObject.SetActive(false);
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("youLose");
            TextCollect.text = localization.Get("collect");
            placeTxt.text = localization.Get("yourPlace");
            killRatingTxt.text = localization.Get("youKilled");
        }

        public void Show(int reward, int kills, int place)
        {
            gameObject.SetActive(true);
            container.gameObject.SetActive(true);

            // currentReward is kept for the double-reward callback, which pays only the difference
            // above it.
            currentReward = reward;
            textReward.text = currentReward.ToString();
            // The multiplier is shown with an x prefix, e.g. adRewardMultiplier 2 gives "x2".
            textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier;
            textPlace.text = "#" + place;
            killsCounts.text = kills.ToString();
            btnDouble.gameObject.SetActive(reward > 0 && Boot.AdsManager.IsReady());
        }

        private void BtnLeave_OnClick(ButtonAdvanced button)
        {
            gameObject.SetActive(false);
            container.gameObject.SetActive(false);

            // In any main state other than Game the panel only hides and the game is not left.
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }

        private void BtnDouble_OnClick(ButtonAdvanced button)
        {
            // The first callback pays the bonus; the second does nothing, so the panel stays as it
            // was.
            Boot.AdsManager.ShowRewarded(Analytics.AdsPlacement.BattleDoubleReward, () =>
            {
                // With reward 50 and multiplier 2, bonusReward is 100; only the difference of 50
                // is logged and added, and the shown reward becomes 100.
                var bonusReward = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Analytics.MoneyChanged(Analytics.ItemChangeType.Ads, "battle", "reward/battle_double_reward", bonusReward - currentReward, Boot.UIRoot.GetMenuState.ToString());
                Boot.Data.AddMoney(bonusReward - currentReward);

                textReward.text = bonusReward.ToString();
                // Hiding the button prevents a second payout on the same panel until Show runs
                // again.
                btnDouble.gameObject.SetActive(false);
            }, () => { });
        }
    }
}
