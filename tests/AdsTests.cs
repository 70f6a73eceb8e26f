/*
 * Exercises AY_AdMob's banner, interstitial, reward video and ad request code, reaching its
 * private statics by reflection. A static constructor logs each banner and interstitial show or
 * hide event into one shared list. Start resets AY_AdMob's statics, restarts the game and empties
 * that list, so every test calls it first and sees only its own events. Tests then advance the
 * game with Engine.Frame or by moving Time.time, and compare which BannerView or InterstitialAd
 * objects the statics hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using RalbeVex.Private;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Each entry is the event name, a space and the data; null data leaves a trailing space, as in
    /// "adbanner_hide ".
    /// </summary>
    static readonly List<string> events = new List<string>();

    static AdsTests()
    {
        foreach (string e in new[] { "adbanner_show", "adbanner_hide", "adinterstitial_show", "adinterstitial_hide" })
        {
            // Each loop pass captures its own e, so each listener logs its own name; no listener
            // is ever removed.
            AY_EventDispatcher.Instance.AddListener(e, (AY_EventHandler)(d => events.Add(e + " " + d)));
        }
    }

    static FieldInfo Field(string name)
    {
        // GetField returns null when no private static field has this name, so a renamed field
        // surfaces as a NullReferenceException in the caller.
        return typeof(AY_AdMob).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
    }

    static object Get(string name) { return Field(name).GetValue(null); }

    /// <summary>AY_AdMob keeps its state in statics: set back as at launch, ids given or read from settings.</summary>
    static void Start(string bannerId = null, string interstitialId = null)
    {
        foreach (FieldInfo f in typeof(AY_AdMob).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            // Other private statics go back to their type's default (zero, false, a default struct
            // or null); fields ending in Timeout or MaxTime keep their values.
            if (!f.Name.EndsWith("Timeout") && !f.Name.EndsWith("MaxTime"))
            {
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
        }
        Field("mAdBannerUnitId").SetValue(null, bannerId);
        Field("mAdInterstitialUnitId").SetValue(null, interstitialId);
        // The event list is cleared after startup so that events raised while the game starts are
        // not counted.
        TestGame.Start();
        events.Clear();
    }

    static bool BannerVisible() { return ((BannerView)Get("bannerView")).visible; }

    [Fact]
    public void HomeScreenBringsBannerUpWithBackgroundAndHideTakesItDown()
    {
        Start();
        Assert.True(BannerVisible() && AY_AdsUtils.IsADBannerAlreadyShow());
        typeof(AY_BaseGameApp).GetField("isAdBannerBGShow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameApp.Instance, true);

        AY_AdsUtils.HideADBanner();
        Assert.False(BannerVisible());
        AY_AdsUtils.ShowADBanner("default");
        AY_Backdoor.DealCommand("resizebanner 60");

        Assert.True(BannerVisible());
        // Hide sends no data, show carries the default banner height of 100, and resizebanner 60
        // sends a second show and sets the backdrop height to 60.
        Assert.Equal(new[] { "adbanner_hide ", "adbanner_show 100", "adbanner_show 60" }, events);
        var bg = (RectTransform)AY_Utils.GetCanvasRoot().transform.Find("ADBannerBG");
        Assert.True(bg.gameObject.activeSelf);
        Assert.Equal(60, bg.sizeDelta.y);
    }

    [Fact]
    public void FailedBannerIsDroppedAndStuckRequestIsReplacedAfterTwoMinutesAndScreenRisesWhenItLoads()
    {
        // An empty unit id, unlike null, makes the startup banner load fail, so the test begins
        // with no banner.
        Start(bannerId: string.Empty);
        typeof(AY_BaseGameApp).GetField("isAdBannerButtonShow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameApp.Instance, true);
        Host.Enter("btn_MainLevel");
        var screen = (MainLevelScreen)Host.TopView();
        typeof(AY_UIView).GetField("mADBannerMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, ADBannerMode.show);
        Assert.False(AY_AdMob.IsBannerShow());
        Field("mAdBannerUnitId").SetValue(null, "unit");

        AY_AdsUtils.ShowADBanner("default");
        object stuck = Get("bannerView");
        Assert.NotNull(stuck);
        AY_AdsUtils.ShowADBanner("default");
        // While the first request is pending, a second call keeps the same BannerView, and
        // ADBannerButton is shown in the banner's place.
        Assert.Same(stuck, Get("bannerView"));
        GameObject button = AY_Utils.GetCanvasRoot().transform.Find("ADBannerButton").gameObject;
        Assert.True(button.activeSelf);

        // After 120 seconds the pending request counts as stuck and the next call replaces it; the
        // frame lets the new one load, which hides the button and lifts the screen by the banner
        // height of 100.
        Time.time += 120;
        AY_AdsUtils.ShowADBanner("default");
        Engine.Frame();

        Assert.NotSame(stuck, Get("bannerView"));
        Assert.True(BannerVisible());
        Assert.False(button.activeSelf);
        Assert.Equal(100, screen.rectTransform.offsetMin.y);
    }

    [Fact]
    public void InterstitialHidesBannerAndBringsItBackSilentlyThenLoadsNext()
    {
        Start();
        var shown = (InterstitialAd)Get("interstitial");
        Assert.True(shown.IsLoaded());

        AY_AdMob.ShowInterstitial(null);
        Assert.False(BannerVisible());
        shown.Close();
        Engine.Frame();

        // The banner comes back without any banner event in the list, and closing starts loading a
        // new InterstitialAd.
        Assert.True(BannerVisible());
        Assert.Equal(new[] { "adinterstitial_show ", "adinterstitial_hide " }, events);
        var next = (InterstitialAd)Get("interstitial");
        Assert.NotSame(shown, next);
        Assert.True(next.IsLoaded());
    }

    [Fact]
    public void FailedInterstitialRetriesFiveTimesThenOnlyOnShow()
    {
        Start();
        Field("mAdInterstitialUnitId").SetValue(null, string.Empty);
        Field("interstitial").SetValue(null, null);

        AY_AdMob.ShowInterstitial(null);
        // Six distinct objects: the show's own request plus five retries. Once the retries are
        // spent, a show makes one request and the following frames add none.
        Assert.Equal(6, RequestsOver(20));
        AY_AdMob.ShowInterstitial(null);
        Assert.Equal(1, RequestsOver(20));
    }

    /// <summary>How many interstitials AY_AdMob makes (the current one included) over the frames.</summary>
    static int RequestsOver(int frames)
    {
        // Values are distinct by the set's equality, so an object held over many frames counts
        // once; null also counts as one entry.
        var seen = new HashSet<object>();
        for (int i = 0; i < frames; i++)
        {
            seen.Add(Get("interstitial"));
            Engine.Frame();
        }
        return seen.Count;
    }

    [Fact]
    public void RewardVideoEventsAreWiredAtInit()
    {
        Start();
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        // The handlers log only while AY_Debug.isDebug is set; finally restores the flag and the
        // console even when an invoke throws.
        Console.SetOut(log);
        AY_Debug.isDebug = true;
        try
        {
            typeof(AY_AdMob).GetMethod("RequestRewardBasedVideo", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Engine.Frame();
            typeof(AY_AdMob).GetMethod("ShowRewardBasedVideo", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            RewardBasedVideoAd.Instance.Close(new Reward { Type = "hints", Amount = 2 });
        }
        finally
        {
            AY_Debug.isDebug = false;
            Console.SetOut(stdout);
        }

        foreach (string e in new[] { "Loaded", "Opened", "Started", "Rewarded event received for 2 hints", "Closed" })
        {
            Assert.Contains("HandleRewardBasedVideo" + e, log.ToString());
        }
    }

    [Fact]
    public void AdmobTestOnRegistersThisDeviceAsTestDevice()
    {
        Start();
        MethodInfo create = typeof(AY_AdMob).GetMethod("createAdRequest", BindingFlags.Static | BindingFlags.NonPublic);
        Assert.Empty(((AdRequest)create.Invoke(null, null)).TestDevices);

        // createAdRequest builds a new AdRequest on each call, so this one carries the device
        // added by admobteston.
        AY_Backdoor.DealCommand("admobteston");

        Assert.Equal(new[] { AY_Android.GetAdmobDeviceId() }, ((AdRequest)create.Invoke(null, null)).TestDevices);
    }

    class Purchase : IInAppPurchaseResult
    {
        public bool finished;
        public void FinishPurchase() { finished = true; }
    }

    [Fact]
    public void PurchaseHandlerAcceptsOnlyGameKeysAndFinishesPurchases()
    {
        Start();
        var handler = new GoogleMobileAdsHandler();
        var purchase = new Purchase();

        handler.ProcessCompletedInAppPurchase(purchase);

        // Every completed purchase is finished; validity is checked against the game's own IAP
        // keys, so a key outside them is refused.
        Assert.True(purchase.finished);
        Assert.True(handler.IsValidPurchase(AY_IAPMgr.GetAllIapKeys()[0]));
        Assert.False(handler.IsValidPurchase("hints_1000"));
    }
}
