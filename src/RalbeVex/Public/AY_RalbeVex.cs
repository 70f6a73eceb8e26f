using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    public class AY_RalbeVex
    {
        private const string KEY_LAST_VER = "last_ver";

        private static int versionBeforeUpdate;

        /// <summary>Loads the data and settings and records this run's app version (appcfg ver).</summary>
        public static void Init()
        {
            AY_Data.Init();
            int ver = AY_Data.GetInt(AY_Const.CATEG_CFG, "ver", AY_Const.ver);
            // A first install is no update: it counts as the version before.
            versionBeforeUpdate = AY_Data.GetInt(AY_Data.STR_SYS, KEY_LAST_VER, ver);
            AY_Data.SetInt(AY_Data.STR_SYS, KEY_LAST_VER, ver, true);
        }

        /// <summary>The app version that the previous run recorded.</summary>
        public static int GetVersionBeforeUpdate()
        {
            return versionBeforeUpdate;
        }

        public static void SetDebug(int open)
        {
            AY_Debug.isDebug = open != 0;
        }

        /// <summary>True only when the SDK used the back key itself; it shows nothing of its own outside the views, so never.</summary>
        public static bool OnAndroidBack()
        {
            return false;
        }

        public static void MoveTaskToBack()
        {
            new AndroidJavaClass(AY_Android.JAVA_CLASS).CallStatic("moveTaskToBack");
        }
    }
}
