/*
 * Implements the Talritix service as one shared instance. Preferences go to PlayerPrefs and are
 * saved immediately. User data is stored there too, as JSON strings. The daily present is timed
 * with a Unix-seconds stamp kept under LAST_REWARD_TIME. The remaining calls pass through to
 * Application.OpenURL, BillingStore, AdMobUtils and GameAnalytics.
 */
using Billing;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace Talritix
{
    /// <summary>
    /// The Talritix service: prefs and user data in PlayerPrefs, the present timer, store links,
    /// purchases, ads through AdMobUtils and analytics through GameAnalytics.
    /// </summary>
    public class TalritixImp : Talritix
    {
        private const string lastRewardTimePref = "LAST_REWARD_TIME";

        private static TalritixImp instance;

        /// <summary>
        /// The shared instance, created and initialised on the first call.
        /// </summary>
        public static Talritix GetInstance()
        {
            // Init runs only on the call that creates the instance, so AdMob and GameAnalytics are
            // set up before the first use through GetInstance.
            if (instance == null)
            {
                instance = new TalritixImp();
                instance.Init();
            }
            return instance;
        }

        public void Init()
        {
            AdMobUtils.Initialize();
            GameAnalytics.Initialize();
        }

        public void EnableSound(AudioSource audioSource, bool enable)
        {
            audioSource.mute = !enable;
        }

        public void SavePrefData(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            // Saving after each write stores the value straight away instead of waiting for a
            // later save.
            PlayerPrefs.Save();
        }

        public void SavePrefData(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public string GetPrefStringData(string key)
        {
            // A missing key reads as an empty string here and as 0 in GetPrefIntData.
            return PlayerPrefs.GetString(key, "");
        }

        public int GetPrefIntData(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public void SaveUserData<T>(string key, T value) where T : SecureData
        {
            SavePrefData(key, JsonUtility.ToJson(value));
        }

        public T GetUserData<T>(string key) where T : SecureData
        {
            string json = GetPrefStringData(key);
            // An empty string means nothing was saved under the key, so the result is null rather
            // than a parsed object.
            return json == "" ? null : JsonUtility.FromJson<T>(json);
        }

        /// <summary>
        /// Zero when no reward was ever received; the time of the last one is kept in prefs.
        /// </summary>
        public int GetSecondsToReward()
        {
            // The stored value is the decimal Unix seconds written by NotifyRewardReceived. A
            // value that is not a number makes long.Parse throw.
            string lastRewardTime = GetPrefStringData(lastRewardTimePref);
            if (lastRewardTime == "")
            {
                return 0;
            }
            long passed = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - long.Parse(lastRewardTime);
            // Example: with a 600 s delay and 150 s passed, 450 is left. Once more than 600 s have
            // passed, Max clamps the result to 0. If the clock moves back, passed goes negative
            // and the result exceeds the delay.
            return (int)Math.Max(0, TalritixAppConfig.REWARD_DELAY_IN_SECONDS - passed);
        }

        public void NotifyRewardReceived()
        {
            SavePrefData(lastRewardTimePref, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
        }

        /// <summary>
        /// Returns 1 and restarts the timer when the reward is due; otherwise returns 0 and leaves
        /// the timer unchanged.
        /// </summary>
        public int ProcessDailyReward()
        {
            if (GetSecondsToReward() > 0)
            {
                return 0;
            }
            NotifyRewardReceived();
            return 1;
        }

        public void NavigateToStorePage()
        {
            Application.OpenURL(TalritixAppConfig.RATE_URL);
        }

        public void NavigateToFacebookPage()
        {
            Application.OpenURL(TalritixAppConfig.FB_URL);
        }

        /// <summary>
        /// The callback runs only when the store answers paid.
        /// </summary>
        public void BuyProduct(IAPRequest purchaseRequest)
        {
            int priceInCents;
            // The callback runs before the business event is sent, and it receives the price the
            // store reports in cents.
            if (BillingStore.Purchase(purchaseRequest.productId, out priceInCents))
            {
                purchaseRequest.callback();
                FireBusinessEvent(priceInCents, purchaseRequest.productId);
            }
        }

        public void RestorePurchases()
        {
            BillingStore.RestorePurchases();
        }

        public void RequestBanner()
        {
            AdMobUtils.GetInstance().RequestBanner();
        }

        public void RequestInterstitial()
        {
            AdMobUtils.GetInstance().RequestInterstitial();
        }

        public void RequestRewardedVideo()
        {
            AdMobUtils.GetInstance().RequestRewardedVideo();
        }

        public void ShowInterstitial()
        {
            AdMobUtils.GetInstance().ShowInterstitial();
        }

        public void ShowRewardedVideo(Func<Reward, int> onRewardListener)
        {
            AdMobUtils.GetInstance().ShowRewardedVideo(onRewardListener);
        }

        public void FireRoundStartEvent(string level)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, level);
        }

        public void FireRoundEndEvent(string level, int score)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, level, score);
        }

        public void FireSingleEvent(string singleEvent)
        {
            GameAnalytics.NewDesignEvent(singleEvent);
        }

        public void FireSingleEvent(string singleEvent, float eventValue)
        {
            GameAnalytics.NewDesignEvent(singleEvent, eventValue);
        }

        public void FireBusinessEvent(int amountInCents, string itemId)
        {
            // Logged in US cents under the "iap" item type, with "store" as the cart type.
            GameAnalytics.NewBusinessEvent("USD", amountInCents, "iap", itemId, "store");
        }

        public void FireErrorEvent(string errorEvent)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, errorEvent);
        }
    }
}
