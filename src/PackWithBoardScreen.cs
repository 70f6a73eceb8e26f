/*
 * Shows packs grouped by board size, with one grid row per size whose arguments describe each pack
 * in that size. The grid is built by a coroutine started in OnLoad that waits three frames first.
 * A row is interactable if its size index is below the unlocked size count, and each pack entry
 * carries its own unlock flag, icon and progress. OnPackItemClick, a public method, maps a size
 * and pack index back to a 1-based pack number and opens the sub-level screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public class PackWithBoardScreen : AY_ScreenView
{
    [SerializeField] GameObject m_lastItemPrefab;
    [SerializeField] AY_GridView m_gridView;

    private Sprite[] packIcons;

    private LevelMgr levelMgr { get { return GameApp.levelMgr; } }
    private Player player { get { return GameApp.player; } }

    public override void OnInit()
    {
        base.OnInit();
        packIcons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");
        m_gridView.Init();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);

        StartCoroutine(InitGridView(3));
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();

        m_gridView.autoItemEnterAnim = true;
        m_gridView.scrollEnabled = true;
    }

    IEnumerator InitGridView(int frameCount)
    {
        // Waits the given number of frames before building the grid; OnLoad passes 3.
        while(frameCount-- > 0)
        {
            yield return null;
        }

        m_gridView.autoItemEnterAnim = false;

        var packSizes = levelMgr.packSizes;
        var sizeUnlocked = levelMgr.GetPackSizeUnlocked(player.TopLevel);
        var packUnlocked = levelMgr.GetPackUnlocked(player.TopLevel);

        // A running counter across all sizes gives each pack a global 1-based number; with sizes
        // holding 2 and 3 packs, the first pack of the second size is pack 3 and uses icon index
        // 2.
        int pack = 0;
        for(int i = 0;i < packSizes.Length;i ++)
        {
            var sizeInfo = packSizes[i];
            var titleFormat = AY_Localization.GetText("PackBoardItemTitle", null);
            var title = string.Format(titleFormat, sizeInfo.value.x, sizeInfo.value.y);
            List<Hashtable> argList = new List<Hashtable>();
            for(int j = 0;j < sizeInfo.packs.Length;j ++)
            {
                pack ++;

                Hashtable hash = new Hashtable();
                hash["packInfo"] = sizeInfo.packs[j];
                hash["icon"] = packIcons[pack - 1];
                // Packs are unlocked by global number, independent of whether their size row is
                // unlocked.
                hash["interactable"] = pack <= packUnlocked;
                hash["process"] = levelMgr.GetPackProcess(pack, player.TopLevel);
                argList.Add(hash);
            }

            m_gridView.AddItem(title, null, null, i < sizeUnlocked, argList.ToArray());
        }

        m_gridView.AddItem("COMING SOON", null, null, true, null);

        // sizeUnlocked is a count, so subtracting one scrolls to the last unlocked size row.
        m_gridView.ScrollTo(sizeUnlocked - 1);

        yield return null;
        yield return null;
        // Scrolling is turned off two frames after the scroll request; OnEnterEnd is the other
        // place that sets it, to true.
        m_gridView.scrollEnabled = false;
    }

    public void OnPackItemClick(int sizeIdx, int packIdx)
    {
        AY_AudioMgr.PlaySound("OnButtonClick");
        PackInfo pack = levelMgr.packSizes[sizeIdx].packs[packIdx];
        // Resolves the PackInfo to its pack index and adds one, matching the 1-based
        // SelectedMainLevel used by MainLevelScreen.
        player.SelectedMainLevel = levelMgr.GetPackIndex(pack) + 1;
        viewManager.GotoScreen("SubLevelScreen", GetEffectParam("SubLevelScreen", viewName, SCREEN_FORWARD));
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Home", BtnHome);
        BtnActions.Add("btn_AndroidBack", BtnHome);
        base.InitButton();
    }

    void BtnHome()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }
}
