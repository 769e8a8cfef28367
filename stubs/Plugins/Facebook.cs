// Stand-in for the Facebook SDK, a sign-in and social service (plain stand-in): Init succeeds at
// once, ShareLink prints the link and reports a result that is neither cancelled nor failed, and
// app events are printed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { bool Cancelled { get; } string Error { get; } }
    public interface IShareResult : IResult { }

    class ShareResult : IShareResult { public bool Cancelled { get { return false; } } public string Error { get { return null; } } }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("facebook: share " + contentURL);
            if (callback != null) callback(new ShareResult());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("facebook: event " + logEvent + " " + (valueToSum.HasValue ? valueToSum.Value.ToString("0.##", CultureInfo.InvariantCulture) : string.Empty));
        }
    }
}
