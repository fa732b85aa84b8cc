/*
 * Wraps the Google Mobile Ads SDK in one shared object that loads and shows a banner, an
 * interstitial and a rewarded video. Initialize must run once before GetInstance, which throws
 * until then. The interstitial and rewarded ads request a fresh ad whenever one is closed or fails
 * to load, so callers only check the IsLoaded methods and call Show. A listener passed to
 * ShowRewardedVideo receives the reward event.
 */
using Talritix;
using GoogleMobileAds.Api;
using System;

public class AdMobUtils
{
    private static AdMobUtils instance;

    BannerView bannerView;

    InterstitialAd interstitial;
    private RewardBasedVideoAd rewardedVideoAd;

    private Func<Reward, int> rewardListener;

    /// <summary>
    /// Private, so Initialize is the only way to build the instance; the banner is created here but
    /// loads nothing until RequestBanner.
    /// </summary>
    private AdMobUtils()
    {
        MobileAds.Initialize(TalritixAppConfig.APP_ID);

        bannerView = new BannerView(TalritixAppConfig.BANNER_PLACEMENT,
            AdSize.Banner, TalritixAppConfig.BANNER_POSITION);

        rewardedVideoAd = RewardBasedVideoAd.Instance;

        rewardedVideoAd.OnAdClosed += new EventHandler<EventArgs>(OnRewardedVideoClosed);
        rewardedVideoAd.OnAdRewarded += new EventHandler<Reward>(OnReward);
        // A failed load requests a new ad right away.
        rewardedVideoAd.OnAdFailedToLoad += (s, e) => {
            RequestRewardedVideo();
        };
    }

    public static void Initialize()
    {
        if (instance == null) {
            instance = new AdMobUtils();
        }
    }

    public static AdMobUtils GetInstance()
    {
        if (instance == null) {
            throw new NullReferenceException("AdMob was not being initialized");
        }
        return instance;
    }

    public void RequestBanner()
    {
        bannerView.LoadAd(ConstructAdRequest());
    }

    /// <summary>
    /// Destroys the previous interstitial before replacing it, and hooks the handlers again because
    /// they belong to the object that was just built.
    /// </summary>
    public void RequestInterstitial()
    {
        if (interstitial != null) {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(TalritixAppConfig.INTERSTITIAL_PLACEMENT);

        interstitial.OnAdClosed += new EventHandler<EventArgs>(OnInterstitialClosed);

        interstitial.OnAdFailedToLoad += (s, e) => {
            RequestInterstitial();
        };

        interstitial.LoadAd(ConstructAdRequest());
    }

    public void RequestRewardedVideo()
    {
        // Clears the listener, so a reward from the next ad reaches only a listener set by a later
        // ShowRewardedVideo call.
        rewardListener = null;
        rewardedVideoAd.LoadAd(ConstructAdRequest(), 
            TalritixAppConfig.REWARDED_PLACEMENT);
    }

    public bool IsInterstitialLoaded()
    {
        return interstitial != null ? interstitial.IsLoaded() : false;
    }

    public bool IsRewardedLoaded()
    {
        return rewardedVideoAd.IsLoaded();
    }

    public bool ShowInterstitial()
    {
        if (interstitial.IsLoaded()) {
            interstitial.Show();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The listener is stored even when no ad is loaded and false is returned; it stays set until
    /// the next RequestRewardedVideo, which the close and load-failure handlers call, and OnReward
    /// ignores its int result.
    /// </summary>
    public bool ShowRewardedVideo(Func <Reward, int> rewardListener)
    {
        this.rewardListener = rewardListener;
        if (rewardedVideoAd.IsLoaded()) {
            rewardedVideoAd.Show();
            return true;
        }
        return false;
    }

    private void OnInterstitialClosed(object sender, EventArgs e)
    {
        RequestInterstitial();
    }

    private void OnRewardedVideoClosed(object sender, EventArgs eventArgs)
    {
        RequestRewardedVideo();
    }

    private void OnReward(object sender, Reward reward)
    {
        if(rewardListener != null) {
            rewardListener(reward);
        }
    }

    private AdRequest ConstructAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
}
