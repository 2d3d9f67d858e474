// Stands in for UnityEngine.WWW: a real HTTP GET, answered before the next frame. Host.WebHosts sends a named host to a
// local address (plain http, same path and query); other hosts than loopback are not reached.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] data = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            string target = null;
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
                done = true;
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
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        public string url { get; }
        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes => done ? data : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(data) : "";
        public void Dispose() { }
    }
}
