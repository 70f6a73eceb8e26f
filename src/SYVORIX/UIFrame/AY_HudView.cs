/*
 * Adds nothing to AY_UIView; GetViewType reports its instances, except LoadingHud, as Hud.
 */
namespace SYVORIX.UIFrame
{
    public class AY_HudView : AY_UIView
    {
    }
}
