/*
 * Runs a Unity UI built from layered views: one current full screen, a stack of dialogs, a list of
 * huds, one shared loading hud and a queue of messages, each placed under its own layer object on
 * one of two canvases. Every open path gets a view through AddViewToLayer, which takes it from the
 * cache or generates it, and then calls the view's OnLoad, OnEnterBegin and OnEnterEnd hooks. When
 * the effect arguments ask for animation, a transition runs and its completion callback finishes
 * the step. Close paths call OnExitBegin and OnExitEnd and pass the view to CloseView, which
 * destroys it or caches it. Effect arguments are Hashtables; a "name" key swaps them for a
 * predefined EffectDef, and SetDisable/SetEnable bracket the changes. Init must run first so the
 * layers and caches exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Acts as the root view for everything it opens; other code reaches the instance through the
    /// static main property, and dialogs, screens and huds get this manager through SetViewManager.
    /// </summary>
    public class AY_ViewManager : AY_View
    {
        #region public param

        /// <summary>
        /// Screen that Init opens first; an empty string skips that initial GotoScreen.
        /// </summary>
        public string defaultViewName = "HomeScreen";

        /// <summary>
        /// Comma-separated screen names split by PreloadCacheViews, which drops empty entries, so
        /// "A,,B" yields A and B; these screens are built at startup and are cached, not destroyed,
        /// when closed, even with immediatelyDestroy on.
        /// </summary>
        public string explicitCacheScreens;
        private List<string> explicitCacheScreenList;
        /// <summary>
        /// Same scheme as explicitCacheScreens, but for dialogs; the parsed list is what
        /// IsExplicitCache checks for dialog views.
        /// </summary>
        public string explicitCacheDialogs;
        private List<string> explicitCacheDialogList;

        /// <summary>
        /// When true, CloseView destroys every closed view except those named in the explicit cache
        /// lists; when false, every closed view is parked in the cache for reuse.
        /// </summary>
        public bool immediatelyDestroy = true;

        /// <summary>
        /// Comma-separated hud names; SetDisableHudsInteractable compares these against hud
        /// GameObject names to switch them off while dialogs are up and back on after the last
        /// dialog closes. The list form is built only in Init.
        /// </summary>
        [SerializeField]string m_PopupDisableHuds = "BannerHud";
        private List<string> popupDisableHudList;

        #endregion

        #region private param

        /// <summary>
        /// Cache keyed "&lt;ViewType&gt;-&lt;viewName&gt;", for example "Screen-Shop". Entries are
        /// not removed when AddViewToLayer reuses them, so the same instance comes back on every
        /// later open of that name.
        /// </summary>
        private Dictionary<string, AY_View> cacheViews = new Dictionary<string, AY_View>();

        /// <summary>
        /// The screen canvas holds the cache and screen layers; the upper canvas holds the dialog,
        /// hud, loading and message layers.
        /// </summary>
        [SerializeField] private Canvas m_ScreenCanvas;
        [SerializeField] private Canvas m_UpperCanvas;

        /// <summary>
        /// Deactivated in InitLayer, so any view parented here stays hidden until it is moved to a
        /// visible layer.
        /// </summary>
        private GameObject cacheLayer;
        private GameObject screenLayer;
        private GameObject dialogLayer;
        private GameObject hudLayer;
        private GameObject loadingLayer;
        private GameObject msgLayer;

        /// <summary>
        /// Its type picks which overlay component AddOverlay attaches to a newly created overlay.
        /// </summary>
        [SerializeField] private ModalOverlayDef m_ModalOverlayDef = new ModalOverlayDef();

        #endregion

        #region private method

        /// <summary>
        /// Shared dispatcher taken when the manager is created; the event methods near the end only
        /// forward to it.
        /// </summary>
        RalbeVex.Public.AY_EventDispatcher dispatcher = RalbeVex.Public.AY_EventDispatcher.Instance;

        /// <summary>
        /// The screen now on display; null before the first GotoScreen finishes.
        /// </summary>
        private AY_ScreenView _currentScreenView;
        /// <summary>
        /// Set only while an animated screen change is waiting or running; GotoScreen returns early
        /// while it is non-null, and the completion coroutine clears it.
        /// </summary>
        private AY_ScreenView _nextScreenView;

        /// <summary>
        /// Effect arguments of the animated screen change in progress, read when the next screen
        /// reports onLoadUpdated.
        /// </summary>
        private Hashtable nextScreenEffArgs;

        /// <summary>
        /// Index in dlgList of the dialog being closed, written by CloseDialog and read by
        /// OnDlgCloseComplete; it is a single slot, so it holds the most recent close request.
        /// </summary>
        private int closingIndex;

        #endregion

        #region method

        /// <summary>
        /// Cached result of the lookup done in main.
        /// </summary>
        private static AY_ViewManager _main = null;
        public static AY_ViewManager main {
            get {
                // Searches again on each access until a match is found: the first AY_ViewManager
                // whose tag, lower-cased, equals "viewroot" is kept; if none matches, null is
                // returned.
                if (_main == null) {
                    AY_ViewManager[] list = FindObjectsOfType<AY_ViewManager>();
                    for (int i = 0; i < list.Length; i++) {
                        if (list[i].tag.ToLower() == "viewroot") {
                            _main = list[i];
                            break;
                        }
                    }
                }
                return _main;
            }
        }

        public ModalOverlayDef modalOverlayDef {
            get { return m_ModalOverlayDef; }
        }

        /// <summary>
        /// Linear search by exact name; returns the first match or null.
        /// </summary>
        private AY_ViewManager.EffectDef GetPredefineEffectDef(string name) {
            AY_ViewManager.EffectDef effDef = null;
            for (int i = 0; i < m_PredefineEffect.Length; i++) {
                if (m_PredefineEffect[i].name == name) {
                    effDef = m_PredefineEffect[i];
                    break;
                }
            }
            return effDef;
        }

        /// <summary>
        /// Copies the array, appends and stores a new array. A def whose name already exists is
        /// still added, but lookups keep returning the earlier one because the search stops at the
        /// first match.
        /// </summary>
        public void AddPredefineEffect(AY_ViewManager.EffectDef def) {
            List<AY_ViewManager.EffectDef> list = new List<AY_ViewManager.EffectDef>(m_PredefineEffect);
            list.Add(def);
            m_PredefineEffect = list.ToArray();
        }

        /// <summary>
        /// Builds "effect", "easetype" and "time" entries from the def, then adds each custom var.
        /// For example "dialogOpen" gives FadeIn, easeOutSine and 0.4. An unknown name yields only
        /// effect None, which IsVaildEffectArgs treats as no animation.
        /// </summary>
        public Hashtable GetPredefineEffect(string name) {
            Hashtable effArgs = null;
            AY_ViewManager.EffectDef effDef = GetPredefineEffectDef (name);
            if (effDef != null) {
                effArgs = AY_Tween.Hash("effect", effDef.type, "easetype", effDef.ease, "time", effDef.duration);
                EffectVarItem[] varArray = effDef.vars;
                if (varArray.Length > 0) {
                    for (int i = 0; i < varArray.Length; i++) {
                        // Hashtable.Add throws ArgumentException on a key already present, so a
                        // var named "effect", "easetype" or "time", or two vars with one key, make
                        // this call throw.
                        effArgs.Add(varArray[i].key, varArray[i].value);
                    }
                }
            } else {
                effArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            return effArgs;
        }

        //========================================================================================
        // 初始化与层管理
        //========================================================================================

        public void Init() {
            // The hud name list is parsed only here, so SetDisableHudsInteractable depends on Init
            // having run.
            if (m_PopupDisableHuds != null) {
                string[] arr = m_PopupDisableHuds.Split(
                    new char[]{','},
                    System.StringSplitOptions.RemoveEmptyEntries);
                popupDisableHudList = new List<string>(arr);
            }

            // Layers must exist before PreloadCacheViews parents views to cacheLayer and before
            // the default GotoScreen uses screenLayer.
            InitLayer ();
            PreloadCacheViews ();

			if (defaultViewName != string.Empty) {
                // Without AY_ViewSettings the default screen opens with no effect; otherwise the
                // settings supply the effect parameters stored for that screen name.
                if (AY_ViewSettings.instance == null) {
                    GotoScreen(defaultViewName, AY_EffectType.None, null);
                } else {
                    GotoScreen(defaultViewName, AY_ViewSettings.instance.GetEffectParam(defaultViewName), null);
                }
			}
        }

        /// <summary>
        /// Sibling order follows creation order, so on the upper canvas messages draw above
        /// loading, loading above huds and huds above dialogs, while screens sit on the other
        /// canvas.
        /// </summary>
        private void InitLayer () {
            cacheLayer = addLayer("CacheLayer", m_ScreenCanvas.transform);
            cacheLayer.SetActive(false);

            screenLayer = addLayer ("ScreenLayer", m_ScreenCanvas.transform);

            dialogLayer = addLayer("DialogLayer", m_UpperCanvas.transform);
            hudLayer = addLayer ("HudLayer", m_UpperCanvas.transform);
            loadingLayer = addLayer("LoadingLayer", m_UpperCanvas.transform);
            msgLayer = addLayer ("MsgLayer", m_UpperCanvas.transform);
        }

        /// <summary>
        /// Creates an empty object with a RectTransform, parents it and lets TransformFullParent
        /// fit it to the parent.
        /// </summary>
        private GameObject addLayer (string name, Transform parent) {
            GameObject layer = new GameObject(name);
            layer.AddComponent<RectTransform>();
            layer.transform.SetParent(parent);
            AY_ViewUtil.TransformFullParent(layer.transform as RectTransform);
            return layer;
        }

		/// <summary>
		/// Maps short lowercase keys to layers; the cache layer has no key, and any unknown key
		/// returns null.
		/// </summary>
		public GameObject GetLayer (string name) {
			if (name == "screen") { return screenLayer;
			} else if (name == "dialog") { return dialogLayer;
			} else if (name == "hud") { return hudLayer;
			} else if (name == "loading") { return loadingLayer;
			} else if (name == "msg") { return msgLayer;
			}
            return null;
		}

        //========================================================================================
        // 界面缓存处理：强缓存/全缓存
        //========================================================================================

        private bool IsVaildEffectArgs (Hashtable args) {
            // Counts as animated when the args name an enter or exit animation, or when the
            // "effect" value's text is not "None". For example Hash("effect", FadeIn) is animated,
            // while Hash("effect", AY_EffectType.None) is not. Args without either anim key must
            // carry "effect", since its value is converted to text here.
            return args.ContainsKey("enteranim") ||
                args.ContainsKey("exitanim") ||
                args["effect"].ToString() != "None";
        }

        /// <summary>
        /// Reuses a cached view and reactivates it, or generates a new one, wires it to this
        /// manager and calls OnInit only on that new one. In both cases the view is then moved to
        /// the target layer and given the initial alpha: callers pass 0 when a transition will
        /// reveal it and 1 otherwise.
        /// </summary>
        private AY_View AddViewToLayer (GameObject layer, AY_ViewType viewType, string viewName, float initAlpha = 1) {
            AY_View view = GetViewFromCache(viewType, viewName);
            if (view != null) {
                view.gameObject.SetActive(true);
            }

            if (view == null) {
                view = GenerateView (layer, viewType, viewName);
                view.SetViewManager(this);
                view.OnInit ();
            }

            // Reparenting also lifts a cached view out of the inactive cacheLayer, which would
            // otherwise keep it hidden.
            view.gameObject.transform.SetParent(layer.transform);
            view.alpha = initAlpha;

            // 从缓存的对象中取出时，去掉克隆的后缀名
            if (view.gameObject.name.EndsWith("(Clone)")) {
                // Unity appends "(Clone)" to instantiated copies; removing its seven characters
                // turns "Shop(Clone)" back into "Shop".
                view.gameObject.name = view.gameObject.name.Substring(0, view.gameObject.name.Length - 7);
            }

            return view;
        }

        /// <summary>
        /// OnUnload runs first. A destroyed view then gets OnUninit, matching OnInit running only
        /// on creation, while a cached view keeps its init state for reuse.
        /// </summary>
        private void CloseView (AY_View view) {
            view.OnUnload ();
            AY_ViewType viewType = GetViewType (view);

            if (immediatelyDestroy) {
                if (!IsExplicitCache(viewType, view.viewName)) {
                    view.OnUninit ();
                    view.gameObject.SetActive(false);
                    DestroyObject (view.gameObject);
                } else {
                    CacheView (viewType, view);
                }
            } else {
                CacheView (viewType, view);
            }

            // Runs after either branch, on every close.
            Resources.UnloadUnusedAssets ();
        }

        /// <summary>
        /// Builds each listed view once into cacheLayer and stores it under a "Screen-" or
        /// "Dialog-" key; the ContainsKey check keeps a name listed twice from being built twice.
        /// Views get OnInit here but no OnLoad.
        /// </summary>
        private void PreloadCacheViews () {
            if (explicitCacheScreens != null) {
                string[] arr = explicitCacheScreens.Split(
                    new char[]{','},
                    System.StringSplitOptions.RemoveEmptyEntries);
                explicitCacheScreenList = new List<string>(arr);

                if (explicitCacheScreenList.Count > 0) {
                    for (int i = 0; i < explicitCacheScreenList.Count; i++) {
                        string key = "Screen-" + explicitCacheScreenList[i];
                        if (!cacheViews.ContainsKey(key)) {
                            AY_View v = null;
                            v = AddViewToLayer(cacheLayer, AY_ViewType.Screen, explicitCacheScreenList[i]);
                            if (v != null) {
                                cacheViews[key] = v;
                            }
                        }
                    }
                }
            }

            if (explicitCacheDialogs != null) {
                string[] arr = explicitCacheDialogs.Split(
                    new char[]{','},
                    System.StringSplitOptions.RemoveEmptyEntries);
                explicitCacheDialogList = new List<string>(arr);

                if (explicitCacheDialogList.Count > 0) {
                    for (int i = 0; i < explicitCacheDialogList.Count; i++) {
                        string key = "Dialog-" + explicitCacheDialogList[i];
                        if (!cacheViews.ContainsKey(key)) {
                            AY_View v = null;
                            v = AddViewToLayer(cacheLayer, AY_ViewType.Screen, explicitCacheDialogList[i]);
                            if (v != null) {
                                cacheViews[key] = v;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Huds, loading and message views fall through to false, so with immediatelyDestroy on
        /// they are always destroyed when closed.
        /// </summary>
        private bool IsExplicitCache (AY_ViewType viewType, string viewName) {
            if (viewType == AY_ViewType.Screen) {
                return explicitCacheScreenList.IndexOf(viewName) != -1;
            } else {
                if (viewType == AY_ViewType.Dialog) {
                    return explicitCacheDialogList.IndexOf(viewName) != -1;
                } else {
                    return false;
                }
            }
        }

        private AY_View GetViewFromCache (AY_ViewType viewType, string viewName) {
            // The key uses the enum's text, so Hud plus "TopBar" gives "Hud-TopBar", the same
            // format CacheView writes.
            string key = viewType.ToString() + "-" + viewName;
            if (cacheViews.ContainsKey(key)) {
                return cacheViews[key];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Hides the view and moves it under cacheLayer. An existing key is left in place, so the
        /// first instance cached under a name stays the one that gets reused.
        /// </summary>
        private void CacheView (AY_ViewType viewType, AY_View view) {
            if (view != null) {
                view.gameObject.SetActive(false);
                view.rectTransform.SetParent(cacheLayer.transform);
                string key = viewType.ToString() + "-" + view.viewName;
                if (!cacheViews.ContainsKey(key)) {
                    cacheViews[key] = view;
                }
            }
        }

        //========================================================================================
        // 界面统计管理：为引导(GameState)或其他功能服务
        //========================================================================================

        public AY_View GetCurrScreenOrDialog () {
            // The top dialog wins over the screen whenever at least one dialog is open; dlgList
            // keeps the newest dialog last.
            if (GetDialogCount () > 0) {
                return GetDialog (GetCurrDialogName ());
            }
            return GetCurrScreen ();
        }

        public string GetCurrScreenOrDialogName () {
            if (GetDialogCount () > 0) {
                return GetCurrDialogName ();
            }
            return GetCurrScreenName ();
        }

        /// <summary>
        /// Only the hide half runs before a screen transition; showing waits until the new screen
        /// has finished entering.
        /// </summary>
        private void UpdateADBannerByExit(AY_UIView nextView) 
        {
            if(nextView.GetAdBannerMode() == ADBannerMode.hide)
            {
                AY_AdsUtils.HideADBanner();
            }
        }

        /// <summary>
        /// Called after the transition ends, so the banner appears only once the new screen is in
        /// place.
        /// </summary>
        private void UpdateADBannerByEnter(AY_UIView currView) 
        {
            if (currView.GetAdBannerMode() == ADBannerMode.show)
            {
                AY_AdsUtils.ShowADBanner("default");
            }
        }
        /// <summary>
        /// Used when a view takes effect at once; modes other than hide and show leave the banner
        /// as it is.
        /// </summary>
        private void UpdateADBanner(AY_UIView currView) 
        {
            if (currView.GetAdBannerMode() == ADBannerMode.hide)
            {
                AY_AdsUtils.HideADBanner();
            }
            else if (currView.GetAdBannerMode() == ADBannerMode.show)
            {
                AY_AdsUtils.ShowADBanner("default");
            }
        }

        //========================================================================================
        // 渐变的界面(Screen)管理
        //========================================================================================

        // 默认 None-None 渐变效果
        public void GotoScreen (string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null) {
            // With the default effect None this ends in the immediate branch of the Hashtable
            // overload.
            GotoScreen(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        /// <summary>
        /// Each yield returns after one frame, so the old screen's OnExitEnd, its close and the
        /// handover to the new screen happen in separate frames. Clearing _nextScreenView at the
        /// end is what lets GotoScreen accept the next call.
        /// </summary>
        System.Collections.IEnumerator OnScreenEffectCompleteEnumerator(object args) {
            yield return 1;

            if (_currentScreenView)
            {
                _currentScreenView.OnExitEnd();

                yield return 1;

                CloseView(_currentScreenView);

                yield return 1;
            }

            SetEnable();
            // The new screen becomes current only after the old one was closed.
            _currentScreenView = _nextScreenView;
            _currentScreenView.OnEnterEnd();
            UpdateADBannerByEnter(_currentScreenView);
            _nextScreenView = null;
        }

        private void OnScreenEffectComplete(object args) {
            StartCoroutine(OnScreenEffectCompleteEnumerator(args));
        }

        /// <summary>
        /// Removes itself first so later load updates from the same view cannot start a second
        /// transition. OnEnterBegin runs now, and the rest waits m_EffectPrepareFrame frames (5 by
        /// default).
        /// </summary>
        private void OnNextScreenViewLoadUpdated(AY_View v) {
            _nextScreenView.onLoadUpdated.RemoveListener(this.OnNextScreenViewLoadUpdated);
            System.Action callback = () =>
            {
                if (_currentScreenView != null)
                {
                    _currentScreenView.OnExitBegin();
                }
                _nextScreenView.alpha = 1;
                UpdateADBannerByExit(_nextScreenView);
                // On the very first screen there is no current view, so the transition receives
                // null for the outgoing object.
                GameObject _currentViewGameObj = _currentScreenView != null ? _currentScreenView.gameObject : null;
                GameObject _nextScreenViewGameObj = _nextScreenView.gameObject;
                // Either anim key selects the view-animation transition; otherwise a plain Insert
                // transit runs with the stored effect arguments.
                if (nextScreenEffArgs.Contains("enteranim") || nextScreenEffArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(_currentViewGameObj, _nextScreenViewGameObj,
                        true, nextScreenEffArgs, this.OnScreenEffectComplete);
                }
                else
                {
                    AY_TransitionEffect.Transit(_currentViewGameObj, _nextScreenViewGameObj,
                        AY_EffectType.Insert, nextScreenEffArgs, this.OnScreenEffectComplete);
                }
            };
            _nextScreenView.OnEnterBegin();
            if (_currentScreenView != null)
            {
                WaitForFramesDo(m_EffectPrepareFrame, caller: callback);
            }
            else
            {
                WaitForFramesDo(m_EffectPrepareFrame, caller: callback);
            }
        }

        /// <summary>
        /// Null args become effect None, and a "name" key is swapped for the matching predefined
        /// effect. The animated branch builds the next screen hidden and waits for its
        /// onLoadUpdated. The immediate branch closes the old screen, opens the new one and
        /// finishes in this call.
        /// </summary>
        public void GotoScreen (string viewName, Hashtable effectArgs, object args = null)
        {
            if (_nextScreenView != null) {
                return;
            }

            if (effectArgs == null) {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }

            // Input stays off from here until SetEnable, which the immediate branch calls below
            // and the animated branch calls in the completion coroutine.
            SetDisable();

            nextScreenEffArgs = effectArgs;

            if (IsVaildEffectArgs(effectArgs))
            {
                // Built at alpha 0 so it stays invisible until the transition reveals it.
                _nextScreenView = AddViewToLayer (screenLayer, AY_ViewType.Screen, viewName, 0) as AY_ScreenView;
                _nextScreenView.OnLoad (args);
                // The transition starts only when this view raises onLoadUpdated; until then
                // _nextScreenView stays set and further GotoScreen calls return early.
                _nextScreenView.onLoadUpdated.AddListener (this.OnNextScreenViewLoadUpdated);
            } 
            else
            {
                // The old screen exits and is closed before the new one is added, so both are
                // never on the layer together on this path.
                if (_currentScreenView)
                {
                    _currentScreenView.OnExitBegin ();
                    _currentScreenView.OnExitEnd ();

                    CloseView (_currentScreenView);
                }

                _currentScreenView = AddViewToLayer (screenLayer, AY_ViewType.Screen, viewName, 1) as AY_ScreenView;
                // The screen-enter tracking call is made only on this immediate path.
                AY_GTA.TrackeventScreenEnter(viewName);
                _currentScreenView.OnLoad (args);
                _currentScreenView.OnEnterBegin ();

                SetEnable();
                _currentScreenView.OnEnterEnd ();
                UpdateADBanner(_currentScreenView);
            }
        }

        public string GetCurrScreenName () {
            // Unity's overloaded bool test makes a destroyed view count as missing, too.
            if (!_currentScreenView) {
                return null;
            }
            return _currentScreenView.viewName;
        }

        public AY_ScreenView GetCurrScreen () {
            return _currentScreenView;
        }
                
        //========================================================================================
        // 可定制动画的快捷方法
        //========================================================================================

        public void GotoScreenForward(string Screen, object args = null)
        {
            // Asks for the predefined "screenForward" effect, which by default is SlideToLeft over
            // 0.5 s with easeInSine; "screenBack" below uses SlideToRight.
            GotoScreen(Screen, AY_Tween.Hash("name", "screenForward"), args);
        }

        public void GotoScreenBack(string Screen, object args = null)
        {
            GotoScreen(Screen, AY_Tween.Hash("name", "screenBack"), args);
        }

        //========================================================================================
        // Dlg 弹出对话框(Dialog)管理
        //========================================================================================

        private int GetDialogIndex (string name) {
            // Matches on the dialog key; with two open dialogs of one name, the lower one in the
            // stack is found.
            int count = dlgList.Count;
            int index = -1;
            for (int i = 0; i < count; i++) {
                if (dlgList[i].key == name) {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Matches by reference, which is how the load-updated handler finds the group of the view
        /// that raised the event.
        /// </summary>
        private DialogGroup GetDialogGroup (AY_DialogView dlgView) {
            DialogGroup dlg = null;
            foreach (DialogGroup d in dlgList) {
                if (d.view == dlgView) {
                    dlg = d;
                    break;
                }
            }
            return dlg;
        }

        /// <summary>
        /// Matching hud objects are collected first and then switched; a hud's GameObject name
        /// equals its configured name because AddViewToLayer strips the clone suffix.
        /// </summary>
        private void SetDisableHudsInteractable (bool interactable) {
            if (hudViewList.Count < 1) {
                return;
            }
            List<AY_HudView> tmpList = new List<AY_HudView>();
            foreach (AY_HudView h in hudViewList) {
                if (popupDisableHudList.IndexOf(h.name) > -1) {
                    tmpList.Add(h);
                }
            }
            foreach (AY_HudView h in tmpList) {
                h.interactable = interactable;
            }
        }

        /// <summary>
        /// The exposed view is picked while the closing entry is still in the list: the dialog
        /// under the top one, or the screen when only one dialog is open. That view then decides
        /// the banner state.
        /// </summary>
        private void OnDlgCloseComplete (object args) {
            AY_UIView exposeView = _currentScreenView;
            if (dlgList.Count > 1) {
                exposeView = dlgList[dlgList.Count - 2].view;
            }

            DialogGroup d = dlgList[closingIndex];
            d.view.OnExitEnd ();

            CloseView (d.view);
            SetEnable();

            // Only closing the top dialog changes what is exposed: closing the last dialog makes
            // the screen and the filtered huds interactive again, and otherwise the modal overlay
            // is handed down.
            if (closingIndex == dlgList.Count - 1) {
                if (dlgList.Count == 1) {
                    _currentScreenView.interactable = true;
                    SetDisableHudsInteractable (true);
                } else {
                    if (d.overlay != null && d.isModal) {
                        Transform t = d.overlay.transform;
                        // With dialogs [A, B] and children A, overlay, B, index 0 gives overlay,
                        // A, B, so once B is gone the overlay sits right under A, and A takes over
                        // the overlay reference.
                        t.SetSiblingIndex(dlgList.Count - 2);

                        dlgList[closingIndex - 1].overlay = d.overlay;
                        d.overlay = null;
                    }
                }
            }

            dlgList.Remove(d);
            UpdateADBanner(exposeView);
        }

        /// <summary>
        /// Out-of-range indices are ignored. The animated path disables input, begins the exit and
        /// transitions from the dialog back to the screen with Discard, and OnDlgCloseComplete
        /// finishes the close. The immediate path calls that completion directly.
        /// </summary>
        public void CloseDialog (int index, Hashtable effectArgs)
        {
            if (index < 0 || index > dlgList.Count - 1) {
                return;
            }
            closingIndex = index;

            DialogGroup d = dlgList[index];

            if (effectArgs == null) {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }

            AY_UIView exposeView = _currentScreenView;
            if (dlgList.Count > 1) {
                exposeView = dlgList[dlgList.Count - 2].view;
            }

            if (IsVaildEffectArgs(effectArgs))
            {
                SetDisable();
                d.view.OnExitBegin();

                if (effectArgs.Contains("enteranim") || effectArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(d.view.gameObject, _currentScreenView.gameObject,
                        true, effectArgs, this.OnDlgCloseComplete);
                }
                else
                {
                    AY_TransitionEffect.Transit(d.view.gameObject, _currentScreenView.gameObject,
                        AY_EffectType.Discard, effectArgs, this.OnDlgCloseComplete);
                }


                // Here the overlay's Close runs only when this is the sole open dialog and it is
                // modal.
                if (dlgList.Count < 2 && d.isModal) {
                    d.overlay.Close();
                }
            } else {
                // The completion removes the entry at once, so in the check below Count < 1 means
                // the dialog just closed was the last one.
                OnDlgCloseComplete(null);

                if (dlgList.Count < 1 && d.isModal) {
                    d.overlay.CloseNow();
                }
            }
        }

        /// <summary>
        /// Goes from the top down so the indices still to close stay valid; each uses effect None,
        /// so each removal finishes before the next index is used.
        /// </summary>
        public void CloseAllDialog () {
            int count = dlgList.Count;
            for (int i = count - 1; i >= 0; i--) {
                CloseDialog (i);
            }
        }

        public void CloseCurrDialog (AY_EffectType effectType = AY_EffectType.None) {
            if (dlgList.Count < 1) {
                return;
            }
            // Closes by the top dialog's key, resolved again through GetDialogIndex.
            CloseDialog(dlgList[dlgList.Count - 1].key, effectType);
        }

        public void CloseCurrDialog(Hashtable effectArgs) {
            if (dlgList.Count < 1) {
                return;
            }
            CloseDialog(dlgList[dlgList.Count - 1].key, effectArgs);
        }

        public void CloseCurrDialogByDef () {
            // The predefined "dialogClose" effect is FadeOut over 0.4 s with easeInSine by
            // default.
            CloseCurrDialog (AY_Tween.Hash ("name", "dialogClose"));
        }

        public void CloseDialog (string viewName, AY_EffectType effectType = AY_EffectType.None) {
            CloseDialog (GetDialogIndex (viewName), effectType);
        }

        public void CloseDialog (string viewName, Hashtable effectArgs) {
            CloseDialog (GetDialogIndex (viewName), effectArgs);
        }

        public void CloseDialog (int index, AY_EffectType effectType = AY_EffectType.None) {
            if (index < 0 || index > dlgList.Count - 1) {
                return;
            }
            CloseDialog(index, AY_Tween.Hash("effect", effectType));
        }

        // Dialog Methods

        private ModalOverlay AddOverlay () {
            // Returns the overlay for a modal dialog about to be added: one already held by an
            // open dialog is reused and raised, and a new one is made only when none is held.
            ModalOverlay overlay = null;
            ModalOverlay returnOverlay = null;

            if (dlgList.Count > 0) {
                // This loop clears the overlay reference on every open dialog. It keeps the overlay
                // that one of them holds. The result is that at most
                // one modal overlay exists at a time, and it is reused by being moved to the top
                // of the dialog layer.
                for (int i = dlgList.Count - 1; i > -1; i--) {
                    if (dlgList [i].overlay != null) overlay = dlgList [i].overlay;
                    dlgList [i].overlay = null;
                }

                if (overlay != null) {
                    returnOverlay = overlay;
                    returnOverlay.gameObject.transform.SetAsLastSibling ();
                }
            }

            // A new overlay is a full-stretch child of dialogLayer; BlurZoomOut selects the blur
            // component, and any other type falls back to a solid color overlay.
            if (returnOverlay == null) {
                GameObject ol = new GameObject ("overlay");
                // As the newest child it lands above the open dialogs and below the dialog added
                // right after it.
                ol.transform.SetParent (dialogLayer.transform);
                ol.AddComponent<RectTransform> ();
                AY_ViewUtil.TransformFullParent(ol.transform as RectTransform);

                if (modalOverlayDef.type == ModalOverlayType.BlurZoomOut) {
                    returnOverlay = ol.AddComponent<BlurZoomOutOverlay> ();
                } else {
                    returnOverlay = ol.AddComponent<SolidColorOverlay> ();
                }

                returnOverlay.Init (this);
            }

            return returnOverlay;
        }

        private void OnDlgOpenComplete (DialogGroup dlgGroup) {
            // Input comes back before OnEnterEnd runs, so the dialog's end-of-entry code already
            // sees input enabled.
            SetEnable();
            dlgGroup.view.OnEnterEnd ();
        }

        /// <summary>
        /// Runs once per dialog: the group is found by view reference, the handler unsubscribes and
        /// OnEnterBegin runs; then, after m_EffectPrepareFrame frames, the dialog becomes visible
        /// and transitions in from the screen.
        /// </summary>
        private void OnDlgViewLoadUpdated (AY_View v) {
            DialogGroup dlgGroup = GetDialogGroup (v as AY_DialogView);
            dlgGroup.view.onLoadUpdated.RemoveListener (this.OnDlgViewLoadUpdated);
            dlgGroup.view.OnEnterBegin ();

            WaitForFramesDo (m_EffectPrepareFrame, caller: () => {
                dlgGroup.view.alpha = 1;
                if (dlgGroup.effectArgs.Contains("enteranim") ||
                    dlgGroup.effectArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(_currentScreenView.gameObject, dlgGroup.view.gameObject,
                        true, dlgGroup.effectArgs, (object args) =>
                        {
                            OnDlgOpenComplete(dlgGroup);
                        });
                } 
                else
                {
                    AY_TransitionEffect.Transit(_currentScreenView.gameObject, dlgGroup.view.gameObject,
                        AY_EffectType.Insert, dlgGroup.effectArgs, (object args) =>
                        {
                            OnDlgOpenComplete(dlgGroup);
                        });
                }
            });
        }

        /// <summary>
        /// Resolves the effect args the same way GotoScreen does and turns off the filtered huds.
        /// The overlay is taken before the dialog view is added, so it ends up beneath the dialog.
        /// The view starts hidden at alpha 0 and is loaded.
        /// </summary>
        private void DoPopupDialog (string viewName, bool modal, Hashtable effectArgs, object args = null) {
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }

            SetDisableHudsInteractable (false);

            ModalOverlay overlay = null;
            if (modal) {
                overlay = AddOverlay ();
            }

            AY_DialogView dlgView = AddViewToLayer (dialogLayer, AY_ViewType.Dialog, viewName, 0) as AY_DialogView;
            dlgView.OnLoad (args);

            // The group is stored before the listener is attached, so OnDlgViewLoadUpdated can
            // find it by view reference.
            dlgList.Add (new DialogGroup (viewName, modal, overlay, dlgView, effectArgs));

            // The immediate branch below re-enables input at once; the animated one waits for
            // OnDlgOpenComplete.
            SetDisable();

            UpdateADBanner(dlgView);
            if (IsVaildEffectArgs(effectArgs))
            {
                dlgView.onLoadUpdated.AddListener (this.OnDlgViewLoadUpdated);
            } 
            else
            {
                dlgView.OnEnterBegin();
                dlgView.alpha = 1;
                SetEnable();
                dlgView.OnEnterEnd();
            }
        }

        // This method controls popup dialogs' steps.
        // 1. Add Modal Overlay, 2. OnLoad, 3. OnEnterBegin,
        // 4. OnEnterEnd
        public void PopupDialog (string viewName, Hashtable effectArgs, object args = null) {
            // Every PopupDialog overload passes modal true, which attaches an overlay; the
            // NonModal variants pass false and skip it.
            DoPopupDialog (viewName, true, effectArgs, args);
        }

        public void PopupDialog (string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null) {
            DoPopupDialog (viewName, true, AY_Tween.Hash("effect", effectType), args);
        }

        public void PopupDialogByDef (string viewName, object args = null) {
            // The predefined "dialogOpen" effect is FadeIn over 0.4 s with easeOutSine by default.
            DoPopupDialog (viewName, true, AY_Tween.Hash ("name", "dialogOpen"), args);
        }

        public void PopupDialogNonModal (string viewName, Hashtable effectArgs, object args = null) {
            DoPopupDialog (viewName, false, effectArgs, args);
        }

        public void PopupDialogNonModal (string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null) {
            DoPopupDialog (viewName, false, AY_Tween.Hash("effect", effectType), args);
        }

        public void PopupDialogNonModalByDef (string viewName, object args = null) {
            DoPopupDialog (viewName, false, AY_Tween.Hash ("name", "dialogOpen"), args);
        }

        public int GetDialogCount () {
            return dlgList.Count;
        }

        public string GetCurrDialogName () {
            // The newest dialog is last, so its key names the current one; null when none is open.
            return dlgList.Count > 0 ? dlgList [dlgList.Count - 1].key : null;
        }
        
        public AY_DialogView GetDialog (string viewName) {
            return GetDialog (GetDialogIndex(viewName));
        }

        /// <summary>
        /// Also returns null for the -1 that a failed name lookup produces.
        /// </summary>
        public AY_DialogView GetDialog (int index) {
            if (index < 0 || index > dlgList.Count - 1) {
                return null;
            }
            return dlgList [index].view as AY_DialogView;
        }

        //========================================================================================
        // Hud 悬浮界面管理
        //========================================================================================

        public void AddHud (string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null) {
            AddHud(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        /// <summary>
        /// The hud is appended and becomes the last one, the one GetCurrentHudName reports. Opening
        /// a hud does not call SetDisable; the animated path transitions in from the screen with
        /// Insert and ends in OnHudOpenComplete.
        /// </summary>
        public void AddHud (string viewName, Hashtable effectArgs, object args = null) {
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }

            AY_HudView hudView = AddViewToLayer (hudLayer, AY_ViewType.Hud, viewName, 0) as AY_HudView;
            hudView.OnLoad (args);
            hudViewList.Add (hudView);

            if (IsVaildEffectArgs(effectArgs))
            {
                hudView.OnEnterBegin ();
                hudView.alpha = 1;
                AY_TransitionEffect.Transit (_currentScreenView.gameObject, hudView.gameObject,
                                             AY_EffectType.Insert, effectArgs, this.OnHudOpenComplete);
            } 
            else
            {
                hudView.alpha = 1;
                hudView.OnEnterBegin ();
                hudView.OnEnterEnd ();
            }
        }

        private void OnHudOpenComplete (object args) {
            // Ends the entry of whichever hud is last in the list when the transition completes.
            hudViewList [hudViewList.Count - 1].OnEnterEnd ();
        }

        public string GetCurrentHudName () {
            return hudViewList.Count > 0 ? hudViewList [hudViewList.Count - 1].viewName : null;
        }

        /// <summary>
        /// Top down with effect None, so each removal is synchronous and the remaining indices stay
        /// valid.
        /// </summary>
        public void RemoveAllHud () {
            int count = hudViewList.Count;
            for (int i = count - 1; i >= 0; i --) {
                RemoveHud (i, AY_EffectType.None);               
            }
        }

        public void RemoveLastHud (AY_EffectType effectType = AY_EffectType.None) {
            if (hudViewList.Count > 0) {
                RemoveHud (hudViewList.Count - 1, effectType);
            }
        }

        public void RemoveLastHud (Hashtable effectArgs) {
            if (hudViewList.Count > 0) {
                RemoveHud (hudViewList.Count - 1, effectArgs);
            }
        }

        public void RemoveHud (string viewName, AY_EffectType effectType = AY_EffectType.None) {
            RemoveHud (GetHudIndex (viewName), effectType);
        }

        public void RemoveHud (string viewName, Hashtable effectArgs) {
            RemoveHud (GetHudIndex (viewName), effectArgs);
        }

        public void RemoveHud (AY_HudView view, AY_EffectType effectType = AY_EffectType.None) {
            RemoveHud (GetHudIndex (view.viewName), effectType);
        }

        public void RemoveHud (AY_HudView view, Hashtable effectArgs) {
            RemoveHud (GetHudIndex (view.viewName), effectArgs);
        }

        /// <summary>
        /// Index of the hud being removed, read by OnHudCloseComplete; a single slot, like
        /// closingIndex for dialogs.
        /// </summary>
        private int hudClosingIndex;

        /// <summary>
        /// Out-of-range indices are ignored; the animated path disables input, begins the exit and
        /// transitions from the hud to the screen with Discard, and the immediate path completes at
        /// once.
        /// </summary>
        public void RemoveHud (int index, Hashtable effectArgs) {
            if (index < 0 || index > hudViewList.Count - 1) {
                return;
            }
            hudClosingIndex = index;

            AY_HudView hudView = hudViewList [index];

            if (effectArgs == null) {
                effectArgs = AY_Tween.Hash ("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey ("name")) {
                effectArgs = GetPredefineEffect (effectArgs ["name"].ToString ());
            }

            if (IsVaildEffectArgs (effectArgs)) {
                SetDisable ();
                hudView.OnExitBegin ();

                AY_TransitionEffect.Transit (hudView.gameObject, _currentScreenView.gameObject,
                    AY_EffectType.Discard, effectArgs, this.OnHudCloseComplete);
            } else {
                OnHudCloseComplete (null);
            }
        }

        public void RemoveHud (int index, AY_EffectType effectType = AY_EffectType.None) {
            if (index < 0 || index > hudViewList.Count - 1) {
                return;
            }
            RemoveHud(index, AY_Tween.Hash ("effect", effectType));
        }

        /// <summary>
        /// SetEnable runs on both paths, including the immediate one where no SetDisable was
        /// called; the hud is then removed by reference.
        /// </summary>
        private void OnHudCloseComplete (object args) {
            AY_HudView hudView = hudViewList [hudClosingIndex];

            hudView.OnExitEnd ();

            CloseView(hudView);
            SetEnable();

            hudViewList.Remove (hudView);
        }

        /// <summary>
        /// Open huds in the order they were added; the last entry counts as current.
        /// </summary>
        private List<AY_HudView> hudViewList = new List<AY_HudView>();

        public AY_HudView GetHud (int index) {
            if (index < 0 || index > hudViewList.Count - 1) {
                return null;
            }
            return hudViewList [index];
        }

        public AY_HudView GetHud (string viewName) {
            return GetHud (GetHudIndex (viewName));
        }

        /// <summary>
        /// Compares viewName and returns the first match, or -1 when none matches.
        /// </summary>
        public int GetHudIndex (string viewName) {
            int count = hudViewList.Count;
            for (int i = 0; i < count; i ++) {
                if (viewName == hudViewList [i].viewName) {
                    return i;
                }
            }
            return -1;
        }

        public bool HasHud (string viewName) {
            return GetHudIndex (viewName) != -1;
        }

        public int GetHudCount () {
            return hudViewList.Count;
        }

        /// <summary>
        /// Single loading hud shared through static fields; loadingHudInit records whether it has
        /// been built yet.
        /// </summary>
        public static AY_HudView loadingInstance;
        private static bool loadingHudInit = false;

        public void DefAddHud (string Hud, object args = null)
        {
            // The predefined "hudOpen" effect is FadeIn over 0.4 s; "hudClose" below is FadeOut
            // over 0.4 s.
            AddHud (Hud, AY_Tween.Hash ("name", "hudOpen"), args);
        }
        public void DefRemoveHud (string Hud)
        {
            RemoveHud(Hud, AY_Tween.Hash("name", "hudClose"));
        }

        //========================================================================================
        // Loading 管理
        //========================================================================================

        private static void InitLoadingHud () {
            // Built once, on the first SetLoadingHud call, through main in the loading layer at
            // alpha 0, and kept inactive until it is opened.
            loadingHudInit = true;
            GameObject ld = main.GetLayer ("loading");
            loadingInstance = main.AddViewToLayer (ld, AY_ViewType.Loading, "LoadingHud", 0) as AY_HudView;
            loadingInstance.gameObject.SetActive (false);
        }

		/// <summary>
		/// Opening reloads the same instance with the cancel time (8 by default) and the back-key
		/// flag; closing only deactivates it, so it is never destroyed or cached here.
		/// </summary>
		public static void SetLoadingHud (bool ifOpen, float cancelTime = 8, bool ifAllowAndroidBackDirectly = false) {
            if (!loadingHudInit) {
                InitLoadingHud ();
            }

            if (ifOpen) {
                OpenLoadingHud (cancelTime, ifAllowAndroidBackDirectly);
            } else {
                CloseLoadingHud ();
            }
        }

		private static void OpenLoadingHud (float cancelTime, bool ifAllowAndroidBackDirectly) {
			loadingInstance.SetEnable();
            loadingInstance.gameObject.SetActive(true);
			// The keys the loading view reads from OnLoad.
			Dictionary<string, System.Object> loadingviewargs = new Dictionary<string, System.Object>()
			{
				{"cancel_time", cancelTime},
				{"allow_android_back_directly", ifAllowAndroidBackDirectly}
			};
            loadingInstance.OnLoad(loadingviewargs);
            // Set because the hud was built at alpha 0.
            loadingInstance.alpha = 1;
        }

        private static void CloseLoadingHud () {
            loadingInstance.gameObject.SetActive(false);
        }

        //========================================================================================
        // 消息提示框
        //========================================================================================

        private int msgViewId;

        /// <summary>
        /// Finds the finished message by its unique view name, unsubscribes, removes and closes it.
        /// Then the oldest queued entry is shown, so messages appear one at a time in arrival
        /// order.
        /// </summary>
        private void onMsgAnimComplete(string msgViewName)
        {
            IAY_MessageView removeMsgView = null;
            foreach (IAY_MessageView m in msgViewList)
            {
                if ((m as AY_View).viewName == msgViewName)
                {
                    removeMsgView = m;
                    break;
                }
            }
            removeMsgView.onAnimComplete.RemoveListener(onMsgAnimComplete);

            msgViewList.Remove(removeMsgView);
            CloseView(removeMsgView as AY_View);

            // 弹出队列中的显示对象
            if (stackedMsgEntityList.Count > 0) {
                MessageEntity msgEntity2 = stackedMsgEntityList[0];
                stackedMsgEntityList.Remove(msgEntity2);
                
                DoPopupMessage(msgEntity2);
            }
        }

        private void DoPopupMessage(MessageEntity msgEntity) {
            // The counter keeps view names unique across messages of the same kind.
            msgViewId++;
			GameObject ld = this.GetLayer("msg");
            // The prefab name is kind plus "Message", so kind "Info" loads "InfoMessage", and the
            // instance is renamed "InfoMessage_3" for the third message. The view is added through
            // main, not this instance.
            IAY_MessageView msgView = AY_ViewManager.main.AddViewToLayer(ld, AY_ViewType.Message, msgEntity.kind + "Message") as IAY_MessageView;
			(msgView as AY_View).SetViewName(msgEntity.kind + "Message_" + msgViewId);

			msgViewList.Add (msgView);
			msgView.Show (msgEntity.msg, msgEntity.title, msgEntity.args);
			// Subscribed after Show; the completion handler finds this view by the renamed view
			// name.
			msgView.onAnimComplete.AddListener (onMsgAnimComplete);
		}

        /// <summary>
        /// Queues while any message is showing; otherwise shows at once.
        /// </summary>
        public void PopupMessage(string kind, string msg, string title = null, object args = null) {
            MessageEntity msgEntity = new MessageEntity(kind, msg, title, args);
            if (msgViewList.Count > 0) {
                stackedMsgEntityList.Add(msgEntity);
            } else {
                DoPopupMessage(msgEntity);
            }
        }

		public static void ShowMessage(string kind, string msg, string title = null, object args = null) {
			// Static shortcut that requires main to resolve to a manager.
			main.PopupMessage (kind, msg, title, args);
		}

        //=================== EVENT ========================//

        public void Dispatch(System.Object eventType)
        {
            // Forwards with null data.
            Dispatch(eventType, null);
        }

        public void Dispatch(System.Object eventType, System.Object data)
        {
            dispatcher.Dispatch(eventType, data);
        }

        public void AddListener(System.Object eventType, AY_EventHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }

        public void AddListener(System.Object eventType, AY_EmptyHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }

        public void RemoveListener(System.Object eventType, AY_EventHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }

        public void RemoveListener(System.Object eventType, AY_EmptyHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }

        public void RemoveListenerOfObject(System.Object obj)
        {
            dispatcher.RemoveListenerOfObject(obj);
        }

        public bool HasListener(System.Object eventType, AY_EventHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }

        public bool HasListener(System.Object eventType, AY_EmptyHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }

        public void UpdateListener(bool toAdd, System.Object eventType, AY_EventHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }

        public void UpdateListener(bool toAdd, System.Object eventType, AY_EmptyHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }

        //=================== Update ========================//

        void Update()
        {
            // Unity reports the Android back button as Escape. The framework hook gets first
            // claim; only when it returns false does the top dialog or screen get the message.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!RalbeVex.Public.AY_RalbeVex.OnAndroidBack())
                {
                    AY_View cur = this.GetCurrScreenOrDialog();
                    if (cur != null)
                    {
                        // Either the manager accepts input, or the current view is marked to
                        // ignore its parent's interactable state.
                        if (interactable || (!interactable && cur.ignoreParentInteractable))
                        {
                            // Skipped while any touch is active.
                            if (Input.touchCount > 0)
                            {
                                return;
                            }

                            // SendMessage with default options logs an error when the view has no
                            // OnAndroidBack method.
                            cur.SendMessage("OnAndroidBack");
                        }
                    }
                }
            }
        }
        
        #endregion

        #region editor/gen

        /// <summary>
        /// Extra key/value pair that GetPredefineEffect adds to the effect Hashtable as strings.
        /// </summary>
        [System.Serializable]
        public class EffectVarItem {
            public string key;
            public string value;
        }

        /// <summary>
        /// Serialized description of a named effect that GetPredefineEffect turns into Hashtable
        /// args; type, ease and duration map to "effect", "easetype" and "time".
        /// </summary>
        [System.Serializable]
        public class EffectDef {
            public string name;
            public AY_EffectType type;
            public float duration = 0.3f;
            public AY_Tween.EaseType ease = AY_Tween.EaseType.linear;
            public EffectVarItem[] vars = new EffectVarItem[]{};

            public EffectDef(string name,
                             AY_EffectType type = AY_EffectType.None,
                             float duration = 0.3f,
                             AY_Tween.EaseType ease = AY_Tween.EaseType.linear) {
                this.name = name;
                this.type = type;
                this.duration = duration;
                this.ease = ease;
            }
        }

        /// <summary>
        /// Frames waited between a screen's or dialog's OnEnterBegin and the start of its
        /// transition, limited to 1 to 60 in the inspector.
        /// </summary>
        [SerializeField]
        [Range(1, 60)]
        private int m_EffectPrepareFrame = 5;
        /// <summary>
        /// Default named effects; the first six are the names that the shortcut and ByDef methods
        /// in this class ask for.
        /// </summary>
        [SerializeField]
        public EffectDef[] m_PredefineEffect = new EffectDef[]{
            new EffectDef("screenForward",
                          type: AY_EffectType.SlideToLeft,
                          duration: 0.5f,
                          ease: AY_Tween.EaseType.easeInSine
                         ),
            new EffectDef("screenBack",
                          type: AY_EffectType.SlideToRight,
                          duration: 0.5f,
                          ease: AY_Tween.EaseType.easeInSine
                         ),
            new EffectDef("dialogOpen",
                          type: AY_EffectType.FadeIn,
                          duration: 0.4f,
                          ease: AY_Tween.EaseType.easeOutSine
                         ),
            new EffectDef("dialogClose",
                          type: AY_EffectType.FadeOut,
                          duration: 0.4f,
                          ease: AY_Tween.EaseType.easeInSine
                         ),
            new EffectDef("hudOpen",
                          type: AY_EffectType.FadeIn,
                          duration: 0.4f,
                          ease: AY_Tween.EaseType.easeOutSine
                         ),
            new EffectDef("hudClose",
                          type: AY_EffectType.FadeOut,
                          duration: 0.4f,
                          ease: AY_Tween.EaseType.easeInSine
                         ),
            new EffectDef("subViewOpen",
                          type: AY_EffectType.FadeIn,
                          duration: 0.3f,
                          ease: AY_Tween.EaseType.easeOutSine
                         ),
            new EffectDef("subViewClose",
                          type: AY_EffectType.FadeOut,
                          duration: 0.3f,
                          ease: AY_Tween.EaseType.easeInSine
                         )
        };

        #endregion

        /// <summary>
        /// Open dialogs in opening order, with the top one last.
        /// </summary>
        private List<DialogGroup> dlgList = new List<DialogGroup>();
        /// <summary>
        /// Messages waiting while another message is on display, shown oldest first.
        /// </summary>
        private List<MessageEntity> stackedMsgEntityList = new List<MessageEntity>();

        /// <summary>
        /// Message views now showing; PopupMessage queues whenever this is not empty.
        /// </summary>
        private List<IAY_MessageView> msgViewList = new List<IAY_MessageView>();
    }
}
