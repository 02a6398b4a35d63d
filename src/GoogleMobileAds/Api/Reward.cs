using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data for a granted reward; Amount is a double, so fractional amounts are kept.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// The type of the reward.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The amount of the reward.
        /// </summary>
        public double Amount { get; set; }
    }
}
