// Stand-in for UnityWebRequest: nothing reaches the network. A request goes to the in-process
// handler that the host registered for the start of its address (the game server stand-in); with
// no handler it fails as an unreachable host would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            fields[fieldName] = i.ToString();
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        private static Dictionary<string, Func<Dictionary<string, string>, string>> handlers = new Dictionary<string, Func<Dictionary<string, string>, string>>();

        private Dictionary<string, string> fields;

        public string url { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        /// <summary>Host side: requests to addresses starting with urlPrefix go to handler.</summary>
        public static void RegisterHandler(string urlPrefix, Func<Dictionary<string, string>, string> handler)
        {
            handlers[urlPrefix] = handler;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, fields = new Dictionary<string, string>(formData.fields) };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            downloadHandler = new DownloadHandler();
            var handler = handlers.Where(h => url.StartsWith(h.Key)).Select(h => h.Value).FirstOrDefault();
            if (handler == null)
            {
                error = "Cannot resolve destination host";
            }
            else
            {
                try
                {
                    downloadHandler.text = handler(fields);
                }
                catch (Exception e)
                {
                    error = "HTTP/1.1 500 Internal Server Error: " + e.Message;
                }
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose()
        {
        }
    }
}
