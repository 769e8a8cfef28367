/*
 * Every event goes through LogEvent, which sends it to Facebook app events or, before the SDK is
 * initialized, queues it in a shared list. FlushFacebookCache replays that list and belongs after
 * initialization; if it is called earlier, the events are queued again. The other methods only
 * build event names and parameter dictionaries.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace FMod
{
    /// <summary>
    /// Sends every event to Facebook's app events. Events logged before Facebook is initialized are
    /// kept and sent by FlushFacebookCache.
    /// </summary>
    public static class Analytics
    {
        private class CachedEvent
        {
            public string Name;
            public float Value;
            public Dictionary<string, object> Parameters;
        }

        private static readonly List<CachedEvent> _facebookCache = new List<CachedEvent>();

        public static void LogEvent(string name, float value, Dictionary<string, object> parameters = null)
        {
            if (!FB.IsInitialized)
            {
                // The parameters dictionary is stored by reference, so changes the caller makes
                // before the flush are what gets sent.
                _facebookCache.Add(new CachedEvent { Name = name, Value = value, Parameters = parameters });
                return;
            }
            FB.LogAppEvent(name, value, parameters);
        }

        public static void FlushFacebookCache()
        {
            // Copy and clear first: LogEvent re-adds events while Facebook is still uninitialized,
            // and adding to the list being enumerated would throw.
            var cached = new List<CachedEvent>(_facebookCache);
            _facebookCache.Clear();
            foreach (var e in cached)
            {
                LogEvent(e.Name, e.Value, e.Parameters);
            }
        }

        public static void SetScreen(string screenName, string screenClass)
        {
            LogEvent("Screen_" + screenName, 1, new Dictionary<string, object> { { "screen_class", screenClass } });
        }

        public static void ClearScreen(string screenClass)
        {
            LogEvent("ClearScreen_" + screenClass, 1);
        }

        public static void LogSE_AchievedLevel(string level)
        {
            LogEvent("fb_mobile_level_achieved", 1, new Dictionary<string, object> { { "fb_level", level } });
        }

        public static void LogSE_CompleteAchievement(string description)
        {
            LogEvent("fb_mobile_achievement_unlocked", 1, new Dictionary<string, object> { { "fb_description", description } });
        }

        public static void LogSE_CompleteTutorial(bool success)
        {
            LogEvent("fb_mobile_tutorial_completion", 1, new Dictionary<string, object> { { "fb_success", success ? 1 : 0 } });
        }

        public static void LogSE_Rating(int rating, int max)
        {
            // The rating goes in as the event value and the scale as a parameter: a rating of 4
            // out of 5 logs value 4 with fb_max_rating_value 5.
            LogEvent("fb_mobile_rate", rating, new Dictionary<string, object> { { "fb_max_rating_value", max } });
        }
    }
}
