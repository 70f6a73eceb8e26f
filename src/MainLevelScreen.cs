/*
 * Lists the main level packs in a grid view, with a progress state and text for each pack, and
 * opens the sub-level screen for the clicked pack. The optional entry animation is split across
 * the lifecycle: OnLoad hides the grid and disables input, OnEnterBegin starts a coroutine that
 * waits, reveals the grid, plays the item animation and re-enables input. The ad banner listener
 * is active only between OnEnterEnd and OnExitBegin. The grid's click listener is added when the
 * grid is built on each load and removed on unload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public class MainLevelScreen : AY_ScreenView
{
    /// <summary>
    /// Selects whether the third value in the localized item description is the pack's level count
    /// or its score.
    /// </summary>
    public enum DescContent
    {
        SizeAndScore,
        SizeAndCount
    }

    [SerializeField] AY_GridView m_GridView;
    [SerializeField] DescContent m_DescContent = DescContent.SizeAndScore;
    [SerializeField] bool m_PlayItemsAnimOnEnter = true;
    [SerializeField] float m_ItemsAnimDelay = 0.3f;
    [SerializeField] bool m_HasComingSoon = true;

    private Sprite[] Icons;

    /// <summary>
    /// Shortcuts to the shared GameApp managers, read each time they are accessed.
    /// </summary>
    private LevelMgr levelMgr { get { return GameApp.levelMgr; } }
    private Player player { get { return GameApp.player; } }

    public override void OnInit()
    {
        base.OnInit();
        
        m_GridView.Init();

        Icons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if (AY_AdsUtils.IsADBannerAlreadyShow())
        {
            ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);
        }

        // Automatic item animation stays off while the grid is filled and is turned back on in
        // OnEnterEnd.
        m_GridView.autoItemEnterAnim = false;

        //进场动画
        if(m_PlayItemsAnimOnEnter)
        {
            m_GridView.alpha = 0f;
            SetDisable();
        }

        InitGridView();
    }

    public override void OnUnload()
    {
        base.OnUnload();
        // Removes the listener InitGridView adds on each load, so repeated loads do not stack
        // handlers.
        m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        if(m_PlayItemsAnimOnEnter)
            StartCoroutine(PlayItemsAnim());
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();

        m_GridView.autoItemEnterAnim = true;

        if (AY_AdsUtils.IsADBannerAlreadyShow())
        {
            ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);
        }

        viewManager.AddListener("adbanner_show", OnAdBannerShow);
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        viewManager.RemoveListener("adbanner_show", OnAdBannerShow);
    }

    void OnAdBannerShow()
    {
        ADHelper.RectTransformFitAdBanner(mADBannerMode, this.rectTransform);
    }

    IEnumerator PlayItemsAnim()
    {
        yield return new WaitForSeconds(m_ItemsAnimDelay);
        m_GridView.alpha = 1f;
        m_GridView.PlayItemsEnterAnim();
        SetEnable();
    }

    void InitGridView()
    {
        var packs = GameApp.levelMgr.packs;
        for (int i = 0; i < packs.Length; i++ )
        {
            int pack = i + 1;
            string desc = AY_Localization.GetText("MainLevelItemDesc", null);
            if (m_DescContent == DescContent.SizeAndCount)
            {
                // The localized template is formatted with the pack width, height and one extra
                // value chosen by m_DescContent.
                desc = String.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].levelCount);
            }
            else
            {
                desc = String.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].score);
            }

            Hashtable args = new Hashtable();
            args["pack"] = packs[i];
            // progressState is 2 for complete, 1 for the current pack and 0 for later ones; for
            // example, with TopMainLevel 3, packs 1–2 show "N/N", pack 3 shows "TopSubLevel/N",
            // and pack 4 shows "0/N". The first test also marks the final pack(s) complete once
            // TopLevel passes the total level count.
            if (pack >= levelMgr.packCount && player.TopLevel > levelMgr.levelCount)
            {
                args["progressState"] = 2;
                args["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (pack < player.TopMainLevel)
            {
                args["progressState"] = 2;
                args["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (pack > player.TopMainLevel)
            {
                args["progressState"] = 0;
                args["progress"] = "0/" + packs[i].levelCount;
            }
            else
            {
                args["progressState"] = 1;
                args["progress"] = player.TopSubLevel + "/" + packs[i].levelCount;
            }
            // Icons are matched by index and may be missing; a pack is interactable when its
            // 1-based number is at most TopMainLevel.
            m_GridView.AddItem(packs[i].title, Icons.Length > i ? Icons[i] : null, desc, i + 1 <= player.TopMainLevel, args);
        }
        if (m_HasComingSoon)
        {
            // This placeholder is recognised by its caption in OnGridItemClick and ignored when
            // clicked.
            m_GridView.AddItem("coming soon", null, null, true, null);
        }

        // TopMainLevel is 1-based, so subtracting one scrolls to the current pack's zero-based
        // item.
        m_GridView.ScrollTo(player.TopMainLevel - 1);

        m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
    }

    void OnGridItemClick(AY_GridView.GridItem item)
    {
        if (item.caption == "coming soon")
            return;

        AY_AudioMgr.PlaySound("OnButtonClick");

        // Grid indices are zero-based, while SelectedMainLevel is the 1-based pack number.
        player.SelectedMainLevel = item.itemIndex + 1;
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
