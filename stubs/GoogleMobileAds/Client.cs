// Stand-in for the ad plugin's platform client, which needs the ad service: MobileAds finds the
// factory by name in Assembly-CSharp; the client writes one line to the engine stand-in's log.
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}

namespace GoogleMobileAds
{
    public class GoogleMobileAdsClientFactory : IMobileAdsClient
    {
        public static IMobileAdsClient MobileAdsInstance() => new GoogleMobileAdsClientFactory();

        public void Initialize(string appId) => Debug.Log("ad: initialized for app " + appId);
    }
}
