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

        public static implicit operator string(MString ms)
        {
            return ms.android;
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
