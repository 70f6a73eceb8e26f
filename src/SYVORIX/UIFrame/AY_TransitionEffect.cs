using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Runs a view transition on the engine's frames (coroutines of the main view manager) and
    /// calls back when it is done. Args: "effect" (AY_EffectType), "time" (seconds), "easetype".
    /// </summary>
    public static class AY_TransitionEffect
    {
        public const float DefaultTime = 0.3f;

        /// <summary>
        /// Insert moves the view coming in (to), Discard the view leaving (from): a fade on its
        /// alpha, a slide on its position across the screen width. None calls back at once.
        /// </summary>
        public static void Transit(GameObject from, GameObject to, AY_EffectType insertOrDiscard, Hashtable args,
                                   System.Action<object> onComplete)
        {
            AY_EffectType effect = (AY_EffectType)System.Enum.Parse(typeof(AY_EffectType), args["effect"].ToString());
            if (effect == AY_EffectType.None)
            {
                onComplete(args);
                return;
            }
            bool insert = insertOrDiscard != AY_EffectType.Discard;
            AY_View view = (insert ? to : from).GetComponent<AY_View>();
            AY_ViewManager.main.StartCoroutine(Run(view, effect, insert, args, onComplete));
        }

        /// <summary>
        /// The views' own enter/exit animations ("enteranim", "exitanim") need an animator, which
        /// is not here: this waits for the args' time and calls back.
        /// </summary>
        public static void TransitWithViewAnim(GameObject from, GameObject to, bool waitForAnim, Hashtable args,
                                               System.Action<object> onComplete)
        {
            AY_ViewManager.main.StartCoroutine(Run(null, AY_EffectType.None, true, args, onComplete));
        }

        private static IEnumerator Run(AY_View view, AY_EffectType effect, bool insert, Hashtable args,
                                       System.Action<object> onComplete)
        {
            float time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : DefaultTime;
            AY_Tween.EaseType ease = args.ContainsKey("easetype")
                ? (AY_Tween.EaseType)System.Enum.Parse(typeof(AY_Tween.EaseType), args["easetype"].ToString())
                : AY_Tween.EaseType.linear;
            Vector2 home = view != null ? view.rectTransform.anchoredPosition : Vector2.zero;

            for (float t = 0; t < time; t += Time.deltaTime)
            {
                Apply(view, effect, insert, home, Ease(ease, t / time));
                yield return null;
            }
            Apply(view, effect, insert, home, 1);
            if (view != null && !insert)
            {
                // The view that slid out is put back for when it is shown again from the cache.
                view.rectTransform.anchoredPosition = home;
            }
            onComplete(args);
        }

        /// <summary>
        /// Sets the view at progress p (0 to 1) of the effect.
        /// </summary>
        private static void Apply(AY_View view, AY_EffectType effect, bool insert, Vector2 home, float p)
        {
            // Progress of being shown: 0 = out, 1 = in place.
            float shown = insert ? p : 1 - p;
            if (effect == AY_EffectType.FadeIn || effect == AY_EffectType.FadeOut)
            {
                view.alpha = effect == AY_EffectType.FadeIn ? p : 1 - p;
            }
            else if (effect == AY_EffectType.SlideToLeft || effect == AY_EffectType.SlideToRight)
            {
                // Sliding to the left, a view comes in from the right and leaves to the left.
                float side = (effect == AY_EffectType.SlideToLeft) == insert ? 1 : -1;
                view.rectTransform.anchoredPosition = home + new Vector2(side * Screen.width * (1 - shown), 0);
            }
        }

        private static float Ease(AY_Tween.EaseType ease, float t)
        {
            if (ease == AY_Tween.EaseType.easeInSine)
            {
                return 1 - Mathf.Cos(t * Mathf.PI / 2);
            }
            if (ease == AY_Tween.EaseType.easeOutSine)
            {
                return Mathf.Sin(t * Mathf.PI / 2);
            }
            return t;
        }
    }
}
