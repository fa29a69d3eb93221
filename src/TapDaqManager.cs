/*
 * Wraps the Tapdaq ad SDK: consent-aware initialization, availability checks that also request
 * loads of missing ads, and display of rewarded videos and video interstitials. OnCreate only
 * subscribes to SDK callbacks, so Initialize must be called separately to start the SDK; the
 * config-loaded callback then preloads all three ad kinds. A displayed ad mutes master volume,
 * closing it restores volume, and closing a video or interstitial restarts the interstitial
 * cooldown. A rewarded video's result reaches its caller through a one-shot callback.
 */
using System;
using UnityEngine;
using Tapdaq;

namespace NordeTix
{
	public class TapDaqManager : Logic.JuicyManager<TapDaqManager>
	{
		private const string TAG = "TapDaqManager";

		[SerializeField]
		private float interstitialCooldownInSeconds = 90f;
		[SerializeField]
		private string rewardedVideoID = "rewarded-video";
		[SerializeField]
		private string videoInterstitialID = "video-interstitial";
		
		private Action<bool> onRewardedVideoValidated;
		/// <summary>
		/// This starts at 0, so the cooldown also blocks interstitials until
		/// interstitialCooldownInSeconds of unscaled time have passed since start-up.
		/// </summary>
		private float timeOfLastVideoInterstitialDisplay;
		private bool isNoAdsActive;
		public bool IsNoAdsActive {
			get => isNoAdsActive;
			set => isNoAdsActive = value;
		}
		
		private bool isAnyVideoAdPlaying;
		private bool isInitialized;

		public override void OnCreate()
		{
			isInitialized = false;
			
			TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
			TDCallbacks.TapdaqConfigFailedToLoad += OnTapdaqConfigFailToLoad;
			TDCallbacks.AdAvailable += OnAdAvailable;
			TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
			TDCallbacks.AdClosed += OnAdClosed;
			TDCallbacks.AdDidDisplay += AdDidDisplay;
		}

		public override void OnPause()
		{
			base.OnPause();
			AdManager.OnApplicationPause(true);
		}

		public override void OnResume()
		{
			base.OnResume();

			AdManager.OnApplicationPause(false);

			// Volume is left muted while an ad is still playing; OnAdClosed restores it then.
			if (!isAnyVideoAdPlaying)
			{
				Audio.AudioManager.Instance.MasterVolume = 1f;
			}
		}

		public void Initialize()
		{
			// Later calls return here, so the consent values read on the first call are the ones
			// the SDK keeps.
			if (isInitialized)
			{
				return;
			}
			
			// CCPA
			TDStatus ccpaConsent = PlayerManager.Instance.PlayerStatsController.AreInterestBasedAdsDisabled
				                       ? TDStatus.FALSE
				                       : TDStatus.TRUE;
			
			// COPPA
			TDStatus coppaConsent = PlayerManager.Instance.PlayerStatsController.IsUserAgeRestricted
				                        ? TDStatus.TRUE
				                        : TDStatus.FALSE;
			
			// GDPR
			AdManager.InitWithConsent(TDStatus.TRUE, ccpaConsent, coppaConsent);

			// Init complete!
			isInitialized = true;
		}
		
		public bool IsRewardedVideoAvailable()
		{
			bool initialized = AdManager.IsInitialised();
			bool ready = AdManager.IsRewardedVideoReady(rewardedVideoID);
			bool available = initialized && ready;

			// Checking availability also requests a load when the video is not ready, so polling
			// this method keeps retrying the load.
			if (!ready)
			{
				// Load rewarded video if necessary
				AdManager.LoadRewardedVideo(rewardedVideoID);
			}

			return available;
		}

		public bool IsVideoInterstitialAvailable()
		{
			// Check if NoAds is active
			if (isNoAdsActive)
			{
				return false;
			}
			
			// Check if the user pressed play this session
			if (!PlayerManager.Instance.PlayerStatsController.UserPressedPlayThisSession)
			{
				return false;
			}

			// Check if cooldown has not reached interstitialCooldownInSeconds
			if (Time.unscaledTime - timeOfLastVideoInterstitialDisplay < interstitialCooldownInSeconds)
			{
				return false;
			}

			// Check if both video and interstitial are ready
			bool initialized = AdManager.IsInitialised();
			bool readyInterstitial = AdManager.IsInterstitialReady(videoInterstitialID);
			bool readyVideo = AdManager.IsVideoReady(videoInterstitialID);
			bool videoInterstitialReady = readyVideo || readyInterstitial;

			// Check if first match video interstitial
			bool firstSession = PlayerManager.Instance.PlayerStatsController.IsFirstSession();

			// Final availability evaluation
			bool available = initialized && videoInterstitialReady && !firstSession;

			// Loads are requested only when the early checks above passed, and separately for each
			// kind that is not ready, even when the other kind is ready.
			if (!readyVideo)
			{
				// Load interstitial video if necessary
				AdManager.LoadVideo(videoInterstitialID);
			}
			
			if (!readyInterstitial)
			{
				// Load interstitial if necessary
				AdManager.LoadInterstitial(videoInterstitialID);
			}
			
			return available;
		}

		public void DisplayRewardedVideo(Action<bool> onVideoValidatedCallback)
		{
			if (!IsRewardedVideoAvailable())
			{
				return;
			}
			
			// Set before showing so OnResume does not restore volume during the ad. A later
			// display call replaces the stored callback.
			isAnyVideoAdPlaying = true;
			onRewardedVideoValidated = onVideoValidatedCallback;
			
			AdManager.ShowRewardVideo(rewardedVideoID, null);
		}

		public void DisplayVideoInterstitial()
		{
			if (!IsVideoInterstitialAvailable())
			{
				return;
			}
			
			isAnyVideoAdPlaying = true;

			// A ready static interstitial is preferred; otherwise the video is shown, which the
			// availability check found ready.
			if (AdManager.IsInterstitialReady(videoInterstitialID))
			{
				AdManager.ShowInterstitial(videoInterstitialID);
			}
			else
			{
				AdManager.ShowVideo(videoInterstitialID);
			}
		}

		void OnTapdaqConfigLoaded()
		{
			// Preload ad types   
			AdManager.LoadRewardedVideo(rewardedVideoID);
			AdManager.LoadInterstitial(videoInterstitialID);
			AdManager.LoadVideo(videoInterstitialID);
		}

		void OnTapdaqConfigFailToLoad(TDAdError error)
		{
		}

		void OnAdClosed(TDAdEvent e)
		{
			if (e.IsVideoEvent() || e.IsInterstitialEvent())
			{
				// Only closes reported as video or interstitial events restart the interstitial
				// cooldown.
				timeOfLastVideoInterstitialDisplay = Time.unscaledTime;
			}
			
			isAnyVideoAdPlaying = false;
			Audio.AudioManager.Instance.MasterVolume = 1f;
		}

		void AdDidDisplay(TDAdEvent e)
		{
			Audio.AudioManager.Instance.MasterVolume = 0f;
		}

		void OnAdAvailable(TDAdEvent e)
		{
		}

		void OnRewardVideoValidated(TDVideoReward videoReward)
		{
			if (onRewardedVideoValidated != null)
			{
				onRewardedVideoValidated(videoReward.RewardValid);
				// Cleared after the call so each display delivers one result, and validations
				// arriving without a new display are ignored.
				onRewardedVideoValidated = null;
			}
		}
	}
}
