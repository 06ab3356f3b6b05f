/*
 * Shows Unity Ads videos on two placements, one forced and one rewarded, and reports each outcome
 * to analytics. RequestVideo initializes the SDK. The forced check also fails when the profile has
 * ads turned off. Both show methods go through Show, whose result callback logs the result,
 * requests again and then calls back.
 */
using System;
using Battle_Royale;
using UnityEngine.Advertisements;

namespace Assets.Battle_Royale.Scripts.Ad
{
	using Analytics = global::Battle_Royale.Analytics;

	public class AdsManager : IAdsManager
	{
		private const string GameId = "GAME_ID_PLACEHOLDER";
		private const string ForcePlacement = "video";
		private const string RewardedPlacement = "rewardedVideo";

		public void RequestVideo()
		{
			Advertisement.Initialize(GameId);
		}

		public bool IsReady()
		{
			return Advertisement.IsReady(RewardedPlacement);
		}

		public bool IsForceReady()
		{
			return !Boot.Data.Profile.adsOff && Advertisement.IsReady(ForcePlacement);
		}

		public void ShowForce(string placement, Action done)
		{
			// The same action is both the success and the failure callback, so done runs whether
			// or not the video finished.
			Show(ForcePlacement, placement, Analytics.AdsType.Force, done, done);
		}

		public void ShowRewarded(string placement, Action onReward, Action onFail)
		{
			Show(RewardedPlacement, placement, Analytics.AdsType.Reward, onReward, onFail);
		}

		private void Show(string adPlacement, string placement, string type, Action onWatched, Action onFail)
		{
			Advertisement.Show(adPlacement, new ShowOptions { resultCallback = result =>
			{
				// Only Finished counts as watched; skipped or failed results go to onFail.
				bool watched = result == ShowResult.Finished;
				Boot.Analytics.Ads(placement, type, watched ? Analytics.AdsResult.Watched : Analytics.AdsResult.Canceled);
				RequestVideo();
				if (watched)
					onWatched?.Invoke();
				else
					onFail?.Invoke();
			}});
		}
	}
}
