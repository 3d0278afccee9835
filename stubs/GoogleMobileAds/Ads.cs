// Stand-in for the Google Mobile Ads SDK, the ad service: banners load nothing; an interstitial is
// loaded by LoadAd, and Show raises OnAdClosed at once, as when the viewer closes it.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdSize
	{
		public static AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (loaded)
			{
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
