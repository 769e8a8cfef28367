/*
 * Starts the Facebook SDK on Awake unless it is already initialized, and flushes the Analytics
 * Facebook cache once initialization completes.
 */
using Facebook.Unity;
using UnityEngine;

namespace FMod
{
    public class FacebookInit : MonoBehaviour
    {
        public void Awake()
        {
            if (!FB.IsInitialized)
            {
                FB.Init(OnFBInitialized);
            }
        }

        private void OnFBInitialized()
        {
            Debug.Log("Fb inited");
            Analytics.FlushFacebookCache();
        }
    }
}
