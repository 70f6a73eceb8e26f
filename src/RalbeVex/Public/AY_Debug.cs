using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>SDK logging: printed through Debug only while debug is on (AY_RalbeVex.SetDebug).</summary>
    public class AY_Debug
    {
        public static bool isDebug = false;

        public static void Log(object message)
        {
            if (isDebug)
            {
                Debug.Log(message);
            }
        }

        public static void LogWarning(object message)
        {
            if (isDebug)
            {
                Debug.LogWarning(message);
            }
        }
    }
}
