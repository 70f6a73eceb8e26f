// Stand-in for the Facebook SDK (Facebook.Unity): the sign-in service cannot be had here, so no
// one is ever signed in; an app invite is asked for and reported, nothing more.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static class Mobile
        {
            /// <summary>The link of the last invite dialog asked for.</summary>
            public static Uri lastAppInvite;

            public static void AppInvite(Uri appLinkUrl)
            {
                lastAppInvite = appLinkUrl;
                Console.WriteLine("Facebook: app invite dialog asked for, " + appLinkUrl);
            }
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string UserId { get; private set; }
    }
}
