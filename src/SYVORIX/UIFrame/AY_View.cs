using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Base of every view (and of the view manager): life-cycle hooks, the view's CanvasGroup
    /// (alpha, interactable) and its buttons, hooked by name from BtnActions.
    /// </summary>
    public class AY_View : MonoBehaviour
    {
        private string m_ViewName;
        private AY_ViewManager m_ViewManager;
        private CanvasGroup m_CanvasGroup;

        /// <summary>
        /// Button name to action. Subclasses fill it in InitButton before calling the base.
        /// "btn_AndroidBack" is also what the back key runs.
        /// </summary>
        protected Dictionary<string, UnityAction> BtnActions = new Dictionary<string, UnityAction>();

        /// <summary>
        /// Raised a frame after OnLoad; animated opens wait for it before their transition.
        /// </summary>
        public UnityEvent<AY_View> onLoadUpdated { get; } = new UnityEvent<AY_View>();

        public string viewName
        {
            get { return m_ViewName; }
        }

        public AY_ViewManager viewManager
        {
            get { return m_ViewManager; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        private CanvasGroup canvasGroup
        {
            get
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = GetComponent<CanvasGroup>();
                    if (m_CanvasGroup == null)
                    {
                        m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return m_CanvasGroup;
            }
        }

        public float alpha
        {
            get { return canvasGroup.alpha; }
            set { canvasGroup.alpha = value; }
        }

        public bool interactable
        {
            get { return canvasGroup.interactable; }
            set { canvasGroup.interactable = value; }
        }

        /// <summary>
        /// When set, the view takes input (and the back key) while its parents do not.
        /// </summary>
        public bool ignoreParentInteractable
        {
            get { return canvasGroup.ignoreParentGroups; }
            set { canvasGroup.ignoreParentGroups = value; }
        }

        public void SetViewName(string name)
        {
            m_ViewName = name;
        }

        public void SetViewManager(AY_ViewManager vm)
        {
            m_ViewManager = vm;
        }

        public virtual void OnInit()
        {
            InitButton();
        }

        public virtual void OnUninit()
        {
        }

        public virtual void OnLoad(object args)
        {
            WaitForFramesDo(1, caller: () => onLoadUpdated.Invoke(this));
        }

        public virtual void OnUnload()
        {
        }

        public virtual void OnEnterBegin()
        {
        }

        public virtual void OnEnterEnd()
        {
        }

        public virtual void OnExitBegin()
        {
        }

        public virtual void OnExitEnd()
        {
        }

        /// <summary>
        /// Hooks each BtnActions entry to the child Button of that name, where there is one.
        /// </summary>
        protected virtual void InitButton()
        {
            foreach (Button btn in GetComponentsInChildren<Button>(true))
            {
                UnityAction action;
                if (BtnActions.TryGetValue(btn.gameObject.name, out action))
                {
                    btn.onClick.AddListener(action);
                }
            }
        }

        /// <summary>
        /// Sent by the view manager when the back key reaches this view.
        /// </summary>
        protected virtual void OnAndroidBack()
        {
            UnityAction action;
            if (BtnActions.TryGetValue("btn_AndroidBack", out action))
            {
                action();
            }
        }

        public void SetDisable()
        {
            interactable = false;
        }

        /// <summary>
        /// Blocks input for the given seconds, then opens it again.
        /// </summary>
        public void SetDisable(float seconds)
        {
            SetDisable();
            StartCoroutine(EnableAfter(seconds));
        }

        private IEnumerator EnableAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            SetEnable();
        }

        public void SetEnable()
        {
            interactable = true;
        }

        /// <summary>
        /// Runs caller after the given number of frames, on this view's coroutines.
        /// </summary>
        public void WaitForFramesDo(int frames, System.Action caller)
        {
            StartCoroutine(WaitFrames(frames, caller));
        }

        private IEnumerator WaitFrames(int frames, System.Action caller)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            caller();
        }

        /// <summary>
        /// Builds the view from its view file "Views/" + viewName under the layer.
        /// </summary>
        protected static AY_View GenerateView(GameObject layer, AY_ViewType viewType, string viewName)
        {
            GameObject prefab = Resources.Load<GameObject>("Views/" + viewName);
            AY_View view = Instantiate(prefab, layer.transform).GetComponent<AY_View>();
            AY_ViewUtil.TransformFullParent(view.rectTransform);
            view.SetViewName(viewName);
            return view;
        }

        /// <summary>
        /// The kind of a view, from its class.
        /// </summary>
        protected static AY_ViewType GetViewType(AY_View view)
        {
            if (view is IAY_MessageView)
            {
                return AY_ViewType.Message;
            }
            if (view is AY_ScreenView)
            {
                return AY_ViewType.Screen;
            }
            if (view is AY_DialogView)
            {
                return AY_ViewType.Dialog;
            }
            if (view is LoadingHud)
            {
                return AY_ViewType.Loading;
            }
            return AY_ViewType.Hud;
        }
    }
}
