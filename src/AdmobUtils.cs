/*
 * Shows a bottom banner ad and a full-screen interstitial ad, both kept in static fields so every
 * caller shares one banner, one interstitial and one play counter. The first banner request
 * creates and loads the banner, and later requests only re-show it. The interstitial is shown only
 * once it has loaded; otherwise a fresh one is requested. Closing a shown interstitial resets the
 * counter and loads the next one.
 */
using UnityEngine;
using GoogleMobileAds.Api;

[System.Serializable]
public class AdmobUtils {
	public static InterstitialAd interstitial;
	public static BannerView bannerView=null;

	public static int playCount;

	public AdmobUtils ()
	{

	}

	public static void showAdmobBanner(){
		if(bannerView==null){
			_showAdmobBanner();
		}else{
			bannerView.Show();
		}
	}

	public static void destroyBanner(){
		if(bannerView!=null){
			bannerView.Hide();
		}
	}

	private static void _showAdmobBanner(){		
		// Create a smart banner at the bottom of the screen.
		bannerView = new BannerView("ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(request);
	}

	public static void showInterstitialByPlayCount ()
	{
		// Calls one to four raise playCount from 0 to 4, so the fifth call tries to show. If no ad
		// is ready, the counter stays at 4 and every later call tries again.
		if(playCount>=4){
			try{
				showInterstitial();
			}catch{
			}
		}else{
			playCount++;
		}
	}

	public static void showInterstitial()
	{
		if (interstitial == null) {
			loadInterstitial();
		} else {
			if(interstitial.IsLoaded()){
				interstitial.Show();
			}else{
				loadInterstitial();
			}
		}
	}

	public static bool isInterstitialLoaded(){
		return interstitial != null && interstitial.IsLoaded();
	}

	public static void loadInterstitial()
	{
		if(interstitial!=null){
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_UNIT_ID");
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
		// The close handler is attached to each new instance, because the previous instance is
		// destroyed on reload.
		interstitial.AdClosed+= HandleAdClosed;
	}

	public static void HandleAdClosed (object sender, System.EventArgs args)
	{
		playCount = 0;
		loadInterstitial();
	}

}
