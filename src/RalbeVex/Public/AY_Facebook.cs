using System;
using Facebook.Unity;

namespace RalbeVex.Public
{
    /// <summary>The sign-in service: who is signed in, and the app invite.</summary>
    public class AY_Facebook
    {
        /// <summary>The signed-in user's id, or null when no one is signed in.</summary>
        public static string GetUserId()
        {
            return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
        }

        /// <summary>Asks for the invite dialog, linking to the app.</summary>
        public static void Invite()
        {
            FB.Mobile.AppInvite(new Uri(AY_Const.linkUrl));
        }
    }
}
