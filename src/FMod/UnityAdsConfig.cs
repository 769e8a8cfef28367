using UnityEngine;
using UnityEngine.Advertisements;

namespace FMod
{
    public static class UnityAdsConfig
    {
        public const string GameIdIos = "YOUR_IOS_GAME_ID";
        public const string GameIdAndroid = "YOUR_ANDROID_GAME_ID";

        public static string CurrentGameId
        {
            get
            {
#if UNITY_ANDROID
                return GameIdAndroid;
#elif UNITY_IPHONE
                return GameIdIos;
#else
                return string.Empty;
#endif
            }
        }

        public static void TryInitialize()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(CurrentGameId);
            }
        }
    }
}
