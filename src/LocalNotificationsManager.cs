/*
 * Keeps a single instance across scenes that cancels pending Android local notifications at
 * startup and whenever the app regains focus. When focus is lost it empties its list and raises
 * OnRequestNotification, so subscribers can add entries through AddScheduledNotification. It then
 * passes each entry to the Android notification plugin with that entry's delay.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class LocalNotificationsManager : MonoBehaviour
{
    public static LocalNotificationsManager Instance { get; private set; }

    public delegate void NotificationScheduler();
    public event NotificationScheduler OnRequestNotification;

    public List<Notification> scheduledNotifications = new List<Notification>();

    /// <summary>
    /// One pending message. Its delay is counted from the moment ScheduleAllNotifications runs.
    /// </summary>
    public struct Notification
    {
        public string title;
        public string content;
        public TimeSpan delay;
    }

    /// <summary>
    /// A second copy destroys itself and returns before requesting permission or clearing, so only
    /// the first instance stays and survives scene loads.
    /// </summary>
    public void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        RequestUserPermission();
        ClearAllNotifications();
    }

    /// <summary>
    /// Regaining focus cancels everything pending, and losing focus rebuilds and sends the list.
    /// Notifications are therefore only pending while the app is out of focus.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            ClearAllNotifications();
        }
        else
        {
            // Clearing first means each loss of focus schedules only what subscribers add during
            // this call, not entries left from earlier losses.
            scheduledNotifications.Clear();
            OnRequestNotification?.Invoke();
            ScheduleAllNotifications();
        }
    }

    public void AddScheduledNotification(Notification notification)
    {
        scheduledNotifications.Add(notification);
    }

    private void RequestUserPermission()
    {
        RequestAndroidUserPermission();
    }

    private void RequestIosUserPermission()
    {
    }

    private void RequestAndroidUserPermission()
    {
    }

    private void ClearAllNotifications()
    {
        ClearAllAndroidNotification();
    }
    private void ClearAllIosNotifications()
    {
    }

    private void ClearAllAndroidNotification()
    {

        NotificationManager.CancelAll();

    }

    private void ScheduleAllNotifications()
    {
        foreach (Notification notification in scheduledNotifications)
        {
            ScheduleNotification(notification);
        }
    }

    private void ScheduleNotification(Notification notification)
    {
        ScheduleAndroidNotification(notification);
    }

    private void ScheduleIosNotification(Notification notification)
    {
    }

    private void ScheduleAndroidNotification(Notification notification)
    {
        // Sends the notification after its delay, with a fixed blue accent colour (0, 0.6, 1) and
        // the app icon.
        NotificationManager.SendWithAppIcon(notification.delay,
                                                            notification.title,
                                                            notification.content, new Color(0, 0.6f, 1),
                                                            NotificationIcon.AppIcon);
    }

}
