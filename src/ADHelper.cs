using UnityEngine;
using RalbeVex.Private;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>Fits a view above the ad banner.</summary>
public class ADHelper
{
    /// <summary>
    /// With the show mode and a banner up, the view's bottom edge rises by the banner height (canvas
    /// units); otherwise it sits at the bottom.
    /// </summary>
    public static void RectTransformFitAdBanner(ADBannerMode mode, RectTransform rt)
    {
        float bottom = 0;
        if (mode == ADBannerMode.show && AY_AdsUtils.IsADBannerAlreadyShow())
        {
            bottom = AY_AdMob.GetSmartAdBannerHeightPx();
        }
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }
}
