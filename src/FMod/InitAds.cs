/*
 * On Awake, tries to initialize each ad type whose serialized toggle is set, in the order
 * interstitial, rewarded, banner. By default interstitial and rewarded are initialized and banner
 * is skipped.
 */
using UnityEngine;

namespace FMod
{
    public class InitAds : MonoBehaviour
    {
        [SerializeField]
        private bool initBanner = false;
        [SerializeField]
        private bool initInterstitial = true;
        [SerializeField]
        private bool initRewarded = true;

        public void Awake()
        {
            if (initInterstitial)
            {
                InterstitialAds.TryInit();
            }
            if (initRewarded)
            {
                RewardedAds.TryInit();
            }
            if (initBanner)
            {
                BannerAds.TryInit();
            }
        }
    }
}
