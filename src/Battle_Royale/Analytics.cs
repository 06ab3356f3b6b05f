/*
 * Gathers every analytics event and profile update in one object and repeats it to registered
 * services. Typed methods such as Purchase or Ads build a parameter dictionary under fixed keys
 * and pass it to Event. Event appends global profile parameters and hands the same dictionary to
 * each service added through AddService. Profile calls go to each object added through
 * AddUserProfileAnalytic. The two receiver lists are separate, and a call reaches only receivers
 * registered before it.
 */
namespace Battle_Royale
{
    using Assets.Battle_Royale.Scripts.Analytics;
    using Photon;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.Purchasing.MiniJSON;

    public class Analytics : BaseObj, IAnalyticsService, IUserProfileAnalytics
    {
        /// <summary>
        /// Receivers of every event and of Flush, in the order added. Duplicates are not checked,
        /// so a service added twice gets each event twice.
        /// </summary>
        List<IAnalyticsService> services = new List<IAnalyticsService>();

        /// <summary>
        /// Receivers of the profile calls only; events do not reach them unless the same object is
        /// also added as a service.
        /// </summary>
        List<IUserProfileAnalytics> _userProfileAnalytics = new List<IUserProfileAnalytics>();
        private const string PURCHASE_EVENT = "transaction";
        private const string HARD_CURRENCY_EVENT = "hard_currency";
        private const string RATE_US_EVENT = "rate_us";
        private const string ADS_EVENT = "video_ads_watch";
        private const string UPGRADE_EVENT = "upgrade_equip";
        private const string BATTLE_START_EVENT = "player_battle_start";
        private const string POP_UP_EVENT = "pop_up";
        private const string ACHIEVEMENT_EVENT = "achievement";
        private const string ITEM_MOVEMENT_EVENT = "item_movements";
        private const string PLAYER_BATTLE_FINISH_EVENT = "player_battle_finish";
        public const string BATTLE_PERFORMANCE_EVENT = "battle_performance";
        private const string PROFILE_ID_PARAM = "profile_id";
        private const string BATTLES_PARAM = "battles";
        private const string REGISTRATION_DATE_PARAM = "reg_date";
        private const string PAYER_PARAM = "payer";
        private const string SCREEN_PARAM = "screen";
        private const string PRICE_PARAM = "price";
        private const string CURRENCY_PARAM = "currency";
        private const string INAPP_PARAM = "inapp_id";
        /// <summary>
        /// The key for the change reason is "category"; MoneyChanged and ItemMovement send the item
        /// category under "type" instead.
        /// </summary>
        private const string ITEM_CHANGE_REASON_PARAM = "category";

        /// <summary>
        /// Values for the changeReason and changeType arguments; NetGame, for example, passes
        /// Reward to MoneyChanged.
        /// </summary>
        public static class ItemChangeType
        {
            public const string Reward = "reward";
            public const string InApp = "inApp";
            public const string Ads = "ads";
            public const string Buy = "buy";
            public const string Upgrade = "upgrade";
            public const string Use = "use";
        }

        public static class AdsPlacement
        {
            public const string BattleResult = "battle_result";
            public const string BattleDoubleReward = "battle_double_reward";
            public const string Shop = "shop";
            public const string CashShop = "cash_shop";
            public const string MoneyForAd = "money_for_ad";
            public const string GetRadio = "get_radio";
        }

        public static class AdsResult
        {
            public const string Watched = "watched";
            public const string Clicked = "clicked";
            public const string Canceled = "canceled";
        }

        public static class AdsType
        {
            public const string Force = "forcibly";
            public const string Reward = "reward";
        }

        public static class ItemMovementType
        {
            public const string Income = "income";
            public const string Outcome = "outcome";
        }

        public static class PopupType
        {
            public const string Offer = "offer";
        }

        public static class PopupUserAction
        {
            public const string Buy = "buy";
            public const string Close = "close";
        }

        #region IAnalyticsService

        public void Init()
        {
        }

        public void AddService(IAnalyticsService service)
        {
            services.Add(service);
        }

        public void AddUserProfileAnalytic(IUserProfileAnalytics userProfileAnalytic)
        {
            _userProfileAnalytics.Add(userProfileAnalytic);
        }

        public void Event(string eventName)
        {
            // Sends an empty dictionary so the event still carries the global parameters.
            Event(eventName, new Dictionary<string, object>());
        }

        public void Event(string eventName, string eventParam)
        {
            // A single value is sent under the key "param".
            Event(eventName, new Dictionary<string, object>() { { "param", eventParam } });
        }

        public void Event(string eventName, Dictionary<string, object> parameters)
        {
            try
            {
                // Logged before the global parameters are added, so the log shows only the
                // caller's keys.
                Debug.Log("<color=blue>ANALYTICS!</color> send event " + eventName + " params:  " + parameters.toJson());
                foreach (var t in this.GetGlobalParameters())
                {
                    // Dictionary.Add throws if the caller already used profile_id, reg_date, payer
                    // or battles; the catch then logs the error and no service receives the event.
                    // The caller's dictionary is changed in place.
                    parameters.Add(t.Key, t.Value);
                }
                // Each service receives the same dictionary object. Because the loop sits inside
                // the try, an exception from one service skips the services after it.
                services.ForEach(a => a.Event(eventName, parameters));
            }
            catch (Exception e)
            {
                Debug.LogError("exception in sending event " + e.Message);
            }
        }

        public void PlayerBattleFinish(int placeNumber, Dictionary<string, object> playerResults)
        {
            // Added outside Event's try, so a results dictionary that already holds "player_place"
            // throws to the caller.
            playerResults.Add("player_place", placeNumber);
            Event(PLAYER_BATTLE_FINISH_EVENT, playerResults);
        }

        public void Purchase(string inappId, string currency, float price, string screen)
        {
            Event(PURCHASE_EVENT, new Dictionary<string, object>
                {
                    {INAPP_PARAM, inappId},
                    {CURRENCY_PARAM, currency},
                    {PRICE_PARAM, price},
                    {SCREEN_PARAM, screen}
                }
            );
        }

        public void MoneyChanged(string changeReason, string itemCategory, string itemId, int difValue, string screen)
        {
            Event(HARD_CURRENCY_EVENT, new Dictionary<string, object>{
                {ITEM_CHANGE_REASON_PARAM, changeReason},
                {"type", itemCategory},
                {"item_id", itemId},
                {"screen", screen},
                {"value", difValue}
        });
        }

        public void RateUs(string reason, int rate)
        {
            Event(RATE_US_EVENT, new Dictionary<string, object>
            {
                {"show_reason", reason},
                {"rate_result", rate}
            });
        }

        public void Ads(string placement, string type, string result)
        {
            Event(ADS_EVENT, new Dictionary<string, object>
            {
                {"placement", placement},
                {"type", type},
                {"result", result}
            });
        }

        public void Upgrade(string itemType, Assets.Battle_Royale.Scripts.Common.Item.ItemCategory itemCategory, int levelFromUpgrade, string screen)
        {
            Event(UPGRADE_EVENT, new Dictionary<string, object>
            {
                {"item_name", itemType},
                {"item_level", levelFromUpgrade},
                {"type", itemCategory.ToString()},
                {"screen", screen},
            });
        }

        public void BattleStart()
        {
            // Unknown emodji or skin ids give a null lookup result, and the event then carries
            // "None".
            string emodjiName = Boot.Data.Game.GetEmodji(Boot.Data.Profile.emodji)?.name ?? "None";
            string heroName = Boot.Data.Game.GetSkin(Boot.Data.Profile.skin)?.name ?? "None";
            Event(BATTLE_START_EVENT, new Dictionary<string, object>
            {
                {"emotion_name", emodjiName},
                {"hero_name", heroName},
                {"control_set", Settings.Inst.Controller.Int},
                {"quality_set", Settings.Inst.Quality.Int}
            });
        }

        public void Popup(string showReason, string type, string windowId, string userAction)
        {
            Event(POP_UP_EVENT, new Dictionary<string, object>
            {
                {"show_reason", showReason},
                {"type", type},
                {"name", windowId},
                {"action", userAction},
            });
        }

        public void Achievement(AchievementType type, string achievementName)
        {
            Event(ACHIEVEMENT_EVENT, new Dictionary<string, object>
            {
                {"type", type.ToString()},
                {"name", achievementName}
            });
        }

        public void ItemMovement(string changeType, Assets.Battle_Royale.Scripts.Common.Item.ItemCategory category, string itemId, PurchaseType purchaseType, float currencyValue, string movementType, int itemCount)
        {
            var itemName = new StringBuilder();
            // For example, changeType "buy" and itemId "7" give "buy/" + the category name + "/7",
            // so the id alone tells reason, category and item.
            itemName.Append(changeType).Append("/").Append(category.ToString()).Append("/").Append(itemId);
            Event(ITEM_MOVEMENT_EVENT, new Dictionary<string, object>
            {
                {ITEM_CHANGE_REASON_PARAM, changeType},
                {"type", category.ToString()},
                {"item_id", itemName.ToString()},
                {CURRENCY_PARAM, GetCurrencyType(purchaseType)},
                {"value", currencyValue},
                {"action", movementType},
                {"item_count", itemCount}
            });
        }

        public void Flush()
        {
            // Only the services are flushed; profile receivers are not.
            for (var i = 0; i < services.Count; i++)
                services[i].Flush();
        }

        #endregion

        #region IProfileAnalytics

        public void SetupProfile(string profileId)
        {
            // Each profile method repeats the call on every registered profile receiver in order.
            _userProfileAnalytics.ForEach(a => a.SetupProfile(profileId));
        }

        public void UpdateName(string nickname)
        {
            _userProfileAnalytics.ForEach(a => a.UpdateName(nickname));
        }

        public void UpdateBattleNumber(int battles)
        {
            _userProfileAnalytics.ForEach(a => a.UpdateBattleNumber(battles));
        }

        public void UpdateHardCurrency(int balance)
        {
            _userProfileAnalytics.ForEach(a => a.UpdateHardCurrency(balance));
        }

        public void SetRegDate(DateTime date)
        {
            _userProfileAnalytics.ForEach(a => a.SetRegDate(date));
        }

        public void SetPayer(bool payer)
        {
            _userProfileAnalytics.ForEach(a => a.SetPayer(payer));
        }

        #endregion

        private Dictionary<string, object> GetGlobalParameters()
        {
            // Built anew for each event, so the values reflect the profile at the moment of
            // sending.
            var json = new Dictionary<string, object>();
            json.Add(PROFILE_ID_PARAM, Boot.PlayFabClient.PlayFabClientId);
            json.Add(REGISTRATION_DATE_PARAM, Boot.PlayFabClient.PlayFabClientRegistrationDate.ToString());
            json.Add(PAYER_PARAM, Boot.Data.Profile.payer);
            json.Add(BATTLES_PARAM, Boot.Data.Profile.battles);
            return json;
        }

        private string GetCurrencyType(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.ADS:
                    return "ads";
                case PurchaseType.IAP:
                    return "inapp";
                case PurchaseType.InGameCurrency:
                    return "hard";
                case PurchaseType.Promo:
                    return "promo";
                case PurchaseType.Social:
                    return "social";
            }
            // Any PurchaseType value not listed above is reported as "none".
            return "none";
        }
    }
}
