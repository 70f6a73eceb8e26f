/*
 * Turns game actions into analytics events by passing a fixed category and action, plus a label,
 * to AY_GTA_Uploader.AddEvent. Each method makes one call and keeps no state. The setting methods
 * put their on or off state into the label.
 */
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>Analytics events, handed to AY_GTA_Uploader as category, action and label.</summary>
    public class AY_GTA
    {
        public static void TrackeventScreenEnter(string screen)
        {
            AY_GTA_Uploader.AddEvent("screen", "enter", screen);
        }

        public static void TrackeventDailyLevelEnter(int state, string from)
        {
            // The label joins the source and the state with a colon, so from "menu" and state 2
            // give "menu:2".
            AY_GTA_Uploader.AddEvent("daily_level", "enter", from + ":" + state);
        }

        public static void TrackeventStartClick(string button)
        {
            AY_GTA_Uploader.AddEvent("start", "click", button);
        }

        public static void TrackeventSetMusicOn()
        {
            AY_GTA_Uploader.AddEvent("setting", "music", "on");
        }

        public static void TrackeventSetMusicOff()
        {
            AY_GTA_Uploader.AddEvent("setting", "music", "off");
        }

        public static void TrackeventSetSoundOn()
        {
            AY_GTA_Uploader.AddEvent("setting", "sound", "on");
        }

        public static void TrackeventSetSoundOff()
        {
            AY_GTA_Uploader.AddEvent("setting", "sound", "off");
        }

        public static void TrackeventAdView(string adType, string network)
        {
            // The ad type fills the action slot and the network fills the label.
            AY_GTA_Uploader.AddEvent("ad_view", adType, network);
        }

        public static void TrackeventAdClick(string adType, string network)
        {
            AY_GTA_Uploader.AddEvent("ad_click", adType, network);
        }
    }
}
