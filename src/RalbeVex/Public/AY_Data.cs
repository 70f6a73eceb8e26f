/*
 * Settings and saved progress live in one in-memory JSON object per category, loaded from that
 * category's file on first access and cached in categs. The typed getters and setters all go
 * through GetCateg. Setters change only memory unless saveNow writes the whole category back to
 * disk. Init fills the two settings categories from the shipped resource; because they are already
 * cached, their files on disk are not read until the next Init.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Key/value categories kept as one JSON file each under Application.persistentDataPath; the
    /// settings categories come from the shipped file Resources/RalbeVexSettings.json.
    /// </summary>
    public class AY_Data
    {
        public const string STR_SYS = "sys";
        private const string SETTINGS_FILE = "RalbeVexSettings";

        private static Dictionary<string, JSONClass> categs = new Dictionary<string, JSONClass>();

        /// <summary>
        /// Forgets what is in memory (saved categories are read again when next used); appcfg and
        /// appparams are taken from the shipped settings file.
        /// </summary>
        public static void Init()
        {
            // Clearing drops unsaved changes in every category.
            categs.Clear();
            JSONNode settings = JSONNode.Parse(Resources.Load<TextAsset>(SETTINGS_FILE).text);
            categs[AY_Const.CATEG_CFG] = (JSONClass)settings[AY_Const.CATEG_CFG];
            categs[AY_Const.CATEG_APP_PARAMS] = (JSONClass)settings[AY_Const.CATEG_APP_PARAMS];
        }

        private static string PathOf(string categ)
        {
            // Example: category "sys" maps to persistentDataPath/AY_Data/sys.json.
            return Path.Combine(Application.persistentDataPath, "AY_Data", categ + ".json");
        }

        private static JSONClass GetCateg(string categ)
        {
            JSONClass node;
            if (!categs.TryGetValue(categ, out node))
            {
                string file = PathOf(categ);
                // A missing file gives an empty category, which is then cached like a loaded one.
                node = File.Exists(file) ? (JSONClass)JSONNode.Parse(File.ReadAllText(file)) : new JSONClass();
                categs[categ] = node;
            }
            return node;
        }

        private static void Save(string categ)
        {
            string file = PathOf(categ);
            // The AY_Data folder may not exist before the first save; creating a folder that
            // already exists does nothing.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, GetCateg(categ).ToString());
        }

        private static void Set(string categ, string key, JSONNode value, bool saveNow)
        {
            // Without saveNow, the value stays in memory and is written only when a later save of
            // the same category happens.
            GetCateg(categ)[key] = value;
            if (saveNow)
            {
                Save(categ);
            }
        }

        public static JSONNode GetJsonNode(string categ)
        {
            return GetCateg(categ);
        }

        public static int GetInt(string categ, string key, int def)
        {
            JSONNode node = GetCateg(categ)[key];
            // A missing key yields def; for example, GetInt("sys", "ad_banner_height", -1) is -1
            // until that key is set.
            return node == null ? def : node.AsInt;
        }

        public static bool GetBool(string categ, string key, bool def)
        {
            JSONNode node = GetCateg(categ)[key];
            return node == null ? def : node.AsBool;
        }

        public static string GetString(string categ, string key, string def)
        {
            JSONNode node = GetCateg(categ)[key];
            return node == null ? def : node.Value;
        }

        public static void SetInt(string categ, string key, int value, bool saveNow)
        {
            Set(categ, key, value, saveNow);
        }

        public static void SetBool(string categ, string key, bool value, bool saveNow)
        {
            Set(categ, key, value, saveNow);
        }

        public static void SetString(string categ, string key, string value, bool saveNow)
        {
            Set(categ, key, value, saveNow);
        }

        public static void DeleteKey(string categ, string key, bool saveNow)
        {
            GetCateg(categ).Remove(key);
            if (saveNow)
            {
                Save(categ);
            }
        }
    }
}
