/*
 * Wraps the Google Mobile Ads banner, interstitial and reward-based video formats behind static
 * methods, keeping every ad object and its load state in static fields shared across the app. Init
 * must run first: it starts the first interstitial load and subscribes to the video singleton's
 * events. Banner and interstitial loads go through RequestBanner and RequestInterstitial, which
 * destroy any previous ad object and record a request time, so a load stuck for 120 seconds is
 * replaced. SDK callbacks then update the flags, toggle the banner background and button helpers,
 * and dispatch adbanner_show, adbanner_hide, adinterstitial_show and adinterstitial_hide.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

using SimpleJSON;

using RalbeVex.Public;

namespace RalbeVex.Private {
	public class AY_AdMob {
		// Settings Data
		public const string KEY_ADMOB_TEST_MODE = "key_admob_test_mode";

		// State
		private static bool isADBannerShownBefore = false;

		/// <summary>
		/// The properties below read the unit ids from the appparams config on first use and cache
		/// them here. Null means not read yet, so a later config change is not picked up.
		/// </summary>
		private static string mAdBannerUnitId = null;
		private static string mAdInterstitialUnitId = null;
		private static string mAdRewardBasedVideoUnitId = null;

		private static BannerView bannerView;
		private static string adBannerUnitId {
			get {
				if (mAdBannerUnitId == null) {
					mAdBannerUnitId = AY_Data.GetString("appparams", "ad_admob_id", string.Empty);
				}

				return mAdBannerUnitId;
			}
		}

		/// <summary>
		/// isBannerShow is set once a banner is loaded and visible. adBannerLoading marks a request
		/// in flight. bannerViewShow tracks whether the view should be visible while it loads, and
		/// it is what IsBannerShow reports during a load.
		/// </summary>
		private static bool isBannerShow = false;
		private static bool bannerViewShow = false;
		private static bool adBannerLoading = false;
		private static float lastBannerRequestTime = 0;
		/// <summary>
		/// This value is in seconds, because it is compared with Time.time. A banner load still
		/// pending after 120 seconds counts as stuck, and ShowBanner requests again.
		/// </summary>
		private static int bannerRequestTimeout = 2 * 60;
			
		private static InterstitialAd interstitial;
		private static string adInterstitialUnitId {
			get {
				if (mAdInterstitialUnitId == null) {
					mAdInterstitialUnitId = AY_Data.GetString("appparams", "ad_admob_int_id", string.Empty);
				}
			
				return mAdInterstitialUnitId;
			}
			
		}
		private static bool interstitialLoading = false;
		private static float lastInterstitialRequestTime = 0;
		/// <summary>
		/// This uses the same 120-second rule as the banner, checked by RequestInterstitial before
		/// it starts a new load.
		/// </summary>
		private static int intersitialRequestTimeout = 2 * 60;
		/// <summary>
		/// Counts consecutive failed interstitial loads. A successful load resets it to 0, and
		/// automatic retries stop once it reaches interstitialLoadFailMaxTime.
		/// </summary>
		private static int interstitialLoadFailedTime = 0;
		private static int interstitialLoadFailMaxTime = 5;

		/// <summary>
		/// Holds the data from the last ShowInterstitial call, which is passed to the open and
		/// click recorders when the SDK reports those events.
		/// </summary>
		private static JSONNode interstitialAdData = null;
		
		private static RewardBasedVideoAd rewardBasedVideo;
		private static string adAdRewardBasedVideoUnitId {
			get {
				if (mAdRewardBasedVideoUnitId == null) {
					mAdRewardBasedVideoUnitId = AY_Data.GetString("appparams", "ad_admob_video_id", string.Empty);
				}
				
				return mAdRewardBasedVideoUnitId;
			}
			
		}
		
		/// <summary>
		/// Call this once at startup, because each call adds the handlers to the singleton video ad
		/// again and they would then run several times per event.
		/// </summary>
		public static void Init() {
            RequestInterstitial();

            rewardBasedVideo = RewardBasedVideoAd.Instance;

			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		}
		
		/// <summary>
		/// There are three paths. A banner already shown is left alone. A load in flight either
		/// reveals the pending view or, if stale, is restarted. Otherwise an existing loaded view
		/// is shown and, unless isSilence is set, adbanner_show carries its height in canvas units;
		/// with no view, a first request is made.
		/// </summary>
		public static void ShowBanner(bool isSilence = false) {
			if (isBannerShow) {
				AY_Debug.Log("AY_AdMob ShowBanner: Already shown");
				return;
			}

			if (adBannerLoading) {
				// For example, with a request at Time.time 10, a call at 100 reveals the pending
				// view, while a call at 140 gives 130 ≥ 120 and requests again.
				if (Time.time - lastBannerRequestTime < bannerRequestTimeout) {
					AY_Debug.Log("AY_AdMob ShowBanner: Loading");
					if (bannerView != null) {
						bannerView.Show();
						AY_AdsUtils.ShowADBannerButton();
						bannerViewShow = true;
					}
					
					return;
				}

				RequestBanner();
				return;
			}

			if (bannerView != null) {
				AY_GTA.TrackeventAdView("banner", "admob");
				bannerView.Show();
				AY_AdsUtils.ShowADBannerBG();
				isBannerShow = true;

				if (false == isSilence) {
				    AY_EventDispatcher.Instance.Dispatch("adbanner_show", (int)GetSmartAdBannerHeightPx());
				}
			} else {
				RequestBanner();
			}
		}

		/// <summary>
		/// This acts only on an existing view that is shown or loading. It clears both visibility
		/// flags but leaves adBannerLoading set, so a pending load keeps running and
		/// HandleBannerLoaded will not reveal it, because bannerViewShow is now false.
		/// </summary>
		public static void HideBanner(bool isSilence = false) {
			if (bannerView != null) {
				if (isBannerShow || adBannerLoading) {
					bannerView.Hide();
					bannerViewShow = false;
					isBannerShow = false;
					AY_AdsUtils.HideADBannerBG();
					AY_AdsUtils.HideADBannerButton();

					if (false == isSilence) {
					    AY_EventDispatcher.Instance.Dispatch("adbanner_hide");
					}
				}
			}
		}

		public static bool IsBannerAlreadyShow() {
			return isBannerShow;
		}

		/// <summary>
		/// While a load is pending, this reports whether the view was asked to be visible rather
		/// than whether an ad has arrived.
		/// </summary>
		public static bool IsBannerShow() {
			if (adBannerLoading) {
				return bannerViewShow;
			} else {
				return isBannerShow;
			}
		}
		
		/// <summary>
		/// A ready interstitial is shown after the banner is hidden silently and its visibility is
		/// remembered, so HandleInterstitialClosed can restore it. If none is ready, the call only
		/// starts a load, and the ad is not shown when that load completes.
		/// </summary>
		public static void ShowInterstitial(JSONNode adData) {
			interstitialAdData = adData;

			if (interstitial != null && interstitial.IsLoaded()) {
				isADBannerShownBefore = IsBannerShow();
				HideBanner(true);
				interstitial.Show();
				AY_EventDispatcher.Instance.Dispatch("adinterstitial_show");
			} else {
				RequestInterstitial();
			}
		}
		
		/// <summary>
		/// Converts the native smart banner height from screen pixels to canvas units by scaling it
		/// by canvas height over screen height. For example, 150 px with a canvas height of 1920 on
		/// a 2400 px screen gives 150 * 1920 / 2400 = 120. A negative native value yields 0, and
		/// without a canvas root the pixel value is returned unchanged.
		/// </summary>
		public static float GetSmartAdBannerHeightPx() {
			float bannerHeight = 0;

			bannerHeight = AY_Android.GetSmartBannerHeightPixel();

			if (bannerHeight < 0) {
				return 0;
			} else {
				if (AY_Utils.GetCanvasRoot() != null) {
					// Scale
					int realHeight = Screen.height;

					bannerHeight = (bannerHeight * AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().sizeDelta.y / realHeight);
				}
			}
			
			return bannerHeight;
		}
			
		/// <summary>
		/// Requests the banner.
		/// </summary>
		private static void RequestBanner() {
			// The request time is stamped first so ShowBanner can detect a stuck load. Any
			// previous view is destroyed, so at most one banner exists.
			adBannerLoading = true;
			lastBannerRequestTime = Time.time;

			// Clean up banner ad before creating a new one.
			if (bannerView != null) {
				bannerView.Destroy();
				bannerView = null;
			}
			
			// Create a smart banner at the bottom of the screen.
			bannerView = new BannerView(adBannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
			
			// Register for ad events.
			bannerView.OnAdLoaded += HandleBannerLoaded;
			bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;
			bannerView.OnAdOpening += HandleBannerOpened;
			bannerView.OnAdClosed += HandleBannerClosed;
			bannerView.OnAdLeavingApplication += HandleBannerLeftApplication;

			// The new view counts as visible while it loads. The banner button helper stays shown
			// until HandleBannerLoaded swaps it for the background.
			bannerViewShow = true;
			
			// Load a banner ad.
			bannerView.LoadAd(createAdRequest());
			AY_AdsUtils.ShowADBannerButton();
		}
		
		private static void RequestInterstitial() {
			// The call is skipped while a load started less than 120 seconds ago is still pending.
			// A stale pending load is destroyed and replaced.
			if (interstitialLoading && (Time.time - lastInterstitialRequestTime < intersitialRequestTimeout)) {
				AY_Debug.LogWarning("AY_AdMob RequestInterstitial load busying!");
				return;
			}

			interstitialLoading = true;
			lastInterstitialRequestTime = Time.time;

			// Clean up interstitial ad before creating a new one.
			if (interstitial != null) {
				interstitial.Destroy();
				interstitial = null;
			}

			// Create a new interstitial ad.
			interstitial = new InterstitialAd(adInterstitialUnitId);
			// Register for ad events.
			interstitial.OnAdLoaded += HandleInterstitialLoaded;
			interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
			interstitial.OnAdOpening += HandleInterstitialOpened;
			interstitial.OnAdClosed += HandleInterstitialClosed;
			interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
			
			// Setup  in-app purchasing.
			GoogleMobileAdsHandler purchaseProcessor = new GoogleMobileAdsHandler();
			// The processor accepts purchases only for the app's IAP keys; see
			// GoogleMobileAdsHandler.
			interstitial.SetInAppPurchaseProcessor(purchaseProcessor);

			// Load an interstitial ad.
			interstitial.LoadAd(createAdRequest());
		}
		
		private static void RequestRewardBasedVideo() {
			rewardBasedVideo.LoadAd(createAdRequest(), adAdRewardBasedVideoUnitId);
		}

		private static void ShowRewardBasedVideo() {
			// This shows only an already loaded video; otherwise it just logs and does not start a
			// load.
			if (rewardBasedVideo.IsLoaded()) {
				rewardBasedVideo.Show();
			} else {
				AY_Debug.Log("Reward based video ad is not ready yet.");
			}
		}
		
		// Returns an ad request, registering the test device when test mode is on.
		private static AdRequest createAdRequest() {
			AdRequest adRequestResult = null;

			// Test mode is on when the stored system value is above 0. The request then registers
			// the device id from the Android bridge as a test device.
			if (AY_Data.GetInt(AY_Data.STR_SYS, KEY_ADMOB_TEST_MODE, 0) > 0) { // Enable Admob TestMode
				string admobDeviceId = "SIMULATOR";
				admobDeviceId = AY_Android.GetAdmobDeviceId(); 
				Debug.Log("admobDeviceId----------: " + admobDeviceId);

				adRequestResult = new AdRequest.Builder()
					.AddTestDevice(admobDeviceId)
					.Build();
			} else {
				adRequestResult = new AdRequest.Builder().Build();
			}

			return adRequestResult;
		}

		/// <summary>
		/// Raises the banner loaded event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleBannerLoaded(object sender, EventArgs args) {
			// This acts only on a load the class is tracking. The banner is revealed and
			// adbanner_show dispatched only if the view was not hidden in the meantime; either way
			// the load is marked finished.
			if (adBannerLoading) {
				if (bannerViewShow) {
					AY_GTA.TrackeventAdView("banner", "admob");
					AY_AdsUtils.ShowADBannerBG();
					AY_AdsUtils.HideADBannerButton();
					isBannerShow = true;
					// Dispatch Event
				    AY_EventDispatcher.Instance.Dispatch("adbanner_show", (int)GetSmartAdBannerHeightPx());
				}
				
				adBannerLoading = false;
			}
			AY_Debug.Log("AY_AdMob HandleAdLoaded event received.");
		}

		/// <summary>
		/// Raises the banner failed to load event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			AY_Debug.Log("AY_AdMob HandleFailedToReceiveAd event received with message: " + args.Message);
			// The failed banner is dropped, so nothing counts as loading or shown and the next
			// ShowBanner makes a new request.
			adBannerLoading = false;
			AY_AdsUtils.HideADBannerButton();
			bannerView.Destroy();
			bannerView = null;
		}

		/// <summary>
		/// Raises the banner opened event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleBannerOpened(object sender, EventArgs args) {
			AY_Debug.Log("AY_AdMob HandleAdOpened event received");
		}

		/// <summary>
		/// Raises the banner closed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleBannerClosed(object sender, EventArgs args) {
			AY_Debug.Log("AY_AdMob HandleAdClosed event received");
		}

		/// <summary>
		/// Raises the banner left application event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleBannerLeftApplication(object sender, EventArgs args) {
			AY_GTA.TrackeventAdClick("banner", "admob");
			AY_Debug.Log("AY_AdMob HandleAdLeftApplication event received");
		}
		
		/// <summary>
		/// Raises the interstitial loaded event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleInterstitialLoaded(object sender, EventArgs args) {
			interstitialLoading = false;
			// A success clears the failure count, so later failures get the full set of retries
			// again.
			interstitialLoadFailedTime = 0;
			AY_Debug.Log("AY_AdMob HandleInterstitialLoaded event received.");
		}
		
		/// <summary>
		/// Raises the interstitial failed to load event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			interstitialLoading = false;
			AY_Debug.Log("AY_AdMob HandleInterstitialFailedToLoad event received with message: " + args.Message);

			// Retries immediately while under the limit. Loading was cleared just above, so the
			// busy guard in RequestInterstitial lets the retry through. With a limit of 5, the
			// initial load plus five retries can fail; after that, failures are not retried until
			// some load succeeds.
			if (interstitialLoadFailedTime < interstitialLoadFailMaxTime) {
				RequestInterstitial();
				interstitialLoadFailedTime++;
			}
		}
		
		/// <summary>
		/// Raises the interstitial opened event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleInterstitialOpened(object sender, EventArgs args) {
			// Records the ad data from the ShowInterstitial call that opened this ad.
			AY_AdsUtils.RecordScreenAdShowed(interstitialAdData);
			AY_Debug.Log("AY_AdMob HandleInterstitialOpened event received");
		}
		
		/// <summary>
		/// Raises the interstitial closed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleInterstitialClosed(object sender, EventArgs args) {
			AY_EventDispatcher.Instance.Dispatch("adinterstitial_hide");
			AY_Debug.Log("AY_AdMob HandleInterstitialClosed event received");

			// Restores the banner silently if it was visible before the interstitial, then
			// preloads the next interstitial so a later ShowInterstitial can show it at once.
			if (isADBannerShownBefore) {
				ShowBanner(true);
			}

			RequestInterstitial();
		}
		
		/// <summary>
		/// Raises the interstitial left application event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private static void HandleInterstitialLeftApplication(object sender, EventArgs args) {
			AY_AdsUtils.RecordScreenAdClicked(interstitialAdData);
			AY_Debug.Log("AY_AdMob HandleInterstitialLeftApplication event received");
		}
		
		#region RewardBasedVideo callback handlers
		
		public static void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoLoaded event received.");
		}
		
		public static void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
		}
		
		public static void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoOpened event received");
		}
		
		public static void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoStarted event received");
		}
		
		public static void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoClosed event received");
		}
		
		/// <summary>
		/// Only logs the reward type and amount reported by the SDK.
		/// </summary>
		public static void HandleRewardBasedVideoRewarded(object sender, Reward args) {
			string type = args.Type;
			double amount = args.Amount;
			AY_Debug.Log("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
		}

		public static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
			AY_Debug.Log("HandleRewardBasedVideoLeftApplication event received");
		}
		
		#endregion
	}
}
