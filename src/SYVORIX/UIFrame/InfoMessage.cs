using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The message view of kind "Info": shows the text for m_ShowTime seconds, then reports done.
    /// </summary>
    public class InfoMessage : AY_View, IAY_MessageView
    {
        [SerializeField] Text m_Msg;
        [SerializeField] float m_ShowTime = 2f;

        public UnityEvent<string> onAnimComplete { get; } = new UnityEvent<string>();

        public void Show(string msg, string title, object args)
        {
            m_Msg.text = msg;
            StartCoroutine(ShowFor(m_ShowTime));
        }

        private IEnumerator ShowFor(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            onAnimComplete.Invoke(viewName);
        }
    }
}
