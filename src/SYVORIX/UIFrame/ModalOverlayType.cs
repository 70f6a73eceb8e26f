/*
 * Styles of modal overlay that ModalOverlayDef selects between; SolidColor is its default.
 */
namespace SYVORIX.UIFrame
{
    public enum ModalOverlayType
    {
        SolidColor,
        BlurZoomOut
    }
}
