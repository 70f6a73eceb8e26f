namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The blurred, zoomed-out screen needs a renderer, which is not here: it is the plain overlay.
    /// </summary>
    public class BlurZoomOutOverlay : ModalOverlay
    {
    }
}
