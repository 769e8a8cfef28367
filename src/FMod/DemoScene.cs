/*
 * Drives a demo screen for the ad and analytics wrappers. Each frame it enables the interstitial
 * and rewarded buttons only while the matching ad reports itself available. Its public methods
 * show ads, show or hide a top or bottom banner, load a scene by its serialized name, and log
 * sample standard analytics events. Ad outcomes come back through callbacks that fire the
 * serialized UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FMod
{
    public class DemoScene : MonoBehaviour
    {
        [SerializeField]
        private Button interstitialButton = default;
        [SerializeField]
        private Button rewardedButton = default;
        [Space]
        [SerializeField]
        private string appodealSceneName = string.Empty;

        [Space]
        [SerializeField]
        private UnityEvent onClosedInterstitial = new UnityEvent();
        [SerializeField]
        private UnityEvent onFinishedRewarded = new UnityEvent();
        [SerializeField]
        private UnityEvent onClosedRewared = new UnityEvent();

        public void Update()
        {
            // Polled every frame so that each button follows its ad's current availability.
            interstitialButton.interactable = InterstitialAds.IsAvailable;
            rewardedButton.interactable = RewardedAds.IsAvailable;
        }

        public void ShowInterstitial()
        {
            InterstitialAds.Show(() =>
            {
                onClosedInterstitial.Invoke();
            });
        }

        public void ShowRewarded()
        {
            RewardedAds.Show((isCompleted) =>
            {
                // A completed ad fires onFinishedRewarded, and any other outcome fires
                // onClosedRewared, so exactly one of the two runs per show.
                if (!isCompleted)
                {
                    onClosedRewared.Invoke();
                }
                else
                {
                    onFinishedRewarded.Invoke();
                }
            });
        }

        public void ShowTopBanner()
        {
            BannerAds.Show(BannerAdsPosition.Top);
        }

        public void ShowBottomBanner()
        {
            BannerAds.Show(BannerAdsPosition.Bottom);
        }

        public void HideBanner()
        {
            BannerAds.Hide();
        }

        public void LoadAppodealScene()
        {
            SceneManager.LoadScene(appodealSceneName);
        }

        public void LogStandardEvents()
        {
            // One random value from 0 to 99 feeds both calls; for example, 42 logs level "42" and
            // achievement "Achie_42".
            var value = Random.Range(0, 100).ToString();
            Analytics.LogSE_AchievedLevel(value);

            Analytics.LogSE_CompleteAchievement("Achie_" + value);

            Analytics.LogSE_CompleteTutorial(Random.value < 0.5f);

            // Integer Range excludes its upper bound, so the rating is 1 to 4 against a maximum of
            // 5.
            Analytics.LogSE_Rating(Random.Range(1, 5), 5);
        }
    }
}
