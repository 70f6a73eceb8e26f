/*
 * Drives the started game through Host by button names and the "back" key, then checks the top
 * view's name and the player's saved progress. SetLevel writes the saved top level. Restart runs
 * startup again on the same save directory that TestGame.Start returned, so data saved before it
 * is read back as on a real relaunch.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Private;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using Xunit;

public class GameTests
{
    static void Restart(string dir)
    {
        typeof(AY_ViewManager).GetField("loadingHudInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Host.Start(dir);
    }

    static void SetLevel(int level)
    {
        AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "Level", level, true);
    }

    static string TopName()
    {
        return Host.viewManager.GetCurrScreenOrDialogName();
    }

    static Button Btn(string name)
    {
        // First throws when no button on the top view has this name, so the test fails at that
        // point.
        return Host.TopView().GetComponentsInChildren<Button>().First(b => b.gameObject.name == name);
    }

    [Theory]
    [InlineData("btn_MainLevel", "MainLevelScreen")]
    [InlineData("btn_Setting", "SettingDialog")]
    [InlineData("btn_Shop", "ShopDialog")]
    [InlineData("btn_FetchPuzzle", "FetchPuzzleDialog")]
    [InlineData("btn_CreatePuzzle", "CreatePuzzleScreen")]
    [InlineData("btn_LeaderBoard", "LeaderBoardScreen")]
    public void HomeShowsHintsAndDailyAndRoutesEachButton(string button, string target)
    {
        TestGame.Start();
        var home = (HomeScreen)Host.TopView();
        Assert.Equal("3", home.HintCount.text);
        Assert.True(home.btnDaily.activeSelf && home.logoDaily.activeSelf);

        Host.Enter(button);

        Assert.Equal(target, TopName());
    }

    [Fact]
    public void HomeSettingAsScreenAndAndroidBack()
    {
        TestGame.Start();
        ((HomeScreen)Host.TopView()).m_SettingViewType = AY_ViewType.Screen;
        // With settings opened as a screen, Android back on the home screen sends the app to the
        // background through moveTaskToBack.
        Host.Enter("back");
        Assert.EndsWith("moveTaskToBack", AndroidJavaObject.lastCall);

        Host.Enter("btn_Setting");

        Assert.Equal("SettingScreen", TopName());
    }

    [Theory]
    [InlineData(95, true)]
    [InlineData(105, false)]
    public void NewVersionFixesProgressOnceAndShowsDialogOnTensDigit(int before, bool dialog)
    {
        // The current version is 100. From 95 the tens digit changes (9 to 0) and NewVersionDialog
        // shows; from 105 it does not. In both cases the saved level 999 is cut to 41, the top
        // value in the level table below, and a second restart shows no dialog.
        string dir = TestGame.Start();
        Engine.Frames(60);
        Assert.False(GameApp.NewVersionFirstRun);
        Assert.Equal(0, Host.viewManager.GetDialogCount());
        AY_Data.SetInt(AY_Data.STR_SYS, "last_ver", before, true);
        SetLevel(999);

        Restart(dir);
        Engine.Frames(60);

        Assert.True(GameApp.NewVersionFirstRun);
        Assert.Equal(41, GameApp.player.TopLevel);
        Assert.Equal(dialog ? "NewVersionDialog" : "HomeScreen", TopName());

        Restart(dir);
        Engine.Frames(60);
        Assert.Equal("HomeScreen", TopName());
    }

    [Fact]
    public void DailyEntersPlayGroundInDailyModeAndIsTracked()
    {
        TestGame.Start();

        Host.Enter("btn_DailyLevel");

        Assert.Equal("PlayGroundScreen", TopName());
        Assert.Equal(GameMode.Daily, GameApp.Mode);
        Assert.Equal(GameApp.levelMgr.dailyLevel, GameApp.player.DailyTopReachedLevel);
        // Entering daily adds a line to AY_GTA_Uploader's queue naming the action and the screen
        // it came from.
        Assert.Contains("daily_level,enter,HomeScreen:2", AY_GTA_Uploader.queue);
    }

    [Fact]
    public void DailyButtonHiddenWhenClockWentBack()
    {
        string dir = TestGame.Start();
        // A saved daily level past today's means the clock was turned back; the daily button and
        // logo then hide and the state reads 0.
        AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "DailyTopReachedLevel", GameApp.levelMgr.dailyLevel + 1, true);

        Restart(dir);

        var home = (HomeScreen)Host.TopView();
        Assert.False(home.btnDaily.activeSelf);
        Assert.False(home.logoDaily.activeSelf);
        Assert.Equal(0, GameApp.player.GetDailyLevelState());
    }

    [Fact]
    public void MainLevelShowsProgressScrollsAndOpensPack()
    {
        string dir = TestGame.Start();
        SetLevel(12);
        Restart(dir);

        string shown = Host.Enter("btn_MainLevel");

        // Level 12 lies in pack 2, Classic, as sub level 1, hence Progress 1/10; the grid scrolls
        // to 160, and "coming soon" leaves the screen unchanged.
        Assert.Contains("Caption: Classic\n  Desc: 5x5 board, 20 points\n  Progress: 1/10\n", shown.Replace("\r", ""));
        Assert.Contains("buttons: btn_Home, Starter, Classic, coming soon", shown);
        Assert.Equal(160f, ((RectTransform)Host.TopView().GetComponentInChildren<AY_GridView>().transform).anchoredPosition.y);
        Host.Enter("coming soon");
        Assert.Equal("MainLevelScreen", TopName());

        Host.Enter("Classic");

        Assert.Equal("SubLevelScreen", TopName());
        Assert.Equal(2, GameApp.player.SelectedMainLevel);
    }

    [Theory]
    [InlineData("btn_Home")]
    [InlineData("back")]
    public void MainLevelHomeAndBackReturn(string line)
    {
        TestGame.Start();
        Host.Enter("btn_MainLevel");

        Host.Enter(line);

        Assert.Equal("HomeScreen", TopName());
    }

    [Theory]
    [InlineData(1, 1, 0, "0/10")]
    [InlineData(10, 1, 9, "9/10")]
    [InlineData(11, 2, 0, "10/10")]
    [InlineData(41, 4, 10, "10/10")]
    public void TopMainAndSubLevelFollowTopLevel(int level, int main, int sub, string starter)
    {
        // Up to level 40, main is (level - 1) / 10 + 1 and sub is (level - 1) % 10, so level 11
        // gives pack 2, sub 0, with Starter complete. Level 41 stays in pack 4 with sub 10, and
        // only above 40 is Master shown as complete.
        string dir = TestGame.Start();
        SetLevel(level);
        Restart(dir);

        string shown = Host.Enter("btn_MainLevel");

        Assert.Equal(main, GameApp.player.TopMainLevel);
        Assert.Equal(sub, GameApp.player.TopSubLevel);
        Assert.Contains("Caption: Starter\n  Desc: 5x5 board, 10 points\n  Progress: " + starter, shown.Replace("\r", ""));
        Assert.Contains("Caption: Master\n  Desc: 7x7 board, 40 points\n  Progress: " + (level > 40 ? "10/10" : "0/10"), shown.Replace("\r", ""));
    }

    [Theory]
    [InlineData(12, true, false, "Classic", 2)]
    [InlineData(21, true, true, "Tricky", 3)]
    public void PackWithBoardUnlocksByTopLevelAndOpensPack(int level, bool small, bool large, string pack, int selected)
    {
        string dir = TestGame.Start();
        SetLevel(level);
        Restart(dir);
        ((HomeScreen)Host.TopView()).m_PackScreenName = "PackWithBoardScreen";

        Host.Enter("btn_MainLevel");

        // Level 12 opens only the 5x5 board; level 21 also opens 7x7 and Tricky, while Master
        // stays locked at both levels.
        Assert.Equal(small, Btn("5x5").IsInteractable());
        Assert.Equal(large, Btn("7x7").IsInteractable());
        Assert.Equal(large, Btn("Tricky").IsInteractable());
        Assert.False(Btn("Master").IsInteractable());
        Host.Enter(pack);
        Assert.Equal("SubLevelScreen", TopName());
        Assert.Equal(selected, GameApp.player.SelectedMainLevel);
    }
}
