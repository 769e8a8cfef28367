// Stand-in for Unity Ads, an ad service (plain stand-in): nothing is fetched or shown. Show prints
// the placement and reports a finished ad on the next frame; banner calls print what they do.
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

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("ad: " + placementId);
            Engine.OnNextFrame(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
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
