// Stand-in for the Google Mobile Ads SDK's ad formats (banner, interstitial, rewarded video): no
// network and nothing drawn. A shown full-screen ad stays open until the host calls Close().
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView : AdClient
    {
        private string unitId;
        private bool shown = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
        }

        /// <summary>Whether the banner is on the screen: loaded, not hidden, not destroyed.</summary>
        public bool visible { get { return loaded && shown && !destroyed; } }

        public void LoadAd(AdRequest request)
        {
            Load(unitId);
        }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }
    }

    public class InterstitialAd : AdClient
    {
        private string unitId;
        private bool showing;

        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        public void SetInAppPurchaseProcessor(IDefaultInAppPurchaseProcessor processor)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load(unitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded && !destroyed)
            {
                loaded = false;
                showing = true;
                RaiseOpening();
            }
        }

        /// <summary>Host side: the player dismisses the ad.</summary>
        public void Close()
        {
            if (showing)
            {
                showing = false;
                RaiseClosed();
            }
        }
    }

    public class RewardBasedVideoAd : AdClient
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        private bool showing;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                showing = true;
                RaiseOpening();
                OnAdStarted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Host side: the video ends; a reward is given when the player watched it through.</summary>
        public void Close(Reward reward)
        {
            if (showing)
            {
                showing = false;
                if (reward != null)
                {
                    OnAdRewarded?.Invoke(this, reward);
                }
                RaiseClosed();
            }
        }
    }
}
