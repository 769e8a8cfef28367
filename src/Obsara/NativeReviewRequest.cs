namespace Obsara
{
    public static class NativeReviewRequest
    {
        /// <summary>
        /// Asks the platform's native review prompt and answers whether it could. Only iOS has
        /// one, so elsewhere the answer is false and the caller falls back to its own form.
        /// </summary>
        public static bool RequestReview()
        {
#if UNITY_IOS
            return UnityEngine.iOS.Device.RequestStoreReview();
#else
            return false;
#endif
        }
    }
}
