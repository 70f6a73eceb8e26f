using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The loading HUD. OnLoad args: "cancel_time" (seconds until it closes by itself) and
    /// "allow_android_back_directly" (the back key closes it at once).
    /// </summary>
    public class LoadingHud : AY_HudView
    {
        private bool allowAndroidBackDirectly;
        private Coroutine cancelRoutine;

        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            Dictionary<string, object> loadArgs = (Dictionary<string, object>)args;
            allowAndroidBackDirectly = (bool)loadArgs["allow_android_back_directly"];

            // Opening again while open starts the cancel time over.
            if (cancelRoutine != null)
            {
                StopCoroutine(cancelRoutine);
            }
            cancelRoutine = StartCoroutine(CancelAfter(System.Convert.ToSingle(loadArgs["cancel_time"])));
        }

        private IEnumerator CancelAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            AY_ViewManager.SetLoadingHud(false);
        }

        void Update()
        {
            if (allowAndroidBackDirectly && Input.GetKeyDown(KeyCode.Escape))
            {
                AY_ViewManager.SetLoadingHud(false);
            }
        }
    }
}
