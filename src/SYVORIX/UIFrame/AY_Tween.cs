using System.Collections;

namespace SYVORIX.UIFrame
{
    public static class AY_Tween
    {
        public enum EaseType
        {
            linear,
            easeInSine,
            easeOutSine
        }

        /// <summary>
        /// Builds the argument table of a transition from key, value pairs.
        /// </summary>
        public static Hashtable Hash(params object[] args)
        {
            Hashtable table = new Hashtable();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                table[args[i]] = args[i + 1];
            }
            return table;
        }
    }
}
