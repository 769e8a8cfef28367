/*
 * Sends one Analytics event per LogEvent call, using the serialized event name, a value that
 * defaults to 1, and no parameters.
 */
using UnityEngine;

namespace FMod
{
    public class AnalyticsLogger : MonoBehaviour
    {
        [SerializeField]
        private string eventName;
        [SerializeField]
        private float valueToSum = 1;

        public void LogEvent()
        {
            Analytics.LogEvent(eventName, valueToSum, null);
        }
    }
}
