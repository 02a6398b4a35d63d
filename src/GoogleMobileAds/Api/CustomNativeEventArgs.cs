using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data that hands the loaded custom native template ad to handlers.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The native ad.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
