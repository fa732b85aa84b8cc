/*
 * Holds constants for the ad and store setup: a reward delay in seconds, social and store links,
 * the banner position, in-app product ids, and the AdMob app and ad unit ids that AdMobUtils
 * reads.
 */
using GoogleMobileAds.Api;

public static class TalritixAppConfig
{
    public const int REWARD_DELAY_IN_SECONDS = 7200;
    public const string FB_URL = "https://fb.me/examplegamestudio";
    public static readonly string RATE_URL = "market://details?id=com.example.colorcage";
    public const AdPosition BANNER_POSITION = AdPosition.Bottom;

    // Supported IAP types
    public const string IAP_CONSUMABLE = "android_consumable_id";
    public const string IAP_NO_ADS = "android_nonconsumable_id";
    
    // ADS
    public const string APP_ID = "YOUR_ADMOB_APP_ID";
    public const string INTERSTITIAL_PLACEMENT = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public const string REWARDED_PLACEMENT = "YOUR_REWARDED_AD_UNIT_ID";
    public const string BANNER_PLACEMENT = "YOUR_BANNER_AD_UNIT_ID";
}
