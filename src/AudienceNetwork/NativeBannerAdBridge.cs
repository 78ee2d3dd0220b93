namespace AudienceNetwork
{
    using UnityEngine;

    /// <summary>
    /// Thin platform abstraction layer to interface with the Audience Network native platform bindings.
    /// </summary>
    internal class NativeBannerAdBridge : NativeAdBridge
    {
        public static NativeAdBridge Instance;

        /// <summary>
        /// Runs once, before Instance is first read, so Instance is always set by the time a caller
        /// uses it.
        /// </summary>
        static NativeBannerAdBridge()
        {
            NativeBannerAdBridge.Instance = NativeBannerAdBridge.createInstance();
        }

        private static NativeAdBridge createInstance()
        {
            // Only Android gets the Android bridge; every other platform gets the base one.
            if (Application.platform == RuntimePlatform.Android)
            {
                return new NativeAdBridgeAndroid();
            }
            return new NativeAdBridge();
        }
    }
}
