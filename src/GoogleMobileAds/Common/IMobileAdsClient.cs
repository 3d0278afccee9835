namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific implementations provide these SDK-wide settings, shared by all ad formats.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initializes the mobile ads SDK with specified appId
        void Initialize(string appId);

        // Set application volume from [0..1]
        void SetApplicationVolume(float volume);

        // Mute the application by passing true, or unmute by passing false
        void SetApplicationMuted(bool muted);

        // Set whether app should pause on application pause
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
