using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A modal overlay of half-dark plain colour.
    /// </summary>
    public class SolidColorOverlay : ModalOverlay
    {
        public override void Init(AY_ViewManager vm)
        {
            base.Init(vm);
            gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        }
    }
}
