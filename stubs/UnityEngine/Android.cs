// Stand-in for Unity's Android bridge: there is no device here. Calls are printed; a value-returning
// call answers what a plain phone of this Screen would (the smart banner is 50dp high), else the
// type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string className;

        /// <summary>The last call made through the bridge, "class.method".</summary>
        public static string lastCall;

        public void CallStatic(string methodName, params object[] args)
        {
            lastCall = className + "." + methodName;
            Debug.Log("Android: " + methodName + (args.Length > 0 ? " " + string.Join(",", args) : string.Empty));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            lastCall = className + "." + methodName;
            if (methodName == "getSmartBannerHeightPixel")
            {
                return (T)(object)Mathf.RoundToInt(50 * Screen.dpi / 160);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }
}
