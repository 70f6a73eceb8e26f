using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>The game's way to the leaderboard and the invite.</summary>
public static class FBHelper
{
    public static void ShowLeaderBoard()
    {
        AY_ViewManager.main.GotoScreenForward("LeaderBoardScreen");
    }

    public static void ShowInviteDlg()
    {
        AY_Facebook.Invite();
    }
}
