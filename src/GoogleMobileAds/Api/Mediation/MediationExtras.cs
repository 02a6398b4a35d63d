using GoogleMobileAds.Api.Mediation;
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation {

    /// <summary>
    /// Add OEM mediation extras for a specific OEM adapter by extending this class. At mimimum, extending
    /// classes must provide the names of both the Android and iOS mediation extras builder classnames.
    /// Extending classes have access to the Extras dictionary in order to support any of the extras.
    ///
    /// Example usage for OEM test builds:
    ///
    /// var networkExtrasAdmobFluf = new AdmobTestBuildExtras();
    /// networkExtrasAdmobFluf.TestExtra1 = "Test value 1";
    /// networkExtrasAdmobFluf.TestExtra2 = "Test value 2";
    ///
    /// var request = new AdRequest.Builder().AddNetworkExtras(networkExtrasAdmobFluf).Build();
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Only subclasses can assign this, so it stays null until one does.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }

        /// <summary>
        /// Each subclass returns the native builder class names its adapter uses on Android and
        /// iOS.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
