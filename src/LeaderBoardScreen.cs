/*
 * Shows a leaderboard built from a friend list each time the screen finishes entering. UpdateLB
 * destroys the previous entries, blocks the view manager, shows the loading HUD, and requests data
 * with UpdateLBPool as the callback. The callback unblocks the UI and hides the HUD, drops the
 * result if this screen is no longer current, and otherwise creates at most 50 ranked entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class LeaderBoardScreen : AY_ScreenView
{
    public RectTransform LBPool;
    public GameObject LBPrefab;

    private List<U_LBPrefab> AllLBs = new List<U_LBPrefab>();

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);

        AY_ViewManager.SetLoadingHud(true, 8);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        UpdateLB();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_Invite", BtnInvite);
        BtnActions.Add("btn_AndroidBack", BtnBack);

        base.InitButton();
    }

    void BtnInvite()
    {
        FBHelper.ShowInviteDlg();
    }

    void BtnBack()
    {
        AY_ViewManager.main.GotoScreenBack("HomeScreen");
    }

    public void UpdateLB()
    {
        foreach (U_LBPrefab lb in AllLBs)
        {
            Destroy(lb.gameObject);
        }
        AllLBs.Clear();
        AY_ViewManager.main.SetDisable();

        AY_ViewManager.SetLoadingHud(true, 8);
        // The stored level defaults to 1, so a player with no record is sent as 0.
        int myLevel = AY_Data.GetInt("apprecorder", "Level", 1) - 1;
        AY_Api.GetNewLeaderBoards("Level", UpdateLBPool, true, myLevel);
    }

    public void UpdateLBPool(List<FBFriend> ret)
    {
        AY_ViewManager.main.SetEnable();

        AY_ViewManager.SetLoadingHud(false, 8);
        // 检查场景是否正在加载或切换中
        if (viewManager.GetCurrScreen() != this)
            return;

        var lbpoolrect = LBPool.gameObject.GetComponent<RectTransform>();

        int count = ret.Count > 50 ? 50 : ret.Count;
        for (int i = 0; i < count; i++)
        {
            U_LBPrefab lb = null;
            lb = UnityEngine.Object.Instantiate(LBPrefab).GetComponent<U_LBPrefab>();
            // Because world position is kept when parenting, the scale is reset to one on the next
            // line.
            lb.transform.SetParent(LBPool, true);

            lb.transform.localScale = Vector3.one;
            AllLBs.Add(lb);

            // Ranks are 1-based, so the entry at index 0 shows rank 1.
            U_LBPrefab.Update(lb, ret[i], i + 1);
        }
    }
}
