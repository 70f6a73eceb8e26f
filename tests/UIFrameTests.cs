/*
 * Checks how screens, dialogs, HUDs, the loading HUD and messages come and go in their layers. Tap
 * presses a named button on the top view, Overlays counts ModalOverlay components in the dialog
 * layer, and LoadArgs builds the options passed to LoadingHud. Host.Settle lets pending
 * transitions finish, and Engine.Frames steps time for the timed cases.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using Xunit;

/// <summary>The UI frame's jobs (issue 3), run through AY_ViewManager in the started game.</summary>
public class UIFrameTests
{
    private static AY_ViewManager vm { get { return Host.viewManager; } }

    private static void Tap(string button)
    {
        Host.TopView().GetComponentsInChildren<Button>().First(b => b.gameObject.name == button).Press();
    }

    private static int Overlays()
    {
        return vm.GetLayer("dialog").GetComponentsInChildren<ModalOverlay>().Length;
    }

    private static Dictionary<string, object> LoadArgs(float cancelTime)
    {
        return new Dictionary<string, object> { { "cancel_time", cancelTime }, { "allow_android_back_directly", false } };
    }

    [Fact]
    public void AnimatedScreenChangeEntersNewScreenAndDropsASecondOne()
    {
        TestGame.Start();
        AY_ScreenView home = vm.GetCurrScreen();

        Tap("btn_MainLevel");
        // A screen change asked for while the animated one is running is dropped and input stays
        // locked. After settling, only MainLevelScreen is in the layer, at rest, and the old home
        // screen is destroyed.
        vm.GotoScreen("SettingScreen");
        Assert.False(vm.interactable);
        Host.Settle();

        Assert.Equal("MainLevelScreen", vm.GetCurrScreenName());
        Assert.True(home == null);
        Assert.Equal(1, vm.GetLayer("screen").transform.childCount);
        Assert.Equal(1f, vm.GetCurrScreen().alpha);
        Assert.Equal(Vector2.zero, vm.GetCurrScreen().rectTransform.anchoredPosition);

        // With no transition running, the change takes effect at once and input is unlocked.
        vm.GotoScreen("CreatePuzzleScreen");
        Assert.Equal("CreatePuzzleScreen", vm.GetCurrScreenName());
        Assert.True(vm.interactable);
    }

    [Fact]
    public void DialogOverTheScreenIsLeftWithBack()
    {
        TestGame.Start();

        Host.Enter("btn_Shop");
        Assert.Equal("ShopDialog", vm.GetCurrDialogName());
        // An open dialog locks the screen below it; back closes the dialog and removes the
        // overlay.
        Assert.False(vm.GetCurrScreen().interactable);

        Host.Enter("back");
        Assert.Equal(0, vm.GetDialogCount());
        Assert.True(vm.GetCurrScreen().interactable);
        Assert.Equal(0, Overlays());
    }

    [Fact]
    public void StackedModalDialogsShareOneOverlay()
    {
        TestGame.Start();

        vm.PopupDialogByDef("ShopDialog");
        vm.PopupDialog("SettingDialog");
        vm.PopupDialog("FetchPuzzleDialog");
        Host.Settle();
        // Three stacked modal dialogs get one overlay, which stays while any dialog remains and
        // goes once all are closed, unlocking the screen.
        Assert.Equal(1, Overlays());

        vm.CloseCurrDialogByDef();
        Host.Settle();
        Assert.Equal(1, Overlays());
        Assert.NotNull(vm.GetDialog("SettingDialog"));

        vm.CloseAllDialog();
        Host.Settle();
        Assert.Equal(0, Overlays());
        Assert.True(vm.GetCurrScreen().interactable);
    }

    [Fact]
    public void CachedDialogWithAShortNameIsShownAgain()
    {
        TestGame.Start();
        vm.immediatelyDestroy = false;
        // The view definition is written into the Views folder and deleted in finally. With
        // immediatelyDestroy off, the closed Tip dialog is kept, and popping it again shows it.
        string file = System.IO.Path.Combine(Resources.root, "Views", "Tip.json");
        System.IO.File.WriteAllText(file, "{\"name\": \"Tip\", \"components\": {\"SYVORIX.UIFrame.AY_DialogView\": {}}}");
        try
        {
            vm.PopupDialog("Tip");
            vm.CloseCurrDialog();
            vm.PopupDialog("Tip");
        }
        finally
        {
            System.IO.File.Delete(file);
        }

        Assert.Equal("Tip", vm.GetCurrDialogName());
    }

    [Fact]
    public void HudsAreAddedAndRemoved()
    {
        TestGame.Start();

        vm.DefAddHud("LoadingHud", LoadArgs(100));
        vm.AddHud("LoadingHud", AY_EffectType.None, LoadArgs(100));
        Host.Settle();
        // Both add calls create a HUD, fully shown after settling; DefRemoveHud needs settling to
        // take one away, while RemoveLastHud empties the layer at once.
        Assert.Equal(2, vm.GetHudCount());
        Assert.Equal(1f, vm.GetHud(0).alpha);

        vm.DefRemoveHud("LoadingHud");
        Host.Settle();
        Assert.Equal(1, vm.GetHudCount());
        vm.RemoveLastHud();
        Assert.Equal(0, vm.GetHudCount());
        Assert.Equal(0, vm.GetLayer("hud").transform.childCount);
    }

    [Fact]
    public void LoadingHudClosesItselfAfterTheLastCancelTime()
    {
        TestGame.Start();

        AY_ViewManager.SetLoadingHud(true, 1);
        Engine.Frames(15);
        // Opened again halfway: the cancel time starts over.
        AY_ViewManager.SetLoadingHud(true, 1);
        // With a 1 second cancel time, the HUD is still up 20 frames after the second call and
        // gone 32 frames after it, so one second falls between those two frame counts.
        Engine.Frames(20);
        Assert.True(AY_ViewManager.loadingInstance.gameObject.activeSelf);

        Engine.Frames(12);
        Assert.False(AY_ViewManager.loadingInstance.gameObject.activeSelf);
    }

    [Fact]
    public void MessagesShowOneAtATime()
    {
        TestGame.Start();
        Transform layer = vm.GetLayer("msg").transform;

        // The second message waits while the first is shown; after 61 frames the second replaces
        // it, and 61 frames later the layer is empty.
        AY_ViewManager.ShowMessage("Info", "first");
        AY_ViewManager.ShowMessage("Info", "second");
        Assert.Equal(1, layer.childCount);
        Assert.Equal("first", layer.GetComponentInChildren<Text>().text);

        Engine.Frames(61);
        Assert.Equal(1, layer.childCount);
        Assert.Equal("second", layer.GetComponentInChildren<Text>().text);

        Engine.Frames(61);
        Assert.Equal(0, layer.childCount);
    }

    [Fact]
    public void EventWrappersReachTheDispatcher()
    {
        TestGame.Start();
        object got = null;
        // vm's listener wrappers pass the data through, and removing the handler leaves no
        // listener.
        AY_EventHandler handler = data => got = data;

        vm.AddListener("uiframe_test", handler);
        vm.Dispatch("uiframe_test", 7);
        vm.RemoveListener("uiframe_test", handler);

        Assert.Equal(7, got);
        Assert.False(vm.HasListener("uiframe_test", handler));
    }

    [Fact]
    public void BackKeyRunsTheScreensBackAction()
    {
        TestGame.Start();

        Host.Enter("btn_MainLevel");
        Host.Enter("back");

        Assert.Equal("HomeScreen", vm.GetCurrScreenName());
    }
}
