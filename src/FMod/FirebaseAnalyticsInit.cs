/*
 * Sets a static flag once, on the first Awake across all instances.
 */
using UnityEngine;

namespace FMod
{
    public class FirebaseAnalyticsInit : MonoBehaviour
    {
        private static bool inited = false;

        void Awake()
        {
            if (!inited)
            {
                inited = true;
            }
        }
    }
}
