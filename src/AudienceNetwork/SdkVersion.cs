using System;

namespace AudienceNetwork
{
    /// <summary>
    /// Class exposing the SDK version.
    /// </summary>
    public class SdkVersion
    {
        /// <summary>
        /// Get a string representing the current SDK build (e.g.: <c>4.10.2</c>).
        /// </summary>
        /// <returns>String containing the SDK build.</returns>
        public static string Build
        {
            get
            {
                // Returned as a literal, so the reported build changes only when this line is
                // edited.
                return "4.99.3";
            }
        }
    }
}
