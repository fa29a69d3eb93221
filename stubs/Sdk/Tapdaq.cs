// Stand-in for the Tapdaq ads SDK; no network. InitWithConsent keeps the consent and loads the
// config; a Load* makes that placement ready; Show* of a ready placement raises AdDidDisplay, then
// (for a rewarded video) RewardVideoValidated with a valid reward, then AdClosed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public enum TDStatus
    {
        FALSE, TRUE
    }

    public class TDAdEvent
    {
        public TDAdEvent(string adType, string tag)
        {
            this.adType = adType;
            this.tag = tag;
        }

        public string adType { get; }

        public string tag { get; }

        public bool IsVideoEvent() => adType == "VIDEO";

        public bool IsInterstitialEvent() => adType == "INTERSTITIAL";
    }

    public class TDAdError
    {
    }

    public class TDVideoReward
    {
        public bool RewardValid;
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdError> TapdaqConfigFailedToLoad;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDVideoReward> RewardVideoValidated;
        public static event Action<TDAdEvent> AdClosed;
        public static event Action<TDAdEvent> AdDidDisplay;

        internal static void ConfigLoaded() => TapdaqConfigLoaded?.Invoke();

        internal static void Available(TDAdEvent e) => AdAvailable?.Invoke(e);

        internal static void Validated(TDVideoReward reward) => RewardVideoValidated?.Invoke(reward);

        internal static void Closed(TDAdEvent e) => AdClosed?.Invoke(e);

        internal static void Displayed(TDAdEvent e) => AdDidDisplay?.Invoke(e);

        internal static void Reset()
        {
            TapdaqConfigLoaded = null;
            TapdaqConfigFailedToLoad = null;
            AdAvailable = null;
            RewardVideoValidated = null;
            AdClosed = null;
            AdDidDisplay = null;
        }
    }

    public static class AdManager
    {
        private static readonly HashSet<string> ready = new HashSet<string>();
        private static bool initialised;

        public static void InitWithConsent(TDStatus gdpr, TDStatus ccpa, TDStatus coppa)
        {
            initialised = true;
            ready.Clear();
            Debug.Log($"Tapdaq: initialised (GDPR {gdpr}, CCPA {ccpa}, COPPA {coppa})");
            // The config loads at once here and TapdaqConfigFailedToLoad is never raised, unlike
            // Tapdaq, which loads it over the network.
            TDCallbacks.ConfigLoaded();
        }

        public static bool IsInitialised() => initialised;

        public static void OnApplicationPause(bool paused)
        {
            Debug.Log("Tapdaq: application " + (paused ? "paused" : "resumed"));
        }

        public static bool IsRewardedVideoReady(string tag) => ready.Contains("REWARD_AD/" + tag);

        public static bool IsInterstitialReady(string tag) => ready.Contains("INTERSTITIAL/" + tag);

        public static bool IsVideoReady(string tag) => ready.Contains("VIDEO/" + tag);

        public static void LoadRewardedVideo(string tag) => Load("REWARD_AD", tag);

        public static void LoadInterstitial(string tag) => Load("INTERSTITIAL", tag);

        public static void LoadVideo(string tag) => Load("VIDEO", tag);

        /// <summary>
        /// hashedUserId is ignored here.
        /// </summary>
        public static void ShowRewardVideo(string tag, string hashedUserId) => Show("REWARD_AD", tag);

        public static void ShowInterstitial(string tag) => Show("INTERSTITIAL", tag);

        public static void ShowVideo(string tag) => Show("VIDEO", tag);

        private static void Load(string adType, string tag)
        {
            // A placement becomes ready at once with no network, unlike Tapdaq. Loading before
            // init, or reloading a placement that is already ready, raises nothing.
            if (initialised && ready.Add(adType + "/" + tag))
            {
                TDCallbacks.Available(new TDAdEvent(adType, tag));
            }
        }

        private static void Show(string adType, string tag)
        {
            if (!ready.Remove(adType + "/" + tag))
            {
                return;
            }

            TDAdEvent e = new TDAdEvent(adType, tag);
            Debug.Log($"Tapdaq: showing {adType} {tag}");
            TDCallbacks.Displayed(e);
            if (adType == "REWARD_AD")
            {
                // The reward is always valid here, whereas Tapdaq can report it invalid.
                TDCallbacks.Validated(new TDVideoReward { RewardValid = true });
            }

            TDCallbacks.Closed(e);
        }

        internal static void Reset()
        {
            initialised = false;
            ready.Clear();
            TDCallbacks.Reset();
        }
    }
}
