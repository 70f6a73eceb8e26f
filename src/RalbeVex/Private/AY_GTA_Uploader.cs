using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Queues analytics events for upload. The analytics server is not rebuilt: events stay queued
    /// and are printed while debug is on.
    /// </summary>
    public class AY_GTA_Uploader
    {
        public static readonly List<string> queue = new List<string>();
        private static bool isDebug = false;

        public static void SetDebug(bool open)
        {
            isDebug = open;
        }

        public static void AddEvent(string category, string action, string label)
        {
            string evt = category + "," + action + "," + label;
            queue.Add(evt);
            if (isDebug)
            {
                Debug.Log("AY_GTA " + evt);
            }
        }
    }
}
