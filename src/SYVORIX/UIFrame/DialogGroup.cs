using System.Collections;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// An open dialog with its modal overlay (if it holds the one overlay) and its effect args.
    /// </summary>
    public class DialogGroup
    {
        public string key;
        public bool isModal;
        public ModalOverlay overlay;
        public AY_DialogView view;
        public Hashtable effectArgs;

        public DialogGroup(string key, bool isModal, ModalOverlay overlay, AY_DialogView view, Hashtable effectArgs)
        {
            this.key = key;
            this.isModal = isModal;
            this.overlay = overlay;
            this.view = view;
            this.effectArgs = effectArgs;
        }
    }
}
