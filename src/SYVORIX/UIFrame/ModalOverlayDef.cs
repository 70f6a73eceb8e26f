/*
 * Serializable holder of a modal overlay style, solid colour unless set otherwise.
 */
namespace SYVORIX.UIFrame
{
    [System.Serializable]
    public class ModalOverlayDef
    {
        public ModalOverlayType type = ModalOverlayType.SolidColor;
    }
}
