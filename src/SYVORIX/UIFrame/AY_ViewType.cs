/*
 * The kinds GetViewType gives views: message views are checked first, and Hud is the fallback.
 */
namespace SYVORIX.UIFrame
{
    public enum AY_ViewType
    {
        Screen,
        Dialog,
        Hud,
        Loading,
        Message
    }
}
