// Stand-in for UnityEngine.WWW. The GET is made at construction (short timeout) to a host mapped in
// HostMap, as a hosts file would; any other host, or any while the phone is offline, is not asked
// and gives "". isDone turns true only from the next frame on, so a caller that retries at once
// cannot recurse within one frame.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW
    {
        // Host name -> base address on this machine, e.g. "unblip.com" -> "http://127.0.0.1:5000".
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();

        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(2)
        };

        private readonly int madeAt;

        public string text { get; private set; }

        public bool isDone
        {
            get { return Time.frameCount > madeAt; }
        }

        public WWW(string url)
        {
            madeAt = Time.frameCount;
            text = "";
            Uri uri = new Uri(url);
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("WWW: offline, " + uri.Host + " not asked");
                return;
            }
            string baseAddress;
            if (!HostMap.TryGetValue(uri.Host, out baseAddress))
            {
                Debug.Log("WWW: " + uri.Host + " is not mapped, not asked");
                return;
            }
            try
            {
                text = client.GetStringAsync(baseAddress.TrimEnd('/') + uri.PathAndQuery).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Debug.Log("WWW: " + url + " failed: " + e.Message);
            }
        }
    }
}
