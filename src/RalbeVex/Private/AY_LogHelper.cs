using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>Keeps and prints the SDK's reports (the backdoor's getdata).</summary>
    public class AY_LogHelper
    {
        public static readonly List<string> logs = new List<string>();

        public static void AddLog(string log)
        {
            logs.Add(log);
            Debug.Log("AY_LogHelper: " + log);
        }
    }
}
