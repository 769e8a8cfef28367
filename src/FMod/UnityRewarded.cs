/*
 * Adapts the Unity Ads rewardedVideo placement to IRewardedAds. The constructor starts the shared
 * Unity Ads setup if it has not run yet. The ad counts as available only once Unity Ads is
 * initialized and the placement is ready.
 */
using UnityEngine.Advertisements;

namespace FMod
{
    public class UnityRewarded : IRewardedAds
    {
        private const string PlacementId = "rewardedVideo";

        public UnityRewarded()
        {
            UnityAdsConfig.TryInitialize();
        }

        public bool IsAvailable
        {
            get
            {
                if (!Advertisement.isInitialized)
                {
                    return false;
                }

                return Advertisement.IsReady(PlacementId);
            }
        }

        /// <summary>
        /// Any result other than Finished, such as Skipped or Failed, reaches the callback as
        /// false, and a null callback is ignored.
        /// </summary>
        public void Show(RewardedAdsClosedCallback onClosedCallback)
        {
            // Configure the show options and set the finished callback
            var options = new ShowOptions
            {
                resultCallback = delegate (ShowResult rs) { if (onClosedCallback != null) onClosedCallback.Invoke(rs == ShowResult.Finished); }
            };

            // Show the ad on the placement
            Advertisement.Show(PlacementId, options);
        }
    }
}
