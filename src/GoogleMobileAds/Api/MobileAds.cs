using System;
using System.Reflection;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    // The singleton that lets the user set parameters that will affect all of
    // the app's ad requests.
    public class MobileAds
    {
        /// <summary>
        /// Built once on the first use of MobileAds and shared by every call after.
        /// </summary>
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        // Initialize the Google Mobile Ads SDK.
        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }
        
        // Get the IMobileAdsClient in a platform agnostic way.
        private static IMobileAdsClient GetMobileAdsClient()
        {
            // Looked up by name at runtime. If the type is missing, the null result makes the
            // static setup throw.
            Type googleMobileAdsClientFactory = Type.GetType(
                "GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");

            MethodInfo method = googleMobileAdsClientFactory.GetMethod(
                "MobileAdsInstance",
                BindingFlags.Public | BindingFlags.Static);

            // A static method, so no target and no arguments are passed.
            return (IMobileAdsClient)method.Invoke(null, null);
        }
    }
}
