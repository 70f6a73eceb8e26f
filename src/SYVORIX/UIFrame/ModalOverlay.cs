using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The layer under modal dialogs that keeps taps off the screen beneath. There is no raycast
    /// here, so it turns the current screen's input off; the view manager turns it back on when
    /// the last dialog closes.
    /// </summary>
    public class ModalOverlay : MonoBehaviour
    {
        public virtual void Init(AY_ViewManager vm)
        {
            vm.GetCurrScreen().interactable = false;
        }

        /// <summary>
        /// Fades out with the closing dialog, then goes.
        /// </summary>
        public void Close()
        {
            StartCoroutine(FadeAndDestroy());
        }

        private IEnumerator FadeAndDestroy()
        {
            CanvasGroup group = gameObject.AddComponent<CanvasGroup>();
            for (float t = 0; t < AY_TransitionEffect.DefaultTime; t += Time.deltaTime)
            {
                group.alpha = 1 - t / AY_TransitionEffect.DefaultTime;
                yield return null;
            }
            CloseNow();
        }

        public void CloseNow()
        {
            Destroy(gameObject);
        }
    }
}
