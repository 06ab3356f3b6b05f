/*
 * Describes one daily reward and grants it. Get adds radios or money to the player data and
 * reports the change to analytics. It then moves the profile's daily progress to the next reward,
 * sets the next collection time and asks for a save. The day index wraps to 0 once it reaches the
 * number of configured rewards. The time is stored as seconds since the Unix epoch, one day after
 * now.
 */
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets.Battle_Royale.Scripts.Common.Item;

namespace Battle_Royale
{
    [Serializable]
    public class DailyReward
    {
        public enum RewardType
        {
            Radios,
            Money
        }

        public RewardType type;
        public ObscuredInt value;
        public ObscuredInt day;
        private readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private DateTime _timeCollect;

        public void Get()
        {
            if (type == RewardType.Radios)
            {
                Boot.Data.AddRadios(value);
                Boot.Analytics.ItemMovement("reward", ItemCategory.Radio, "", PurchaseType.None, 0f, "income", value);
            }
            else if (type == RewardType.Money)
            {
                Boot.Analytics.MoneyChanged("reward", "daily", "reward/daily_reward", value,
                    Boot.UIRoot.GetMenuState.ToString());
                Boot.Data.AddMoney(value);
            }

            // Example: with 7 configured rewards and a saved day of 6, nextReward is 7, which is
            // not below the count, so the stored day becomes 0.
            var nextReward = Boot.Data.Profile.daily.day + 1;
            Debug.Log($"nextReward {nextReward} ## {Boot.Data.Game.dailyRewards.Count}");
            var dataReward = new DailyData
            {
                day = nextReward >= Boot.Data.Game.dailyRewards.Count ? 0 : nextReward
            };
            TimeSpan t = (DateTime.Now + TimeSpan.FromDays(1)) - Epoch;

            // Invariant culture keeps the decimal separator the same whatever the device locale
            // is, so the string reads back consistently.
            dataReward.time = t.TotalSeconds.ToString(CultureInfo.InvariantCulture);
            Boot.Data.Profile.daily = dataReward;
            Boot.Data.Profile.SaveRequest();
        }
    }
}
