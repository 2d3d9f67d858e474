// Stands in for UnityEngine.WWW: a real HTTP GET, answered before the next frame. Host.WebHosts sends a named host to a
// local address (plain http, same path and query); other hosts than loopback are not reached, and with no
// connection (Application.internetReachability NotReachable) no request is made.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        public WWW(string url)
        {
            string target = null;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "No internet connection";
                return;
            }
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                if (Host.WebHosts.TryGetValue(uri.Host, out string local))
                    target = "http://" + local + uri.PathAndQuery;
                else if (uri.IsLoopback)
                    target = url;
            }
            if (target == null)
            {
                error = "Cannot resolve destination host";
                return;
            }
            Fetch(target).Wait();
        }

        async Task Fetch(string target)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(target))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
}
