/*
 * Banner calls pass through to AY_AdMob. The banner's background, and the button shown while the
 * banner loads, are built here on first use, kept in static fields, and after that only hidden or
 * shown again. AY_BaseGameApp's switches decide whether each is shown, and AY_BaseGameApp also
 * supplies their look. CreateAtBottom and ShowAtBottom lay each one out as a full-width strip at
 * the bottom of the canvas root, as high as the banner currently is. ResizeADBanner reapplies that
 * height and sends it out on the event bus.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// The game's side of the ads: the banner goes to AY_AdMob; the background behind the banner and
    /// the button shown while it loads are made here under the canvas root, as the game app sets them.
    /// </summary>
    public class AY_AdsUtils
    {
        private static GameObject adBannerBG;
        private static GameObject adBannerButton;

        public static void ShowADBanner(string placement)
        {
            AY_AdMob.ShowBanner();
        }

        public static void HideADBanner()
        {
            AY_AdMob.HideBanner();
        }

        public static bool IsADBannerAlreadyShow()
        {
            return AY_AdMob.IsBannerAlreadyShow();
        }

        public static void ShowADBannerBG()
        {
            if (!AY_BaseGameApp.IsADBannerBGShow())
            {
                return;
            }
            // A destroyed object also tests false here, so the background is rebuilt rather than
            // used after destruction.
            if (!adBannerBG)
            {
                adBannerBG = CreateAtBottom("ADBannerBG");
                Image image = adBannerBG.AddComponent<Image>();
                image.color = AY_BaseGameApp.GetADBannerBGColor();
                image.sprite = AY_BaseGameApp.GetADBannerBGImage();
            }
            ShowAtBottom(adBannerBG);
        }

        public static void HideADBannerBG()
        {
            // Hiding keeps the object, so the next show reuses it.
            if (adBannerBG)
            {
                adBannerBG.SetActive(false);
            }
        }

        public static void ShowADBannerButton()
        {
            if (!AY_BaseGameApp.IsADBannerButtonShow())
            {
                return;
            }
            if (!adBannerButton)
            {
                adBannerButton = CreateAtBottom("ADBannerButton");
                adBannerButton.AddComponent<Image>().color = AY_BaseGameApp.GetADBannerButtonColor();
                adBannerButton.AddComponent<Button>().onClick.AddListener(AY_BaseGameApp.OnADBannerButtonClickInter);

                GameObject label = new GameObject("Text", typeof(RectTransform));
                label.transform.SetParent(adBannerButton.transform, false);
                Text text = label.AddComponent<Text>();
                text.text = AY_BaseGameApp.GetAdBannerButtonText();
                text.font = AY_BaseGameApp.GetAdBannerButtonTextFont();
                text.fontSize = AY_BaseGameApp.GetAdBannerButtonTextSize();
                text.color = AY_BaseGameApp.GetAdBannerButtonTextColor();
            }
            ShowAtBottom(adBannerButton);
        }

        public static void HideADBannerButton()
        {
            if (adBannerButton)
            {
                adBannerButton.SetActive(false);
            }
        }

        /// <summary>Tracks a full-screen ad shown; adData is what the game passed to ShowInterstitial.</summary>
        public static void RecordScreenAdShowed(JSONNode adData)
        {
            AY_GTA.TrackeventAdView("interstitial", "admob");
        }

        public static void RecordScreenAdClicked(JSONNode adData)
        {
            AY_GTA.TrackeventAdClick("interstitial", "admob");
        }

        /// <summary>After the banner height setting changes: the banner's new height is sent out again.</summary>
        public static void ResizeADBanner()
        {
            // Nothing happens while no banner is up; otherwise the background takes the new height
            // and listeners of "adbanner_show" get that height as an int.
            if (IsADBannerAlreadyShow())
            {
                // The event is still sent when the background switch is off, because
                // ShowADBannerBG only returns early in that case.
                ShowADBannerBG();
                AY_EventDispatcher.Instance.Dispatch("adbanner_show", (int)AY_AdMob.GetSmartAdBannerHeightPx());
            }
        }

        private static GameObject CreateAtBottom(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the local layout values instead of preserving the world position
            // under the new parent.
            go.transform.SetParent(AY_Utils.GetCanvasRoot().transform, false);
            RectTransform rt = (RectTransform)go.transform;
            // The anchors span the bottom edge and the pivot sits on it, so the strip grows upward
            // from the bottom.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = new Vector2(1, 0);
            rt.pivot = new Vector2(0.5f, 0);
            return go;
        }

        /// <summary>Stretched along the bottom of the canvas, as high as the banner, above the views.</summary>
        private static void ShowAtBottom(GameObject go)
        {
            RectTransform rt = (RectTransform)go.transform;
            // With those anchors, a sizeDelta x of 0 gives the full canvas width; for example, a
            // banner height of 150 gives a strip 150 high resting on the bottom.
            rt.anchoredPosition = Vector2.zero;
            rt.sizeDelta = new Vector2(0, AY_AdMob.GetSmartAdBannerHeightPx());
            // As the last sibling it draws over the other children of the canvas root.
            rt.SetAsLastSibling();
            go.SetActive(true);
        }
    }
}
