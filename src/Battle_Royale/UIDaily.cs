/*
 * Daily reward popup that tracks the profile's day index and its next-claim time, stored as a
 * string of seconds since the Unix epoch. ShowOnStart opens the popup once the current time passes
 * that value. Opening it runs Init, which marks each day as past, current or upcoming and enables
 * collect only after the claim time. Collecting calls Get on the current day's reward and closes
 * the popup; the background closes it without collecting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using UnityEngine.Assertions;

namespace Battle_Royale
{
    public class UIDaily : BaseUI
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _description;
        [SerializeField] private List<UIDailyDay> _days;
        [SerializeField] private ButtonAdvanced _btnCollect;
        [SerializeField] private Text _btnCollectTxt;
        [SerializeField] private ButtonAdvanced _bgClose;

        private Localization _localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();
            _localization = Boot.Localization;
            _localization.OnLanguageChanged += OnUpdateLocalization;
            // The day is read at click time, so the reward claimed matches the profile's day index
            // when the player taps.
            _btnCollect.OnClick += delegate { GetDailyBonus(Boot.Data.Profile.daily.day); };
            _bgClose.OnClick += delegate { SetEnabled(false); };
        }

        protected override void OnShow()
        {
            base.OnShow();
            Init();
        }

        public bool ShowOnStart()
        {
            // Current time is taken as seconds since the Unix epoch and compared with the stored
            // claim time, which is parsed with the invariant culture.
            double now = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            double profileDailyTime = System.Convert.ToDouble(Boot.Data.Profile.daily.time, CultureInfo.InvariantCulture);
            // A strict comparison: when now equals the stored time, the popup does not open,
            // although Init would enable collect.
            if (now > profileDailyTime)
            {
                SetEnabled(true);
                return true;
            }

            return false;
        }

        private void Init()
        {
            SetDay(Boot.Data.Profile.daily.day);
            double now = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            double profileDailyTime = System.Convert.ToDouble(Boot.Data.Profile.daily.time, CultureInfo.InvariantCulture);
            if (now < profileDailyTime)
            {
                _btnCollect.interactable = false;
            }
            else
            {
                _btnCollect.interactable = true;
            }
        }

        private void SetDay(int day)
        {
            List<DailyReward> _dailyRewards = Boot.Data.Game.dailyRewards;
            // Reads the reward list by day index, so `dailyRewards` needs at least as many entries
            // as `_days`. Reward values are truncated to int for display. With day 2, days 0 and 1
            // are past, day 2 is current and later days are upcoming.
            for (int i = 0; i < _days.Count; i++)
            {
                _days[i].SetDescription((int)_dailyRewards[i].value);
                if (i < day)
                {
                    _days[i].SetBefore();
                }
                else if (i == day)
                {
                    _days[i].SetNow();
                }
                else if (i > day)
                {
                    _days[i].SetAfter();
                }
            }
        }

        /// <summary>
        /// Only calls Get and closes the popup; any change to the profile's day or claim time must
        /// come from Get.
        /// </summary>
        private void GetDailyBonus(int day)
        {
            Boot.Data.Game.dailyRewards[day].Get();
            SetEnabled(false);
        }

        private void OnUpdateLocalization()
        {
            _title.text = _localization.Get("daily_title");
            _description.text = _localization.Get("daile_description");
            _btnCollectTxt.text = _localization.Get("collect");
        }
    }
}
