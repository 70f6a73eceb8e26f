using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using RalbeVex.Public;

namespace RalbeVex.Private
{
    /// <summary>Calls into the SDK's Android side through the engine's Android bridge.</summary>
    public class AY_Android
    {
        public const string JAVA_CLASS = "com.ralbevex.sdk.AYAndroid";

        /// <summary>Plays a sound file (a Resources path) on the device.</summary>
        public static void PlaySound(string path)
        {
            new AndroidJavaClass(JAVA_CLASS).CallStatic("playSound", path);
        }

        /// <summary>The smart banner's height in device pixels; sys ad_banner_height (backdoor resizebanner) wins.</summary>
        public static int GetSmartBannerHeightPixel()
        {
            int height = AY_Data.GetInt(AY_Data.STR_SYS, "ad_banner_height", -1);
            if (height >= 0)
            {
                return height;
            }
            return new AndroidJavaClass(JAVA_CLASS).CallStatic<int>("getSmartBannerHeightPixel");
        }

        /// <summary>AdMob's test device id: the upper-case MD5 hex of the device id.</summary>
        public static string GetAdmobDeviceId()
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(AY_Utils.GetDeviceId())));
        }
    }
}
