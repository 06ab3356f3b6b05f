/*
 * Ad operations the game calls: initializing, readiness checks, and showing forced or rewarded
 * videos with callbacks.
 */
using System;

namespace Assets.Battle_Royale.Scripts.Ad
{
    public interface IAdsManager
    {
        void RequestVideo();
        bool IsReady();
        bool IsForceReady();
        void ShowForce(string placement, Action done);
        void ShowRewarded(string placement, Action onReward, Action onFail);
    }
}
