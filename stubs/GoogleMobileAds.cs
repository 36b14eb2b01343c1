// Plain stand-in for the Google Mobile Ads (AdMob) service: no network. An ad is loaded as soon as
// LoadAd is called; an interstitial that is shown is closed by the viewer at once. Each showing or
// hiding prints one line.
using System;

namespace GoogleMobileAds.Api {
	public enum AdSize { SmartBanner }
	public enum AdPosition { Bottom }

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		public bool isShown;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {}
		public void LoadAd(AdRequest request) { Show(); }

		public void Show() {
			isShown = true;
			Console.WriteLine("[ads] banner shown");
		}

		public void Hide() {
			isShown = false;
			Console.WriteLine("[ads] banner hidden");
		}
	}

	public class InterstitialAd {
		private bool loaded;
		public event EventHandler AdClosed;
		public InterstitialAd(string adUnitId) {}
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Destroy() { loaded = false; AdClosed = null; }

		public void Show() {
			loaded = false;
			Console.WriteLine("[ads] interstitial shown and closed");
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
