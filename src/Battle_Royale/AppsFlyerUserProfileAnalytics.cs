/*
 * Sends profile data to AppsFlyer. The profile id becomes the customer user id, and every other
 * field is stored as a string property in one dictionary. Values are converted with ToString, so
 * the payer flag reads True or False and the date uses the current culture's format.
 */
using System;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Analytics;

namespace Battle_Royale
{
    public class AppsFlyerUserProfileAnalytics : BaseObj, IUserProfileAnalytics
    {
        /// <summary>
        /// Holds the latest value for each key; setting a key again replaces its value.
        /// </summary>
        Dictionary<string, string> properties = new Dictionary<string, string>();

        public void SetupProfile(string profileId)
        {
            AppsFlyer.setCustomerUserID(profileId);
        }

        public void UpdateName(string nickname)
        {
            SetProperty("name", nickname);
        }

        public void UpdateBattleNumber(int battles)
        {
            SetProperty("battles", battles.ToString());
        }

        public void UpdateHardCurrency(int balance)
        {
            SetProperty("hard_currency", balance.ToString());
        }

        public void SetRegDate(DateTime date)
        {
            SetProperty("reg_date", date.ToString());
        }

        public void SetPayer(bool payer)
        {
            SetProperty("payer", payer.ToString());
        }

        // AppsFlyer keeps the additional data last sent: all properties go each time
        private void SetProperty(string name, string value)
        {
            properties[name] = value;
            AppsFlyer.setAdditionalData(properties);
        }
    }
}
