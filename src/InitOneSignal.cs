/*
 * Starts the OneSignal SDK with the trimmed app id set in the inspector. It registers an empty
 * handler for opened notifications and shows notifications that arrive while the app is in focus
 * as system notifications.
 */
using UnityEngine;

public class InitOneSignal : MonoBehaviour
{
    [SerializeField] private string appId = string.Empty;
    // Use this for initialization
    void Start()
    {
        OneSignal.StartInit(appId.Trim())
         .HandleNotificationOpened(HandleNotificationOpened)
         .EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {

    }
}
