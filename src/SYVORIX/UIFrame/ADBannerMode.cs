namespace SYVORIX.UIFrame
{
    /// <summary>
    /// What a view asks of the ad banner when it opens: show it, hide it, or leave it as it is.
    /// </summary>
    public enum ADBannerMode
    {
        show,
        hide,
        none
    }
}
