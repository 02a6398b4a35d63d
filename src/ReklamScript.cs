/*
 * Initializes Google Mobile Ads, optionally shows a smart banner at the bottom, and keeps one
 * interstitial loaded. hazirInterstitial turns true when a load finishes and false when a new load
 * starts, and closing a shown ad starts the next load. GameManager calls ReklamGosterInterstitial
 * on a timer: it shows the ad when one is ready and otherwise asks for one.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class ReklamScript : MonoBehaviour {

	public string AppID = "YOUR_ADMOB_APP_ID";
	public string BannerID = "YOUR_BANNER_AD_UNIT_ID";
	public string InterstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public bool IsReklamBanner;
	public bool IsReklamInterstitial;
	InterstitialAd interstitial;
	bool hazirInterstitial = false;

	void Awake ()
	{
		MobileAds.Initialize (AppID);
	}
	
	void Start ()
	{
		if (IsReklamInterstitial)
		{
            // The interstitial is created only when IsReklamInterstitial is set.
            // ReklamYukleInterstitial checks the same flag, so a call to show with the flag off
            // never reaches the null object.
            interstitial = new InterstitialAd(InterstitialID);
            // The handlers are attached before the first load, so the loaded callback cannot be
            // missed.
            interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
            interstitial.OnAdClosed += Interstitial_OnAdClosed;
        }
		ReklamYukleBanner ();
		ReklamYukleInterstitial ();
	}

	public void ReklamGosterInterstitial ()
	{
		if (hazirInterstitial == true) 
		{
			interstitial.Show();
		}
		else
		{
			ReklamYukleInterstitial();
		}
	}

	//////Banner yukle
	void ReklamYukleBanner ()
	{
		if (IsReklamBanner) 
		{
			BannerView bannerView = new BannerView (BannerID, AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest request = new AdRequest.Builder ().Build ();
			bannerView.LoadAd (request);

		}
	}

	//////Interstitial Yukle
	void ReklamYukleInterstitial()
	{
		if (IsReklamInterstitial) 
		{
			hazirInterstitial = false;
			AdRequest request = new AdRequest.Builder ().Build ();
			interstitial.LoadAd (request); 
		}
	}
    //////Intersstitial Yeniden Yukle eventHandler;
    private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        ReklamYukleInterstitial();
    }
    private void Interstitial_OnAdLoaded(object sender, System.EventArgs e)
    {
        if (interstitial.IsLoaded())
        {
            hazirInterstitial = true;
        }
    }
}
