// Stand-in for Unity Ads, an ad service (plain stand-in): nothing is fetched or shown. Show prints
// the placement and pauses the application as a full-screen ad does; on the next frame it reports a
// finished ad (skipped after the host's `skipad`) and resumes. Banner calls print what they do.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public enum BannerPosition { TOP_CENTER, BOTTOM_CENTER }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) { isInitialized = true; }

        public static bool IsReady(string placementId) { return isInitialized; }

        static bool skipNext;

        /// <summary>The next ad is closed before its end and reports Skipped.</summary>
        public static void SkipNextAd() { skipNext = true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("ad: " + placementId);
            var result = skipNext ? ShowResult.Skipped : ShowResult.Finished;
            skipNext = false;
            Engine.Broadcast("OnApplicationPause", true);
            Engine.OnNextFrame(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
                Engine.Broadcast("OnApplicationPause", false);
            });
        }

        public static class Banner
        {
            static BannerPosition position = BannerPosition.BOTTOM_CENTER;
            public static void SetPosition(BannerPosition bannerPosition) { position = bannerPosition; }
            public static void Show(string placementId) { Console.WriteLine("ad: banner " + placementId + " " + position); }
            public static void Hide() { Console.WriteLine("ad: banner hidden"); }
        }
    }
}
