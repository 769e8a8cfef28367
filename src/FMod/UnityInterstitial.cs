using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace FMod
{
    public class UnityInterstitial : IInterstitialAds
    {
        private const string PlacementId = "video";
        private bool useUnityAds = true;

        /// <summary>
        /// Reads the remote flag now, then again on every settings update, so a remote change
        /// applies without a restart.
        /// </summary>
        public UnityInterstitial()
        {
            UnityAdsConfig.TryInitialize();
            RemoteSettings_Updated();
            RemoteSettings.Updated += RemoteSettings_Updated;
        }

        /// <summary>
        /// Returns false while remotely disabled or not initialized, so IsReady is asked only after
        /// initialization.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                if (!useUnityAds)
                {
                    return false;
                }
                if (!Advertisement.isInitialized)
                {
                    return false;
                }

                return Advertisement.IsReady(PlacementId);
            }
        }

        private void RemoteSettings_Updated()
        {
            // An absent key keeps the current value, true until the remote settings say otherwise.
            useUnityAds = RemoteSettings.GetBool("useUnityAds", useUnityAds);
        }

        /// <summary>
        /// onClosedCallback may be null and runs for every ShowResult.
        /// </summary>
        public void Show(Action onClosedCallback)
        {
            // Configure the show options and set the finished callback
            var options = new ShowOptions
            {
                resultCallback = delegate (ShowResult rs) { if (onClosedCallback != null) onClosedCallback.Invoke(); }
            };

            // Show the ad on the placement
            Advertisement.Show(PlacementId, options);
        }
    }
}
