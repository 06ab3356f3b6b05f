/*
 * Win panel shown at the end of a match, with the reward, kills and rating points. It lets the
 * player leave or watch a rewarded ad to multiply the reward. Show activates the panel and starts
 * a three-second wait during which the under button is ignored; the leave button is never gated.
 * Both exits call Boot.UIRoot.LeaveGame only when the main state is Game.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIVictory : BaseUI
    {
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Text textReward;
        [SerializeField]
        private Text textMulti;
        [SerializeField]
        private ButtonAdvanced btnUnder;
        [SerializeField]
        private ButtonAdvanced btnDouble;
        [SerializeField]
        private ButtonAdvanced btnLeave;
        [SerializeField]
        private Text ratingPoints;
        [SerializeField]
        private Text killsCounts;
        
        [Header("Localization")]
        [SerializeField] private Text TextTitle;
        [SerializeField] private Text TextCollect;
        [SerializeField] private Text addRatingTxt;
        [SerializeField] private Text killRatingTxt;
        private Localization localization;

        private int currentReward;
        /// <summary>
        /// CountCloseFreeze sets this to false at each Show and to true three seconds later. Until
        /// then, BtnUnder_OnClick does nothing.
        /// </summary>
        private bool canClose = false;
        
        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            
            container.gameObject.SetActive(false);
            btnUnder.OnClick += BtnUnder_OnClick;
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick += BtnLeave_OnClick;
            gameObject.SetActive(false);
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("youWin");
            TextCollect.text = localization.Get("collect");
            addRatingTxt.text = localization.Get("youGetPoints");
            killRatingTxt.text = localization.Get("youKilled");
        }

        /// <summary>
        /// Hides only the container, not the panel's GameObject, unlike BtnLeave_OnClick.
        /// </summary>
        private void BtnUnder_OnClick(ButtonAdvanced button)
        {
            if(!canClose)
                return;
            
            container.gameObject.SetActive(false);
            
            Debug.Log($"{Boot.UIRoot.GetMainState} BtnUnder_OnClick");
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }

        private void BtnLeave_OnClick(ButtonAdvanced button)
        {
            gameObject.SetActive(false);
            container.gameObject.SetActive(false);
            
            Debug.Log(Boot.UIRoot.GetMainState);
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }
        
        /// <summary>
        /// Stores the reward for the ad bonus. The double button appears only if an ad is ready at
        /// this moment, and its state is not checked again afterwards.
        /// </summary>
        public void Show(int reward,int kills, int points)
        {
            gameObject.SetActive(true);
            container.gameObject.SetActive(true);

            currentReward = reward;
            textReward.text = currentReward.ToString();
            textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier;
            killsCounts.text = kills.ToString();
            ratingPoints.text = "+" + points.ToString();
            btnDouble.gameObject.SetActive(Boot.AdsManager.IsReady());
            btnLeave.gameObject.SetActive(true);
            StartCoroutine(CountCloseFreeze());
        }

        private void BtnDouble_OnClick(ButtonAdvanced button)
        {
            Boot.AdsManager.ShowRewarded(Analytics.AdsPlacement.BattleDoubleReward, () =>
            {
                var btnLeaveRect = btnLeave.gameObject.GetComponent<RectTransform>();
                
                // Only the difference is added and logged: with a reward of 100 and a multiplier
                // of 2, bonusReward is 200, 100 is added, and the label shows 200.
                var bonusReward = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Analytics.MoneyChanged(Analytics.ItemChangeType.Ads,"battle","reward/battle_double_reward", bonusReward-currentReward,Boot.UIRoot.GetMenuState.ToString());
                Boot.Data.AddMoney(bonusReward-currentReward);
                
                textReward.text = bonusReward.ToString();
                btnDouble.gameObject.SetActive(false);
                btnLeave.gameObject.SetActive(true);

                // Re-anchors the leave button to the upper-right quadrant of its parent and sets
                // its world x position to 0, keeping y and z.
                btnLeaveRect.anchorMin = new Vector2(0.5f, 0.5f);
                btnLeaveRect.anchorMax = new Vector2(1f, 1f);
                btnLeaveRect.position = new Vector3(0.0f, btnLeaveRect.position.y, btnLeaveRect.position.z);
            }, () => { });
        }

        /// <summary>
        /// Each Show starts a new copy of this coroutine. Copies from repeated Shows overlap, and
        /// the earliest to finish sets canClose to true.
        /// </summary>
        System.Collections.IEnumerator CountCloseFreeze()
        {
            canClose = false;
            yield return new WaitForSeconds(3.0f);
            canClose = true;
        }
    }
}
