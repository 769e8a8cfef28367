// Stand-in for the Simple Android Notifications plug-in, the device's notifications (plain
// stand-in): scheduling and clearing print what they do.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { AppIcon }

    public static class NotificationManager
    {
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.AppIcon)
        {
            Console.WriteLine("notification: " + delay + " " + title + ": " + message);
            return ++lastId;
        }

        public static void CancelAll() { Console.WriteLine("notifications cleared"); }
    }
}
