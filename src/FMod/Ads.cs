/*
 * Static wrappers show interstitial, rewarded and banner ads, each behind a provider created by
 * its TryInit. A flag in PlayerPrefs switches interstitials and banners off, while rewarded ads
 * ignore it. Interstitial and rewarded Show do nothing until TryInit has run, and then no callback
 * is made. ShowQuick differs by type: it calls back at once when no interstitial can be shown, but
 * calls back for a rewarded ad only after it completes.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace FMod
{
    public delegate void RewardedAdsClosedCallback(bool isCompleted);

    public interface IInterstitialAds
    {
        bool IsAvailable { get; }
        void Show(Action onClosedCallback);
    }

    public interface IRewardedAds
    {
        bool IsAvailable { get; }
        void Show(RewardedAdsClosedCallback onClosedCallback);
    }

    public static class Ads
    {
        /// <summary>
        /// True until ads are removed by purchase; kept in PlayerPrefs so the purchase lasts.
        /// </summary>
        public static bool EnableInterAndBanner
        {
            // Defaults to 1 when the key is absent, so ads stay on until something sets the flag
            // to false.
            get { return PlayerPrefs.GetInt("EnableInterAndBanner", 1) == 1; }
            set { PlayerPrefs.SetInt("EnableInterAndBanner", value ? 1 : 0); }
        }
    }

    public static class InterstitialAds
    {
        private static IInterstitialAds _ads;

        public static void TryInit()
        {
            if (_ads == null)
            {
                _ads = new UnityInterstitial();
            }
        }

        public static bool IsAvailable
        {
            // Checks the purchase flag first, so removed ads report unavailable even when the
            // provider has one ready.
            get { return Ads.EnableInterAndBanner && _ads != null && _ads.IsAvailable; }
        }

        public static void Show(Action onClosed)
        {
            // When unavailable, nothing is shown and onClosed is never called; use ShowQuick when
            // the caller must always get the callback.
            if (IsAvailable)
            {
                _ads.Show(onClosed);
            }
        }

        /// <summary>
        /// Shows an ad when one is available and calls back when it closes; otherwise calls back
        /// at once.
        /// </summary>
        public static void ShowQuick(Action callback)
        {
            if (IsAvailable)
            {
                Show(callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }
    }

    public static class RewardedAds
    {
        private static IRewardedAds _ads;

        /// <summary>
        /// Raised with the completed flag whenever a rewarded ad closes.
        /// </summary>
        public static event RewardedAdsClosedCallback OnClosedAds;

        public static void TryInit()
        {
            if (_ads == null)
            {
                _ads = new UnityRewarded();
            }
        }

        public static bool IsAvailable
        {
            get { return _ads != null && _ads.IsAvailable; }
        }

        public static void Show(RewardedAdsClosedCallback onClosed)
        {
            // Only the provider's existence is checked here, not its availability, and without
            // TryInit the callback never runs.
            if (_ads == null)
            {
                return;
            }
            // The caller's callback runs before the OnClosedAds subscribers, and both get the same
            // completed flag.
            _ads.Show(isCompleted =>
            {
                if (onClosed != null)
                {
                    onClosed(isCompleted);
                }
                if (OnClosedAds != null)
                {
                    OnClosedAds(isCompleted);
                }
            });
        }

        /// <summary>
        /// Calls back only when the ad was watched to the end.
        /// </summary>
        public static void ShowQuick(Action callback)
        {
            Show(isCompleted =>
            {
                // A skipped ad calls nothing here, though OnClosedAds is still raised with false.
                if (isCompleted && callback != null)
                {
                    callback();
                }
            });
        }
    }

    public enum BannerAdsPosition
    {
        Top,
        Bottom
    }

    public static class BannerAds
    {
        private const string PlacementId = "banner";

        public static void TryInit()
        {
            UnityAdsConfig.TryInitialize();
        }

        /// <summary>
        /// Shows the banner only while ads are not removed.
        /// </summary>
        public static void Show(BannerAdsPosition position)
        {
            if (!Ads.EnableInterAndBanner)
            {
                return;
            }
            TryInit();
            // Top maps to top-center and Bottom to bottom-center; the position is set before the
            // banner is shown.
            Advertisement.Banner.SetPosition(position == BannerAdsPosition.Top ? BannerPosition.TOP_CENTER : BannerPosition.BOTTOM_CENTER);
            Advertisement.Banner.Show(PlacementId);
        }

        public static void Hide()
        {
            // Hiding ignores the ads flag, so a banner shown before ads were removed can still be
            // taken down.
            Advertisement.Banner.Hide();
        }
    }
}
