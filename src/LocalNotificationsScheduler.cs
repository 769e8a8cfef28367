/*
 * Builds the notifications the manager requests when the app loses focus. If the game reports
 * positive income over the first delay, it queues a collect message quoting that income and a
 * later reminder. Otherwise it queues a short reminder to assign a transport. Texts and delays
 * come from the inspector, and every delay counts from the moment of scheduling.
 */
using System;
using UnityEngine;

public class LocalNotificationsScheduler : MonoBehaviour
{
    [Header("Texts")]
    [SerializeField] private string title = "Auto Cruise";
    /// <summary>
    /// {0} is replaced by the coin amount formatted with BigNumberString.ToBigNumberString.
    /// </summary>
    [SerializeField] private string firstCollectCoinsPrompt = "You have made {0} Coins in the last 12 hours. Collect it now!";
    [SerializeField] private string secondCollectCoinsPrompt = "Your Transport business is booming! Come back to help it grow even further.";
    [SerializeField] private string noCoinsPrompt = "Your crew is currently empty. Please assign a transport to generate income while you're away!";
    [Header("Delay")]
    [SerializeField] private float firstCollectCoinsDelayInHours = 12f;
    [SerializeField] private float secondCollectCoinsDelayInHours = 24f;
    [SerializeField] private float noCoinsDelayInHours = 0.25f;

    public void Start()
    {
        // Subscribes in Start because the manager sets Instance in Awake; OnDestroy unsubscribes,
        // since the manager outlives the scene.
        LocalNotificationsManager.Instance.OnRequestNotification += Instance_OnRequestNotification;
    }

    private void OnDestroy()
    {
        LocalNotificationsManager.Instance.OnRequestNotification -= Instance_OnRequestNotification;
    }

    private void Instance_OnRequestNotification()
    {
        // Income is measured over the same window as the first message's delay, because both use
        // firstCollectCoinsDelayInHours.
        double offlineCoins = GetOfflineCoins(firstCollectCoinsDelayInHours);
        // Zero or negative income counts as none, so only the no-coins message is queued. Positive
        // income queues two messages, at 12 and 24 hours by default.
        if (offlineCoins > 0)
        {
            LocalNotificationsManager.Instance.AddScheduledNotification(GetFirstCollectNotification(offlineCoins));
            LocalNotificationsManager.Instance.AddScheduledNotification(GetSecondCollectNotification());
        }
        else
        {
            LocalNotificationsManager.Instance.AddScheduledNotification(GetNoCoinsNotification());
        }
    }

    private LocalNotificationsManager.Notification GetFirstCollectNotification(double offlineCoins)
    {
        return new LocalNotificationsManager.Notification
        {
            content = string.Format(firstCollectCoinsPrompt, BigNumberString.ToBigNumberString(offlineCoins)),
            title = title,
            delay = TimeSpan.FromHours(firstCollectCoinsDelayInHours)
        };
    }

    private LocalNotificationsManager.Notification GetSecondCollectNotification()
    {
        return new LocalNotificationsManager.Notification
        {
            content = secondCollectCoinsPrompt,
            title = title,
            delay = TimeSpan.FromHours(secondCollectCoinsDelayInHours)
        };
    }

    private LocalNotificationsManager.Notification GetNoCoinsNotification()
    {
        return new LocalNotificationsManager.Notification
        {
            content = noCoinsPrompt,
            title = title,
            delay = TimeSpan.FromHours(noCoinsDelayInHours)
        };
    }

    private double GetOfflineCoins(float delayInHours)
    {
        // Converts hours to whole seconds before asking for income. For example, 12 hours gives
        // 43200 and 0.25 hours gives 900; the int cast drops any fraction of a second.
        return GameController.Instance.GetInComeValue((int)(delayInHours * 60 * 60));
    }
}
