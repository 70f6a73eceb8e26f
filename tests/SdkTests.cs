/*
 * Covers the backdoor command parser, the audio manager, the base app statics, CharVector2,
 * version recording and the event dispatcher. Alert reads the top alert's title, message and label
 * joined by "|" and then taps btn_OK, so a command that raises an alert must be read with Alert
 * before the next command. TestApp overrides the redeem and version hooks so the static wrappers
 * on AY_BaseGameApp can be seen reaching the instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RalbeVex.Private;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SdkTests
{
    private class TestApp : AY_BaseGameApp
    {
        public int versionUpdates;
        /// <summary>
        /// Answers with the request's "ok" flag, so {"ok":true} gives true.
        /// </summary>
        protected override bool DealRedeemAction(JSONNode actionJson) { return actionJson["ok"].AsBool; }
        protected override void OnVersionUpdate() { versionUpdates++; }
    }

    /// <summary>The top alert's texts; then taps its button.</summary>
    private static string Alert()
    {
        Host.Settle();
        Text[] texts = Host.TopView().GetComponentsInChildren<Text>();
        string shown = string.Join("|", new[] { "title", "message", "label" }.Select(n => texts.First(t => t.gameObject.name == n).text));
        Host.Enter("btn_OK");
        return shown;
    }

    [Fact]
    public void BackdoorParsesCaseJunkRangesAndCommas()
    {
        TestGame.Start();
        // Spaces, the "7#" junk, capital letters and the trailing "!" are ignored; the value saved
        // for "9-5, 2" is 5, and the alert names the command in lower case.
        Assert.True(AY_Backdoor.DealCommand(" 7# DebugInterval_Banner 9-5, 2 !"));
        Assert.Equal(5, AY_Data.GetInt("sys", "debug_interval_banner", 0));
        Assert.Equal("AY_Backdoor|debuginterval_banner: True|OK", Alert());
        // Unknown commands and resizebanner without a value return false and open no dialog.
        Assert.False(AY_Backdoor.DealCommand("nosuchcommand 3"));
        Assert.False(AY_Backdoor.DealCommand("resizebanner"));
        Assert.Equal(0, Host.viewManager.GetDialogCount());
    }

    [Fact]
    public void BackdoorDataCommandsChangeTheSavedData()
    {
        TestGame.Start();
        AY_Data.SetBool("iap", "no_ads", true, true);
        foreach (string cmd in new[] { "buyfree", "debuginterval_video", "rmdebuginterval_video", "debugnofirst_video 30",
            "debugnofirst_a", "rmdebugnofirst_a", "sandbox 0", "admobteston", "setdata,apprecorder,name,bob",
            "getdata,apprecorder,name", "getdata,apprecorder", "resizebanner 77", "resetproduct" })
        {
            Assert.True(AY_Backdoor.DealCommand(cmd), cmd);
            Assert.EndsWith(": True|OK", Alert());
        }
        // Init re-reads the saved data, after which test mode is on; a default of -2 coming back
        // means an rm command removed that key.
        AY_RalbeVex.Init();
        Assert.True(AY_IAPMgr.isTestMode);
        Assert.Equal(-2, AY_Data.GetInt("sys", "debug_interval_video", -2));
        Assert.Equal(30, AY_Data.GetInt("sys", "debug_no_first_seconds_video", 0));
        Assert.Equal(-2, AY_Data.GetInt("sys", "debug_no_first_seconds_a", -2));
        Assert.Equal(0, AY_Data.GetInt("sys", "sandbox", 1));
        Assert.Equal(1, AY_Data.GetInt("sys", "key_admob_test_mode", 0));
        Assert.Equal("bob", AY_Data.GetString("apprecorder", "name", null));
        // getdata with a key logs the value, and without a key it logs the whole category as JSON,
        // which is the latest entry.
        Assert.Equal("bob", AY_LogHelper.logs[AY_LogHelper.logs.Count - 2]);
        Assert.Contains("\"name\":\"bob\"", AY_LogHelper.logs.Last());
        Assert.Equal(77, AY_Android.GetSmartBannerHeightPixel());
        // resetproduct, run last, clears the saved no_ads purchase.
        Assert.False(AY_Data.GetBool("iap", "no_ads", false));

        foreach (string cmd in new[] { "buyfreeclose", "admobtestoff", "resizebanner -1" })
        {
            Assert.True(AY_Backdoor.DealCommand(cmd), cmd);
            Alert();
        }
        Assert.False(AY_IAPMgr.isTestMode);
        Assert.Equal(0, AY_Data.GetInt("sys", "key_admob_test_mode", 1));
        // resizebanner -1 restores the default height of 100, and admobtestoff saves 0.
        Assert.Equal(100, AY_Android.GetSmartBannerHeightPixel());
    }

    [Fact]
    public void BackdoorInfoCommandsShowOnlyTheirOwnAlert()
    {
        TestGame.Start();
        // Each info command opens exactly one alert, and once that alert is closed no dialog is
        // left.
        var expected = new Dictionary<string, string>
        {
            { "resolution", "Resolution|screen: 720x1280 dpi:320\ncanvas: 720x1280|Cancel" },
            { "chartboostid", "ChartboostId|cb-android-app-id|cb-android-app-secret|Cancel" },
            { "did", "DeviceId|" + SystemInfo.deviceUniqueIdentifier + "|Cancel" },
            { "fbuid", "fbuId|" + (AY_Facebook.GetUserId() ?? "Can't get fbuId") + "|Cancel" },
            { "ver", "ver|1.0.0|OK" },
        };
        foreach (var pair in expected)
        {
            Assert.True(AY_Backdoor.DealCommand(pair.Key));
            Assert.Equal(pair.Value, Alert());
            Assert.Equal(0, Host.viewManager.GetDialogCount());
        }
        AY_Backdoor.DealCommand("uuid");
        string uuid = Alert().Split('|')[1];
        AY_Backdoor.DealCommand("uuid");
        Assert.Equal(uuid, Alert().Split('|')[1]);
        AY_Backdoor.DealCommand("buildtime");
        Assert.Matches(@"^Build Time\|\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\|OK$", Alert());
    }

    [Fact]
    public void BackdoorDebugCommandsSwitchLogFpsAndFrameRate()
    {
        TestGame.Start();
        foreach (string cmd in new[] { "debuglog", "debuggta 0", "showfps 1", "setfps 45" })
        {
            Assert.True(AY_Backdoor.DealCommand(cmd), cmd);
            Alert();
        }
        Engine.Frames(20);
        Text fps = AY_Utils.GetCanvasRoot().GetComponentsInChildren<Text>().First(t => t.gameObject.name == "AY_FPSInfo");
        // After 20 frames the FPS counter reads 30.0, while targetFrameRate holds the 45 given to
        // setfps.
        Assert.Equal("FPS: 30.0", fps.text);
        Assert.True(AY_Debug.isDebug);
        Assert.Equal(45, Application.targetFrameRate);
        // Without values, showfps hides the counter and setfps puts the target back to 60.
        foreach (string cmd in new[] { "debuglog 0", "showfps", "setfps" })
        {
            AY_Backdoor.DealCommand(cmd);
            Alert();
        }
        Assert.False(fps.gameObject.activeInHierarchy);
        Assert.False(AY_Debug.isDebug);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void AudioMgrKeepsMutesTracksThemAndPlays()
    {
        TestGame.Start();
        AY_Data.SetBool("apprecorder", "music", true, true);
        // Clearing the private initialized flag lets Init run again and read the saved music
        // setting, which mutes the music source.
        typeof(AY_AudioMgr).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.Init();
        var mgr = (AY_AudioMgr)typeof(AY_AudioMgr).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        AudioSource[] sources = mgr.GetComponentsInChildren<AudioSource>();
        AudioSource music = sources[0], sound = sources[1];
        Assert.True(AY_AudioMgr.musicMute && music.mute);

        var got = new List<object>();
        AY_EventHandler onMute = got.Add;
        AY_EventDispatcher.Instance.AddListener(AY_EventType.SoundMuteChange, onMute);
        AY_AudioMgr.soundMute = true;
        // Setting the same value twice dispatches once, so the event fires only on a change; the
        // change is also saved and queued as a setting line.
        AY_AudioMgr.soundMute = true;
        AY_EventDispatcher.Instance.RemoveListener(AY_EventType.SoundMuteChange, onMute);
        Assert.Equal(new object[] { true }, got);
        Assert.Equal("setting,sound,on", AY_GTA_Uploader.queue.Last());
        Assert.True(sound.mute && AY_Data.GetBool("apprecorder", "sound", false));

        AndroidJavaObject.lastCall = null;
        AY_AudioMgr.PlaySound("OnButtonClick");
        // A muted PlaySound makes no Java call; unmuted, it calls playSound on AY_Android's Java
        // class.
        Assert.Null(AndroidJavaObject.lastCall);
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.PlaySound("OnButtonClick");
        Assert.Equal(AY_Android.JAVA_CLASS + ".playSound", AndroidJavaObject.lastCall);

        AY_AudioMgr.musicVolume = 0.4f;
        AY_AudioMgr.PlayMusic("OnButtonClick");
        AY_AudioMgr.PauseMusic();
        Assert.False(music.isPlaying);
        AY_AudioMgr.ResumeMusic();
        Assert.True(music.isPlaying && music.loop && music.volume == 0.4f);
        AY_AudioMgr.PlayMusicFadein("OnButtonClick");
        Engine.Frames(3);
        // The fade-in starts below the set volume of 0.4 and reaches it within 33 frames.
        Assert.True(music.volume < 0.4f);
        Engine.Frames(30);
        Assert.Equal(0.4f, music.volume);
        AY_AudioMgr.StopMusic();
        Assert.False(music.isPlaying);

        AY_AudioMgr.PlayLongSound("OnButtonClick");
        Assert.True(sound.isPlaying && sound.clip.name == "OnButtonClick");
        AY_AudioMgr.StopSound();
        AY_AudioMgr.PlaySoundByUnity("OnButtonClick");
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void BaseGameAppAnswersFromItsInstanceElseDefaults()
    {
        Engine.Reset();
        // Compared with == because Unity overloads == so that destroyed objects equal null. With
        // no instance, the statics fall back to defaults: text size 46, an opaque colour and no
        // redeem.
        Assert.True(AY_BaseGameApp.GetInstance() == null);
        Assert.False(AY_BaseGameApp.IsADBannerBGShow() || AY_BaseGameApp.GetNotificationEnabled());
        Assert.Equal(46, AY_BaseGameApp.GetAdBannerButtonTextSize());
        Assert.Equal(1f, AY_BaseGameApp.GetADBannerBGColor().a);
        Assert.False(AY_BaseGameApp.DealRedeemActionInter(JSONNode.Parse("{\"ok\":true}")));

        var app = new GameObject("app", typeof(TestApp)).GetComponent<TestApp>();
        // The second TestApp does not replace the first. TestApp sets neither text size nor font,
        // so 35 and Arial come from AY_BaseGameApp itself.
        new GameObject("second", typeof(TestApp));
        Assert.Same(app, AY_BaseGameApp.GetInstance());
        Assert.True(AY_BaseGameApp.GetNotificationEnabled());
        Assert.Equal(35, AY_BaseGameApp.GetAdBannerButtonTextSize());
        Assert.Equal("Arial", AY_BaseGameApp.GetAdBannerButtonTextFont().name);
        Assert.True(AY_BaseGameApp.DealRedeemActionInter(JSONNode.Parse("{\"ok\":true}")));
        AY_BaseGameApp.OnVersionUpdateInter();
        Assert.Equal(1, app.versionUpdates);
    }

    [Fact]
    public void CharVector2FormatsAndSets()
    {
        var a = new CharVector2(1, 23) { Child = new CharVector2(9, 9) };
        CharVector2 child = a.Child;
        // ToPos joins x and y as written, so (1, 23) gives "123" and (-4, 5) gives "-45"; Set
        // changes only x and y and keeps Child.
        Assert.Equal("123", a.ToPos());
        CharVector2.Set(a, new CharVector2(7, 8));
        Assert.Equal("78", a.ToPos());
        Assert.Same(child, a.Child);
        CharVector2.Set(a, -4, 5);
        Assert.Equal("-45", a.ToPos());
    }

    [Fact]
    public void InitRecordsTheVersionOfTheRunBefore()
    {
        TestGame.Start();
        // A fresh start reports the current version, 100. With last_ver 90 saved, Init reports 90
        // and saves 100, so the next Init reports 100 again.
        Assert.Equal(100, AY_RalbeVex.GetVersionBeforeUpdate());
        AY_Data.SetInt("sys", "last_ver", 90, true);
        AY_RalbeVex.Init();
        Assert.Equal(90, AY_RalbeVex.GetVersionBeforeUpdate());
        AY_RalbeVex.Init();
        Assert.Equal(100, AY_RalbeVex.GetVersionBeforeUpdate());
    }

    [Fact]
    public void DispatcherRemovesOnlyTheListenersOfOneObject()
    {
        var dispatcher = new AY_EventDispatcher();
        List<object> a = new List<object>(), b = new List<object>();
        int empty = 0;
        dispatcher.AddListener("e", (AY_EventHandler)a.Add);
        dispatcher.AddListener("e", (AY_EventHandler)a.Add);
        dispatcher.AddListener("e", (AY_EventHandler)b.Add);
        dispatcher.AddListener("e", () => empty++);
        dispatcher.Dispatch("e", 1);
        // Adding a.Add twice registers it once, since a holds a single 1. RemoveListenerOfObject
        // drops the handlers bound to a, so the second dispatch reaches b with null data and also
        // runs the parameterless handler.
        dispatcher.RemoveListenerOfObject(a);
        dispatcher.Dispatch("e");
        Assert.Equal(new object[] { 1 }, a);
        Assert.Equal(new object[] { 1, null }, b);
        Assert.Equal(2, empty);
    }
}
