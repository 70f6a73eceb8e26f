// Stand-in for the Chartboost SDK's settings asset: the app ids and secrets set in the editor,
// here plain placeholder values.
namespace ChartboostSDK
{
    public class CBSettings
    {
        public static string iOSAppId = "cb-ios-app-id";
        public static string iOSAppSecret = "cb-ios-app-secret";
        public static string androidAppId = "cb-android-app-id";
        public static string androidAppSecret = "cb-android-app-secret";

        public static string getIOSAppId() { return iOSAppId; }
        public static string getIOSAppSecret() { return iOSAppSecret; }
        public static string getSelectAndroidAppId() { return androidAppId; }
        public static string getSelectAndroidAppSecret() { return androidAppSecret; }
    }
}
