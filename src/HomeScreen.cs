/*
 * Runs the home menu screen, which fits itself to the ad banner and maps named buttons to handlers
 * that open dialogs or switch screens. The hint label is kept current by listeners on the hint
 * increase and decrease events; they are added in OnLoad and removed in OnUnload. Daily puzzle
 * visibility is refreshed on load, when the app regains focus, and before entering the daily
 * level. On a new version's first run, a per-version stored flag gates a one-time process fix and
 * a possible new-version dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class HomeScreen : AY_ScreenView
{
    public Text HintCount;
    public GameObject btnDaily;
    public GameObject logoDaily;

    public string m_PackScreenName = "MainLevelScreen";
    public AY_ViewType m_SettingViewType;

    public override void OnInit()
    {
        base.OnInit();

        // Gated here and again inside OnNewVersionOnce by the stored per-version flag.
        if (GameApp.NewVersionFirstRun)
        {
            OnNewVersionOnce();
        }
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);

        //HintCount
        OnHintCountChanged(0);
        HintMgr.onHintIncrease.AddListener(OnHintCountChanged);
        HintMgr.onHintDecrease.AddListener(OnHintCountChanged);

        // 更新 DailyPuzzle 副本
        UpdateDailyPuzzleBtn();

        GameUtils.WaitForFramesDo(10, () => {
        });
    }

    void OnApplicationFocus(bool isFocus)
    {
        if(isFocus)
        {
            UpdateDailyPuzzleBtn();
        }
    }

    void OnNewVersionOnce()
    {
        int appVersion = AY_Data.GetInt("appcfg", "ver", 0);

        // The key includes the version number, so the body runs at most once for each stored
        // version value.
        if (!AY_Data.GetBool("apprecorder", "VersionRun" + appVersion, false))
        {
            AY_Data.SetBool("apprecorder", "VersionRun" + appVersion, true, true);
            GameApp.player.TryFixProcess();

            int version_v10 = AY_RalbeVex.GetVersionBeforeUpdate();
            // Versions are compared by their tens: 23 after 19 gives 2 > 1 and shows the dialog,
            // while 23 after 21 gives 2 = 2 and shows nothing.
            if (Mathf.FloorToInt(appVersion / 10f) > Mathf.FloorToInt(version_v10 / 10f))
            {
                // Runs on the GameApp instance, so the coroutine does not depend on this screen's
                // own object staying active.
                GameApp.Instance.StartCoroutine(ShowNewVersionDialog());
            }
        }
    }

    IEnumerator ShowNewVersionDialog()
    {
        viewManager.SetDisable(1f);
        // Waits slightly longer than the 1 second passed to SetDisable before opening the dialog.
        yield return new WaitForSeconds(1.1f);

        AY_ViewManager.main.PopupDialogByDef("NewVersionDialog");
    }

    public override void OnUnload()
    {
        //HintCount
        HintMgr.onHintIncrease.RemoveListener(OnHintCountChanged);
        HintMgr.onHintDecrease.RemoveListener(OnHintCountChanged);

        base.OnUnload();
    }

    protected override void InitButton()
    {
        // Entries are registered before base.InitButton so the base class can bind them to the
        // named buttons.
        BtnActions.Add("btn_MainLevel", BtnMainLevel);
        BtnActions.Add("btn_LeaderBoard", BtnLeaderBoard);
        BtnActions.Add("btn_Setting", BtnSetting);
        BtnActions.Add("btn_Shop", BtnShop);
        BtnActions.Add("btn_DailyLevel", BtnDailyLevel);
        BtnActions.Add("btn_CreatePuzzle", BtnCreatePuzzle);
        BtnActions.Add("btn_FetchPuzzle", BtnFetchPuzzle);

        BtnActions.Add("btn_AndroidBack", BtnAndroidBack);

        base.InitButton();
    }

    void BtnFetchPuzzle()
    {
        viewManager.PopupDialogByDef("FetchPuzzleDialog");
    }

    void BtnCreatePuzzle()
    {
        viewManager.GotoScreenForward("CreatePuzzleScreen");
    }

    void BtnDailyLevel()
    {
        // Refreshes the button first, so the visuals match the state that decides which branch
        // runs below.
        UpdateDailyPuzzleBtn();
        AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");

        GameApp.player.SaveDailyTopReachedLevel();
        if (GameApp.levelMgr.IsEffectiveDailyLevel)
        {
            // The mode is set before switching, so the playground screen starts in daily mode.
            GameApp.Mode = GameMode.Daily;
            viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName, SCREEN_FORWARD));
        }
        else
        {
            viewManager.PopupDialogByDef("DailyFailedDialog");
        }
    }

    void BtnLeaderBoard()
    {
        FBHelper.ShowLeaderBoard();
    }

    void BtnSetting()
    {
        if(m_SettingViewType == AY_ViewType.Dialog)
        {
            viewManager.PopupDialogByDef("SettingDialog", GetEffectParam("SettingDialog", this.viewName, DIALOG_OPEN));;
        }
        else
        {
            viewManager.GotoScreen("SettingScreen", GetEffectParam("SettingScreen", viewName, SCREEN_BACK));
        }
    }

    void BtnShop()
    {
        viewManager.PopupDialogByDef("ShopDialog");
    }

    void BtnMainLevel()
    {
        AY_GTA.TrackeventStartClick("btn_MainLevel");
        viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_FORWARD));
    }

    void BtnAndroidBack()
    {
        // Moves the app to the background instead of navigating within the UI.
        AY_RalbeVex.MoveTaskToBack();
    }

    /// <summary>
    /// The argument is ignored and the label always shows HintMgr.hintCount, so OnLoad can pass 0
    /// just to fill it in.
    /// </summary>
    void OnHintCountChanged(int count)
    {
        if (HintCount != null)
        {
            HintCount.text = HintMgr.hintCount.ToString();
        }
    }

    public void UpdateDailyPuzzleBtn()
    {
        // DailyPuzzle按钮
        if (logoDaily != null)
            logoDaily.SetActive(GameApp.levelMgr.IsEffectiveDailyLevel);

        if (!GameApp.levelMgr.IsReasonableDailyLevel)
        {
            btnDaily.SetActive(false);
            return;
        }

        btnDaily.SetActive(true);
    }

}
