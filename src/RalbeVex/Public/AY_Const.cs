/*
 * Shared constants: service endpoints, a version number, and the category names passed as the
 * first argument to AY_Data reads and writes.
 */
namespace RalbeVex.Public
{
    public class AY_Const
    {
        public const string baseUrl =  "https://service.example";
        public const int ver = 100;

        
        public const string activeUrl = "https://service.example/a/";
        public const string linkUrl = "https://service.example/l/";
        public const string fbUrl = "https://service.example/fb2/";

        /// <summary>
        /// The sys category holds the debug overrides written by AY_Backdoor.
        /// </summary>
        public const string CATEG_SYS = "sys";
        public const string CATEG_APP_RECORDER = "apprecorder";
        public const string CATEG_CFG = "appcfg";
        public const string CATEG_APP_PARAMS = "appparams";
    }

}
