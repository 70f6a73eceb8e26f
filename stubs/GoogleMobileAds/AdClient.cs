// Stand-in for the Google Mobile Ads SDK's shared client code: the load and the events that every
// ad has. An ad request answers on a later engine frame: loaded for a unit id, failed for none.
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public abstract class AdClient
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected bool loaded;
        protected bool destroyed;

        protected void Load(string unitId)
        {
            loaded = false;
            AdRunner.NextFrame(() =>
            {
                if (destroyed)
                {
                    return;
                }
                if (string.IsNullOrEmpty(unitId))
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        protected void RaiseOpening()
        {
            OnAdOpening?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseClosed()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    /// <summary>Runs the SDK's answers on the engine's frames, from a hidden object.</summary>
    internal class AdRunner : MonoBehaviour
    {
        private static AdRunner instance;

        internal static void NextFrame(Action action)
        {
            if (!instance)
            {
                var go = new GameObject("GoogleMobileAds");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdRunner>();
            }
            instance.StartCoroutine(Run(action));
        }

        private static IEnumerator Run(Action action)
        {
            yield return null;
            action();
        }
    }
}
