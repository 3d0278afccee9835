/*
 * Ad loader contract: LoadAd takes a request, and results arrive through the failure or
 * custom-template events.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // AdLoader client interface.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
