/*
 * MonoBehaviour singleton whose Inspector fields set the look of the ad banner background and
 * button, and which passes app events on to subclasses. The first instance to Awake becomes the
 * static instance. Static getters read its fields and fall back to fixed defaults when no instance
 * exists, so callers can use them at any time. The *Inter static methods forward to protected
 * virtual hooks that subclasses override; the base hooks do nothing or return false.
 */
using UnityEngine;
using SimpleJSON;

namespace RalbeVex.Public
{
    public class AY_BaseGameApp : MonoBehaviour
    {
        private static AY_BaseGameApp instance;

        [SerializeField]
        private bool isAdBannerBGShow = false;

        [SerializeField]
        private Color adBannerBGColor;

        [SerializeField]
        private Sprite adBannerBGImage;

        [SerializeField]
        private bool isAdBannerButtonShow = false;

        [SerializeField]
        private Color adBannerButtonColor = new Color(1, 1, 1);

        [SerializeField]
        private string adBannerButtonText = string.Empty;

        [SerializeField]
        private Font adBannerButtonTextFont = null;

        [SerializeField]
        private Color adBannerButtonTextColor = new Color(1, 1, 1);

        [SerializeField]
        private int adBannerButtonTextSize = 35;

        /// <summary>
        /// Read through GetNotificationEnabled, which reports false when no instance exists.
        /// </summary>
        [SerializeField]
        private bool NotificationEnabled = true; //host app can disable notification

        protected void Awake()
        {
            // A later copy destroys its own GameObject, so only the first instance stays.
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
            }
            // Keeps the kept instance alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }


        public static AY_BaseGameApp GetInstance()
        {
            return instance;
		}

        public static bool IsADBannerBGShow()
        {
            if (instance == null)
            {
                return false;
            }
            return instance.isAdBannerBGShow;
        }

        public static Color GetADBannerBGColor()
        {
            if (instance == null)
            {
                return new Color(1, 1, 1);
            }
            return instance.adBannerBGColor;
        }

        public static Sprite GetADBannerBGImage()
        {
            if (instance == null)
            {
                return null;
            }
            return instance.adBannerBGImage;
        }

        public static bool IsADBannerButtonShow()
        {
            if (instance == null)
            {
                return false;
            }
            return instance.isAdBannerButtonShow;
        }

        public static Color GetADBannerButtonColor()
        {
            if (instance == null)
            {
                return new Color(1, 1, 1);
            }
            return instance.adBannerButtonColor;
        }

        public static string GetAdBannerButtonText()
        {
            if (instance == null)
            {
                return string.Empty;
            }
            return instance.adBannerButtonText;
        }

        public static int GetAdBannerButtonTextSize()
        {
            if (instance == null)
            {
                // Without an instance the size is 46, while a new component's Inspector default is
                // 35.
                return 46;
            }
            return instance.adBannerButtonTextSize; 
        }

        public static Font GetAdBannerButtonTextFont()
        {
            // Falls back to Unity's built-in Arial font when no instance exists or no font was
            // assigned.
            if (instance == null || instance.adBannerButtonTextFont == null) {
                return Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            }
            return instance.adBannerButtonTextFont;
        }

        public static Color GetAdBannerButtonTextColor()
        {
            if (instance == null)
            {
                return new Color(1, 1, 1);
            }
            return instance.adBannerButtonTextColor;
        }


        //处理从留存广告跳转到应用的actionJson
        public static bool DealRedeemActionInter(JSONNode actionJson)
        {
            // Without an instance the action is reported as not handled.
            if (instance == null)
            {
                return false;
            }
            return instance.DealRedeemAction(actionJson);
        }

        public static bool GetNotificationEnabled()
        {
            if (instance == null) return false;

            return instance.NotificationEnabled;
        }

        protected virtual bool DealRedeemAction(JSONNode actionJson)
        {
            // Subclasses return true when they consumed the action JSON.
            bool handled = false;
            return handled;
        }


        public static void OnVersionUpdateInter()
        {
            // Does nothing when no instance exists.
            if(instance != null)
            {
                instance.OnVersionUpdate();
            }
        }

        protected virtual void OnVersionUpdate()
        {

        }

        public static void OnADBannerButtonClickInter()
        {
            // The click reaches the hook only when an instance exists and the ad banner is not
            // already showing.
            if (instance != null && !AY_AdsUtils.IsADBannerAlreadyShow())
            {
                instance.OnADBannerButtonClick();
            }
        }


        protected virtual void OnADBannerButtonClick()
        {

        }
				
				
    }
}
