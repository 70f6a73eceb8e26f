/*
 * Runs LeaderBoardScreen against a GameServer.Server registered for AY_Const.baseUrl and reads the
 * shown rows from U_LBPrefab objects. The tests check that the view manager stays locked with the
 * loading HUD up only while a request is out. They also check that it is unlocked again after a
 * reply, after a failure, or after a reply that arrives once the screen has been left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Facebook.Unity;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using Xunit;

public class LeaderBoardTests
{
    static string[] Rows()
    {
        // Each row's texts are joined by spaces: rank, user id, level.
        return Object.FindObjectsOfType<U_LBPrefab>()
            .Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text))).ToArray();
    }

    [Fact]
    public void LeaderBoardLocksWhileLoadingThenShowsRankedRowsWithMine()
    {
        TestGame.Start();
        var server = new GameServer.Server();
        for (int i = 0; i < 60; i++)
        {
            server.Handle(new Dictionary<string, string> { { "uid", "p" + i }, { "level", (i * 2).ToString() } });
        }
        UnityWebRequest.RegisterHandler(AY_Const.baseUrl, server.Handle);
        AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "Level", 102, true);

        Host.Enter("btn_LeaderBoard");

        string[] rows = Rows();
        // Players p0 to p59 have levels 0 to 118 in steps of 2, and the saved Level 102 appears as
        // 101. Nine players (118 down to 102) rank above it, so it comes 10th. The 50 rows then
        // end 40 places after it, at p11 with 22.
        Assert.Equal(50, rows.Length);
        Assert.Equal("1 p59 118", rows[0]);
        Assert.Contains("10 " + AY_Utils.GetDeviceId() + " 101", rows);
        Assert.Equal("50 p11 22", rows[49]);
        Assert.True(Host.viewManager.interactable);
        Assert.False(AY_ViewManager.loadingInstance.gameObject.activeSelf);

        ((LeaderBoardScreen)Host.TopView()).UpdateLB();
        // UpdateLB locks at once; one frame delivers the reply and unlocks.
        Assert.False(Host.viewManager.interactable);
        Assert.True(AY_ViewManager.loadingInstance.gameObject.activeSelf);
        Engine.Frame();
        Assert.True(Host.viewManager.interactable);
        Assert.False(AY_ViewManager.loadingInstance.gameObject.activeSelf);
    }

    [Fact]
    public void FailedRequestStillUnlocksWithNoRows()
    {
        TestGame.Start();
        UnityWebRequest.RegisterHandler(AY_Const.baseUrl, form => throw new System.Exception("down"));

        Host.Enter("btn_LeaderBoard");

        Assert.Empty(Rows());
        Assert.True(Host.viewManager.interactable);
        Assert.False(AY_ViewManager.loadingInstance.gameObject.activeSelf);
    }

    [Fact]
    public void ReplyAfterLeavingBuildsNothing()
    {
        TestGame.Start();
        Host.Enter("btn_LeaderBoard");
        var screen = (LeaderBoardScreen)Host.TopView();
        foreach (U_LBPrefab row in Object.FindObjectsOfType<U_LBPrefab>())
        {
            // The rows are removed first, so any row found later must come from the reply that
            // arrives after leaving.
            Object.Destroy(row.gameObject);
        }

        screen.UpdateLB();
        Host.viewManager.GotoScreen("HomeScreen");
        Engine.Frame();

        Assert.Empty(Rows());
        Assert.True(Host.viewManager.interactable);
    }

    [Fact]
    public void CachedScreenOpenedAgainShowsItsRowsOnce()
    {
        TestGame.Start();
        // The closed screen is kept and reused, and its rows must not be built a second time.
        Host.viewManager.immediatelyDestroy = false;
        Host.Enter("btn_LeaderBoard");
        Host.Enter("btn_Back");

        Host.Enter("btn_LeaderBoard");

        Assert.Single(Rows());
    }

    [Fact]
    public void InviteAsksForTheInviteDialog()
    {
        TestGame.Start();
        FB.Mobile.lastAppInvite = null;
        Host.Enter("btn_LeaderBoard");

        Host.Enter("btn_Invite");

        Assert.Equal(AY_Const.linkUrl, FB.Mobile.lastAppInvite.ToString());
    }

    [Theory]
    [InlineData("btn_Back")]
    [InlineData("back")]
    public void BackReturnsHome(string line)
    {
        TestGame.Start();
        Host.Enter("btn_LeaderBoard");

        Host.Enter(line);

        Assert.Equal("HomeScreen", Host.viewManager.GetCurrScreenName());
    }
}
