using System.Collections.Generic;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// In-app purchase keys and state. Billing is not rebuilt: nothing is ever bought, so the
    /// store of owned products (category "iap") only changes by being cleared.
    /// </summary>
    public class AY_IAPMgr
    {
        private const string CATEG_IAP = "iap";

        /// <summary>Set by the backdoor's buyfree / buyfreeclose.</summary>
        public static bool isTestMode = false;

        /// <summary>The product keys of the settings (appcfg iap_keys).</summary>
        public static List<string> GetAllIapKeys()
        {
            List<string> keys = new List<string>();
            foreach (JSONNode key in AY_Data.GetJsonNode(AY_Const.CATEG_CFG)["iap_keys"])
            {
                keys.Add(key.Value);
            }
            return keys;
        }

        /// <summary>Clears the stored non-consumable purchases (consumables are never stored).</summary>
        public static void RestAllUnConsumableProduct()
        {
            foreach (string key in GetAllIapKeys())
            {
                AY_Data.DeleteKey(CATEG_IAP, key, true);
            }
        }
    }
}
