using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A message view shows one message and raises onAnimComplete with its viewName when done.
    /// </summary>
    public interface IAY_MessageView
    {
        UnityEvent<string> onAnimComplete { get; }

        void Show(string msg, string title, object args);
    }
}
