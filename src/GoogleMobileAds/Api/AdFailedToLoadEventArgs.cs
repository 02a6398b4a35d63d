using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data for a failed ad load; it carries only the error text.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string Message { get; set; }
    }
}
