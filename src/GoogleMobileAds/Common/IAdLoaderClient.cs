using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Summary of events supported by an ad loader client.
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Failures come through this event. The only success event is for custom native template
        /// ads.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
