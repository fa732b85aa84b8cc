namespace GoogleMobileAds.Common
{
    // A plugin client to control initialization of Google Mobile Ads. The only
    // scope of operations available is configuring audio.
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
        /// <summary>
        /// Volume and mute are separate settings that apply to ad audio.
        /// </summary>
        void SetApplicationVolume(float volume);
        void SetApplicationMuted(bool muted);
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
