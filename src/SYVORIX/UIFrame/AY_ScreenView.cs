/*
 * Adds nothing to AY_UIView; GetViewType reports its instances as Screen, unless they are message
 * views.
 */
namespace SYVORIX.UIFrame
{
    public class AY_ScreenView : AY_UIView
    {
    }
}
