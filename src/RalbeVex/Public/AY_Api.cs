using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>Requests to the game's server (AY_Const.fbUrl).</summary>
    public class AY_Api
    {
        /// <summary>
        /// Asks for the ranked board of type, submitting myLevel first when submit is set, and calls
        /// back on a later frame; a failed request calls back with an empty list.
        /// </summary>
        public static void GetNewLeaderBoards(string type, Action<List<FBFriend>> callback, bool submit, int myLevel)
        {
            string uid = AY_Facebook.GetUserId() ?? AY_Utils.GetDeviceId();
            WWWForm form = new WWWForm();
            form.AddField("type", type);
            form.AddField("uid", uid);
            if (submit)
            {
                form.AddField("level", myLevel);
            }
            AY_BaseGameApp.GetInstance().StartCoroutine(Request(form, callback));
        }

        static IEnumerator Request(WWWForm form, Action<List<FBFriend>> callback)
        {
            var list = new List<FBFriend>();
            using (UnityWebRequest req = UnityWebRequest.Post(AY_Const.fbUrl + "leaderboard", form))
            {
                yield return req.SendWebRequest();
                if (req.error == null)
                {
                    foreach (JSONNode row in JSONNode.Parse(req.downloadHandler.text).AsArray)
                    {
                        list.Add(new FBFriend { name = row["name"], level = row["level"].AsInt });
                    }
                }
                else
                {
                    AY_Debug.LogWarning("leaderboard: " + req.error);
                }
            }
            callback(list);
        }
    }
}
