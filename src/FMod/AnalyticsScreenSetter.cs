using UnityEngine;

namespace FMod
{
    public class AnalyticsScreenSetter : MonoBehaviour
    {
        [SerializeField]
        private string screenName;
        [SerializeField]
        private bool clearScreenOnDisable;
        [SerializeField]
        private string screenClass = "AppRoot";

        /// <summary>
        /// Set on every enable. OnDisable clears by screenClass, not by screenName, when
        /// clearScreenOnDisable is set.
        /// </summary>
        public void OnEnable()
        {
            Analytics.SetScreen(screenName, screenClass);
        }

        public void OnDisable()
        {
            if (clearScreenOnDisable)
            {
                Analytics.ClearScreen(screenClass);
            }
        }
    }
}
