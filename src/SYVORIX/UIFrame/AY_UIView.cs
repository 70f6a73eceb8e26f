using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A view of the game's UI: its ad banner mode and the effects it opens other views with.
    /// </summary>
    public class AY_UIView : AY_View
    {
        /// Kinds for GetEffectParam; each is also the name of the view manager's preset.
        public const string SCREEN_FORWARD = "screenForward";
        public const string SCREEN_BACK = "screenBack";
        public const string DIALOG_OPEN = "dialogOpen";

        [SerializeField] protected ADBannerMode mADBannerMode = ADBannerMode.none;

        public ADBannerMode GetAdBannerMode()
        {
            return mADBannerMode;
        }

        /// <summary>
        /// Effect args for opening target from the view named from: the settings' entry for
        /// target when there are settings with one, else the manager's preset for kind.
        /// </summary>
        protected Hashtable GetEffectParam(string target, string from, string kind)
        {
            Hashtable args = null;
            if (AY_ViewSettings.instance != null)
            {
                args = AY_ViewSettings.instance.GetEffectParam(target);
            }
            return args ?? AY_Tween.Hash("name", kind);
        }
    }
}
