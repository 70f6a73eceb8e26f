using UnityEngine;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>The game's strings, from Resources/Localization/en; a missing key reads as itself.</summary>
    public class AY_Localization
    {
        private static JSONNode strings;

        /// <summary>The text for key, with args formatted in when given.</summary>
        public static string GetText(string key, params object[] args)
        {
            if (strings == null)
            {
                strings = JSONNode.Parse(Resources.Load<TextAsset>("Localization/en").text);
            }
            string text = strings[key] ?? key;
            return args == null ? text : string.Format(text, args);
        }
    }
}
