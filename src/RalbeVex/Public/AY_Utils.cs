using System;
using System.Collections;
using UnityEngine;
using SYVORIX.UIFrame;

namespace RalbeVex.Public
{
    public class AY_Utils
    {
        /// <summary>The GameObject of the first Canvas in the scene, or null.</summary>
        public static GameObject GetCanvasRoot()
        {
            Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
            return canvas != null ? canvas.gameObject : null;
        }

        /// <summary>Pops the dialog "AlertDialog" showing the three texts; its button closes it and calls back.</summary>
        public static void OpenAlertDialog(string title, string message, string button, Action callback)
        {
            Hashtable args = new Hashtable();
            args["title"] = title;
            args["message"] = message;
            args["button"] = button;
            args["callback"] = callback;
            AY_ViewManager.main.PopupDialogByDef("AlertDialog", args);
        }

        /// <summary>1 on iOS, 2 on Android.</summary>
        public static int GetTargetType()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 2;
        }

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>An id made for this install on first use and kept in sys.</summary>
        public static string GetDeviceUuid()
        {
            string uuid = AY_Data.GetString(AY_Data.STR_SYS, "device_uuid", string.Empty);
            if (uuid == string.Empty)
            {
                uuid = Guid.NewGuid().ToString();
                AY_Data.SetString(AY_Data.STR_SYS, "device_uuid", uuid, true);
            }
            return uuid;
        }
    }
}
