/*
 * Profile properties sent to an analytics backend: profile id, nickname, battle count, hard
 * currency balance, registration date and payer flag.
 */
using System;

namespace Assets.Battle_Royale.Scripts.Analytics
{
    public interface IUserProfileAnalytics
    {
        void SetupProfile(string profileId);
        void UpdateName(string nickname);
        void UpdateBattleNumber(int battles);
        void UpdateHardCurrency(int balance);
        void SetRegDate(DateTime date);
        void SetPayer(bool payer);
    }
}
