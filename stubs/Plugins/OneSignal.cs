// Stand-in for the OneSignal SDK, a push service (plain stand-in): starting it prints the app id;
// no notification ever arrives.
using System;

public class OSNotificationOpenedResult { }

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public class UnityBuilder
    {
        internal string appId;
        internal NotificationOpened opened;
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) { opened = inNotificationOpenedDelegate; return this; }
        public void EndInit() { Console.WriteLine("onesignal: " + appId); }
    }

    public static UnityBuilder StartInit(string appID) { return new UnityBuilder { appId = appID }; }
}
