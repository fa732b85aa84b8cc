/*
 * Declares the service contract the game calls for platform features: initialization, sound
 * toggling, preference and secure user data storage, reward timing and daily rewards, store and
 * social page navigation, purchases, banner, interstitial and rewarded ads, and analytics events.
 * Only signatures are declared here, so behaviour depends entirely on the implementing class.
 */
using GoogleMobileAds.Api;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Talritix
{
    public interface Talritix
    {
        void Init();

        #region Non-premium methods.

        void EnableSound(AudioSource audioSource, bool enable);

        void SavePrefData(string key, string value);
        void SavePrefData(string key, int value);

        string GetPrefStringData(string key);
        int GetPrefIntData(string key);

        /// <summary>
        /// Both generic data calls accept only types derived from SecureData, looked up by a string
        /// key.
        /// </summary>
        void SaveUserData<T>(string key, T value) where T : SecureData;
        
        T GetUserData<T>(string key) where T : SecureData;

        #endregion

        #region Premium methods, can be overriden by porting library.

        int GetSecondsToReward();

        void NotifyRewardReceived();

        int ProcessDailyReward();

        void NavigateToStorePage();

        void NavigateToFacebookPage();

        #endregion

        #region Premium methods, using google billing api

        void BuyProduct(IAPRequest purchaseRequest);

        void RestorePurchases();
        #endregion

        #region Premium methods, for ads showing.

        void RequestBanner();

        void RequestInterstitial();

        void RequestRewardedVideo();

        void ShowInterstitial();

        /// <summary>
        /// The listener receives the granted Reward and returns an int.
        /// </summary>
        void ShowRewardedVideo(Func<Reward, int> onRewardListener);

        #endregion

        #region Premium methods, for analytics

        void FireRoundStartEvent(string level);
        void FireRoundEndEvent(string level, int score);

        void FireSingleEvent(string singleEvent);
        void FireSingleEvent(string singleEvent, float eventValue);

        void FireBusinessEvent(int amountInCents, string itemId);

        void FireErrorEvent(string errorEvent);
        #endregion
    }
}
