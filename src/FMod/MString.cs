using System;
using UnityEngine;

namespace FMod
{
    /// <summary>
    /// Serializable so the per-platform strings show in the Inspector.
    /// </summary>
    [Serializable]
    public class MString
    {
        [SerializeField]
        private string iOS;

        [SerializeField]
        private string android;

        [SerializeField]
        private string defaultValue = string.Empty;

        /// <summary>
        /// The value of the platform built for; other platforms take defaultValue.
        /// </summary>
        public static implicit operator string(MString ms)
        {
#if UNITY_ANDROID
            return ms.android;
#elif UNITY_IOS
            return ms.iOS;
#else
            return ms.defaultValue;
#endif
        }

        /// <summary>
        /// Trims in place. Each field must be non-null, or Trim throws.
        /// </summary>
        public void TrimAllValues()
        {
            iOS = iOS.Trim();
            android = android.Trim();
            defaultValue = defaultValue.Trim();
        }
    }
}
